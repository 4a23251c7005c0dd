using UnityEngine;
using static Build;

/// <summary>
/// "Main": the make grid's tiles (New, Photo, Painter) and its saved presets, the make
/// menu (colour and texture buttons of each side, Save), the photo view on the camera, the painter
/// (canvas, brush width, brush colours, Done) and its picture slides.
/// </summary>
public static partial class MainScene
{
    static readonly string[] MakeTextures = { "stripes", "dots" };

    static partial void RegisterMakeAssets()
    {
        foreach (var t in MakeTextures) Host.RegisterAsset("EasyTexturesNew/" + t, Texture2D.Blank(t));
        Host.RegisterAsset("default", Texture2D.Blank("default"));
        // A saved preset in the make grid: its two sides previewed, replayed when tapped.
        var preset = Host.Prefab("Preset", typeof(UI2DSprite), typeof(BoxCollider), typeof(Item), typeof(UIButton));
        var item = preset.GetComponent<Item>();
        item.folder = "EasyTexturesNew";
        item.side1 = Obj("Side1", preset.transform, typeof(UITexture)).GetComponent<UITexture>();
        item.side2 = Obj("Side2", preset.transform, typeof(UITexture)).GetComponent<UITexture>();
        Host.RegisterAsset("Preset", preset);
    }

    static partial void BuildMake()
    {
        game.presetUIPrefab = makeGenerator.presetUIPrefab = (GameObject)Resources.Load("Preset");
        var grid = game.makeGrid.transform;
        var menuButton = game.gameObjs[0];

        // Make your own: the game view with the make menu over the board.
        var makeMenu = Inactive(Obj("MakeMenu", ui));
        var newTile = Button("New", grid, game, "ShowGame", true);
        var reset = newTile.AddComponent<Item>();
        newTile.GetComponent<UIButton>().onClick.Add(new EventDelegate(reset, "OpenMakeMenu"));
        newTile.AddComponent<UIButtonActivate>().target = makeMenu;
        var close = menuButton.AddComponent<UIButtonActivate>();
        close.target = makeMenu; close.state = false;
        game.makeMenuObjs = new[] { makeMenu };
        game.selectColorBtns = SideButtons(makeMenu.transform, 1);
        game.selectColorBtns1 = SideButtons(makeMenu.transform, 0);
        Button("SavePreset", makeMenu.transform, game, "SaveMakedColor");

        // Photo: the camera feed wakes with the scene (WebCamHandler starts it) and hides at Play.
        var cam = Obj("PhotoCam", ui, typeof(UITexture));
        Add<WebCamHandler>(cam);
        game.photocamTexture = cam;
        game.photoTexture = Inactive(Obj("PhotoView", ui, typeof(UITexture)));
        Button("Photo", grid, game, "OpenPhotoMenu");
        var switchButton = Inactive(Button("SwitchCamera", ui, game, "SwitchButton"));
        game.captureButton = Inactive(Button("Capture", ui, game, "CapturePhoto"));
        game.captureDoneButton = Inactive(Button("PhotoDone", ui, game, "SetPhoto"));
        game.captureDoneButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(game, "ShowPhoto", false));
        game.photoMenuObjs = new[] { switchButton, game.captureButton, game.captureDoneButton };
        game.mainMenuObjs[1].GetComponent<UIButton>().onClick.Add(new EventDelegate(game, "ShowPhoto", false));

        // The painter: its script parent holds the painter, its canvas and tools.
        var painter = Inactive(Obj("Paint", ui, typeof(SetPainterSettings), typeof(Painter)));
        game.painterScr = painter;
        game.paintMenuObjs = new[] { painter };
        game.paintTexture = new Texture2D(180, 320) { name = "Canvas1" };
        game.paintTexture1 = new Texture2D(180, 320) { name = "Canvas2" };
        game.paintView = Obj("Canvas", painter.transform, typeof(UITexture));
        game.widthSlider = Obj("BrushWidth", painter.transform, typeof(UISlider));
        var slider = game.widthSlider.GetComponent<UISlider>();
        slider.value = 0.5f;
        painter.GetComponent<Painter>().brushSize = 25;
        slider.onChange.Add(new EventDelegate(game, "SetBrushSize"));
        for (int i = 1; i < Colors.Length; i++)
        {
            var b = Button("Brush" + i, painter.transform, null, null);
            var it = b.AddComponent<Item>();
            it.color = Colors[i];
            b.GetComponent<UIButton>().onClick.Add(new EventDelegate(it, "SetBrushColor"));
        }
        Button("PaintDone", painter.transform, game, "SetPaintTexture");
        Button("Painter", grid, game, "ShowMain", false).GetComponent<UIButton>().onClick.Add(new EventDelegate(game, "OpenPainterMenu"));

        // The picture slides: seven sets of three steps, a tile for each set.
        var slides = Obj("Slides", painter.transform);
        var pm = Add<PictureManager>(slides);
        pm.drawTexture = game.paintTexture;
        pm.questionImage = Obj("Question", slides.transform, typeof(UITexture)).GetComponent<UITexture>();
        for (int s = 0; s < 7; s++)
        {
            var set = new Texture2D[3];
            for (int i = 0; i < set.Length; i++) set[i] = Texture2D.Blank("lesson" + s + "_" + i);
            typeof(PictureManager).GetField("pictureSet" + (s + 1)).SetValue(pm, set);
            Button("Lesson" + s, slides.transform, pm, "SetCurrentPictures", s);
        }
        pm.prevButton = Inactive(Button("SlidePrev", slides.transform, pm, "PrevSlide"));
        pm.nextButton = Button("SlideNext", slides.transform, pm, "NextSlide");
        pm.saveButton = Inactive(Button("SaveDrawing", slides.transform, game, "SetPaintTexture"));
    }

    /// <summary>The colour and texture buttons of one side, each lit by its child 0.</summary>
    static GameObject[] SideButtons(Transform parent, int side)
    {
        var row = Obj("Side" + side, parent, typeof(UIGrid)).transform;
        var buttons = new GameObject[6 + MakeTextures.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            bool tex = i >= 6;
            var b = buttons[i] = Button("S" + side + (tex ? MakeTextures[i - 6] : "Color" + (i + 1)), row, null, null);
            var item = b.AddComponent<Item>();
            item.side = side;
            item.indexColor = tex ? 7 : i + 1;
            item.folder = "EasyTexturesNew";
            item.firstSide = tex ? MakeTextures[i - 6] : null;
            item.lght = new[] { Inactive(Obj("Light", b.transform, typeof(UI2DSprite))) };
            b.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "SetTexture"));
        }
        return buttons;
    }
}
