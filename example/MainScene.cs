/*
 * Sets up the "Main" scene in two phases. Register runs the asset registrars first and only then
 * registers BuildScene as a callback, so prefabs such as "Sequin", "LockItem" and "Preset" exist
 * before BuildScene loads them with Resources.Load. BuildScene makes the board, its touch input,
 * the UI root, the Game and the sound player, then stores ui and game in static fields and calls
 * BuildCurrency, BuildMenus and the partial builders in a fixed order. BuildCurrency sets rvc and
 * BuildMenus sets pictureMenu, scroll, gridResizer and makeGenerator, and later builders read
 * these fields, so the order of calls must be kept.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The "Main" scene as code: the "3D" board root, the game, the UI root with the menus, the picture
/// grids and their lock items, the currency and its dialogs; and the assets it loads.
/// </summary>
public static partial class MainScene
{
    /// <summary>
    /// UI objects are laid out in pixels, and 640 pixels make one world unit. With the UI camera's
    /// orthographic size of 1 the view is 2 units tall, which is 1280 pixels, so a label at y = 600
    /// sits 0.9375 units above the root.
    /// </summary>
    public const float UiScale = 1f / 640f;

    /// <summary>
    /// There are nine colours, and entries 0 and 7 are both white. The painter's brush buttons
    /// start from index 1, and the make menu's colour buttons use indices 1 to 7.
    /// </summary>
    public static readonly Color[] Colors =
    {
        new Color(1, 1, 1), new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f),
        new Color(1f, 0.85f, 0.1f), new Color(0.6f, 0.3f, 0.8f), new Color(1f, 0.5f, 0.1f), Color.white, Color.black,
    };

    /// <summary>
    /// Each name is both an asset folder and a prefix source: "HardTextures" becomes "hard" and
    /// "EasyTextures" becomes "easy" once "Textures" is removed and the rest is lowercased.
    /// </summary>
    public static readonly string[] Categories = { "HardTextures", "EasyTextures" };

    // What the scene's builders share: the UI root, the game, the picture menu and its parts.
    public static Transform ui;
    public static Game game;
    /// <summary>
    /// pictureMenu, scroll, gridResizer and makeGenerator are assigned inside BuildMenus, and rvc
    /// inside BuildCurrency. They are null until those calls run.
    /// </summary>
    public static GameObject pictureMenu;
    public static GameObject scroll;
    public static GridResizer gridResizer;
    public static MakeGenerator makeGenerator;
    public static RewardedVideoController rvc;

    /// <summary>
    /// The registrars run here once. BuildScene is only passed along, so it runs later and can load
    /// everything registered above.
    /// </summary>
    public static void Register()
    {
        RegisterAssets();
        RegisterMakeAssets();
        RegisterQuizAssets();
        RegisterSymmetryAssets();
        RegisterRewardAssets();
        RegisterShopAssets();
        RegisterSmallPartsAssets();
        Host.RegisterScene("Main", BuildScene);
    }

    // Each group of jobs adds its assets and its objects of the scene in a file of its own.
    static partial void RegisterMakeAssets();
    static partial void BuildMake();
    static partial void RegisterQuizAssets();
    static partial void BuildQuiz();
    static partial void RegisterSymmetryAssets();
    static partial void BuildSymmetryWay();
    static partial void RegisterRewardAssets();
    static partial void BuildRewards();
    static partial void RegisterShopAssets();
    static partial void BuildShop();
    static partial void RegisterSmallPartsAssets();
    static partial void BuildSmallParts();

    static void RegisterAssets()
    {
        Host.RegisterAsset("Sequin", SequinPrefab());
        // Each category gets 4 pictures with two sides, so 8 textures. For example, category 0,
        // picture 2, side "b" gives the name "hard2b" under the key "HardTextures/hard2b", the
        // same name BuildMenus puts in the select settings.
        for (int cat = 0; cat < Categories.Length; cat++)
        {
            for (int i = 0; i < 4; i++)
                foreach (var side in new[] { "a", "b" })
                {
                    string n = Categories[cat].Replace("Textures", "").ToLower() + i + side;
                    Host.RegisterAsset(Categories[cat] + "/" + n, Texture2D.Blank(n));
                }
            var sprites = Host.Prefab("SelectTextures" + cat, typeof(SelectSpritesHelper));
            // Each category's select prefab holds 8 sprites, named select0_0 to select0_7 for
            // category 0.
            sprites.GetComponent<SelectSpritesHelper>().itemsSprites = Sprites("select" + cat + "_", 8);
            Host.RegisterAsset("SelectTextures" + cat, sprites);
        }
        Host.RegisterAsset("LockItem", LockItemPrefab());
        // Each entry is a clip name and a length in seconds, registered under "Sounds/" plus the
        // name. For example, "Sounds/roll" is 2 seconds long.
        foreach (var clip in new[] { ("roll", 2f), ("getReward", 0.5f), ("dailyReward", 0.5f), ("click", 0.2f), ("music", 30f) })
            Host.RegisterAsset("Sounds/" + clip.Item1, AudioClip.Blank(clip.Item1, clip.Item2));
    }

    /// <summary>A sequin: a root with the Sequin component and a collider, and its four faces
    /// (down face, up face, down shadow, up shadow) each with a Renderer and a MeshFilter.</summary>
    static GameObject SequinPrefab()
    {
        // The four faces are made in the order Down, Up, DownShadow, UpShadow, so sides gets
        // entries 0 and 1 and shadows gets entries 2 and 3.
        var root = Host.Prefab("Sequin", typeof(Sequin), typeof(SphereCollider));
        var quad = new Mesh { name = "Quad", uv = new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) } };
        var faces = new GameObject[4];
        string[] names = { "Down", "Up", "DownShadow", "UpShadow" };
        for (int i = 0; i < 4; i++)
        {
            faces[i] = Obj(names[i], root.transform, typeof(Renderer), typeof(MeshFilter));
            // Assigning the shared mesh makes all four faces use the one quad instance rather than
            // their own copies.
            faces[i].GetComponent<MeshFilter>().sharedMesh = quad;
        }
        var s = root.GetComponent<Sequin>();
        s.sides = new[] { faces[0], faces[1] };
        s.shadows = new[] { faces[2], faces[3] };
        return root;
    }

    /// <summary>A picture of the grid: plays its picture when tapped; the lock and the shop price
    /// cover it while it is locked.</summary>
    static GameObject LockItemPrefab()
    {
        // A tap on the picture calls Item.SetTextures. The Lock and Shop overlays start hidden,
        // both call ShowLockDialog, and the price label lives under the shop overlay.
        var root = Host.Prefab("LockItem", typeof(UI2DSprite), typeof(BoxCollider), typeof(Item), typeof(LockItem), typeof(UIButton));
        var lockItem = root.GetComponent<LockItem>();
        lockItem.useGlobalLock = false;
        root.GetComponent<UIButton>().onClick.Add(new EventDelegate(root.GetComponent<Item>(), "SetTextures"));
        lockItem.localLockUI = Inactive(Button("Lock", root.transform, lockItem, "ShowLockDialog"));
        lockItem.localShopUI = Inactive(Button("Shop", root.transform, lockItem, "ShowLockDialog"));
        Label("Price", lockItem.localShopUI.transform, "");
        return root;
    }

    /// <summary>A scene's touch input on the board: the board camera (unless the scene has one), the
    /// board's plane and SequinsController.</summary>
    public static SequinsController BoardInput(Camera boardCam)
    {
        // Everything the input needs hangs under "Touch". A camera is created only when none is
        // passed: it sits at z = -10 with an orthographic size of 6.4, which shows 12.8 units
        // vertically.
        var touch = Obj("Touch", null);
        if (boardCam == null)
        {
            boardCam = Obj("BoardCamera", touch.transform, new Vector3(0, 0, -10), typeof(Camera)).GetComponent<Camera>();
            boardCam.orthographicSize = 6.4f;
        }
        // Passing RectTransform to the constructor gives the plane a RectTransform, which the cast
        // on sc.main relies on. Parenting with false keeps its local values.
        var plane = new GameObject("Board", typeof(RectTransform));
        plane.transform.SetParent(touch.transform, false);
        var sc = Add<SequinsController>(touch);
        sc.main = (RectTransform)plane.transform;
        sc.cam = boardCam;
        sc.maxFingers = 2;
        sc.distance = 0.35f;
        sc.z = 0.2f; sc.z1 = 0.02f;
        return sc;
    }

    static void BuildScene()
    {
        // ---- the board ----
        // The "3D" root (Segmenting, the two boards) is kept across scenes; each scene has its own
        // touch input and board camera.
        var root3d = Obj("3D", null);
        // A null camera is passed, so BoardInput always makes the board camera here, and it is
        // read back from sc.cam.
        var sc = BoardInput(null);
        var boardCam = sc.cam;
        var def = Obj("def", root3d.transform);
        var mini = Obj("mini", root3d.transform);
        var eventBg = Obj("EventBg", root3d.transform);
        var spawn = Obj("SpawnPoint", root3d.transform, new Vector3(-3.23f, -5.95f, 0));

        var seg = Add<Segmenting>(root3d);
        seg.mat1 = new Material((Shader)null) { name = "Side1A" };
        seg.mat2 = new Material((Shader)null) { name = "Side1B" };
        seg.mat3 = new Material((Shader)null) { name = "Side0A" };
        seg.mat4 = new Material((Shader)null) { name = "Side0B" };
        // The board is a 20 by 20 grid, and the aspect is 1280/720, about 1.78.
        seg.cols = 20; seg.rows = 20;
        seg.aspect = 1280f / 720f;
        seg.cam = boardCam;
        seg.eventBg = eventBg;
        seg.spawnPoint = spawn.transform;
        seg.def = def; seg.mini = mini;
        // This loads the prefab that RegisterAssets registered as "Sequin".
        seg.prefab = (GameObject)Resources.Load("Sequin");

        sc.sequinsParent = def;

        // ---- the UI: a root far beside the board, in pixels ----
        var uiCam = Obj("UICamera", null, new Vector3(100, 0, -10), typeof(Camera), typeof(UICamera));
        // A size of 1 gives a view 2 units tall, which under UiScale is the 1280-pixel layout
        // height.
        uiCam.GetComponent<Camera>().orthographicSize = 1f;
        var ui = Obj("UI Root", null, new Vector3(100, 0, 0)).transform;
        ui.localScale = new Vector3(UiScale, UiScale, UiScale);
        // The frame corners at ±300 pixels lie ±0.46875 units from the UI root.
        seg.leftBottomPoint = Obj("QuizFrameLeftBottom", ui, new Vector3(-300, -300, 0)).transform;
        seg.rightTopPoint = Obj("QuizFrameRightTop", ui, new Vector3(300, 300, 0)).transform;

        var gameGo = Obj("Game", null);
        var game = Add<Game>(gameGo);
        game.cams = new[] { boardCam };
        game.UICam = uiCam;
        // The clones give the game its own arrays, so changing game.colors does not touch Colors
        // or colors2.
        game.colors = (Color[])Colors.Clone();
        game.colors2 = (Color[])Colors.Clone();
        game.grey = Color.gray;
        game.presetName = "Preset";
        game.menuState = Game.MenuState.Menu;

        // One AudioSource comes with the object and a second is added, so one-shot and looping
        // sounds play on separate sources.
        var soundGo = Obj("SoundPlayer", null, typeof(AudioSource));
        var sounds = Add<SoundPlayer>(soundGo);
        sounds.oneShotSoundsSource = soundGo.GetComponent<AudioSource>();
        sounds.loopSoundSource = Add<AudioSource>(soundGo);
        sounds.sources = new[] { sounds.oneShotSoundsSource, sounds.loopSoundSource };

        // The locals named ui and game hide the static fields, so the fields are set through the
        // class name before any builder reads them.
        MainScene.ui = ui;
        MainScene.game = game;
        BuildCurrency(ui, game);
        BuildMenus(ui, game);
        BuildMake();
        BuildQuiz();
        BuildSymmetryWay();
        BuildRewards();
        // By the time BuildShop runs, rvc.lockItems holds 3 lists, so its baseIndex is 300 and its
        // free items get 301 and 302. BuildSymmetryWay ran earlier, but the shop list has no
        // choice item.
        BuildShop();
        BuildSmallParts();
    }

    static void BuildCurrency(Transform ui, Game game)
    {
        var rvcGo = Obj("RewardedVideoController", ui);
        var rvc = MainScene.rvc = Add<RewardedVideoController>(rvcGo);
        rvc.currencyLabel = Label("Currency", ui, "0", new Vector3(250, 600, 0));
        rvc.rewardAmountLabel = Label("VideoRewardAmount", ui, "");
        rvc.rewardAmountLabelFree = Label("FreeRewardAmount", ui, "");
        // The amount labels start hidden until RewardDialog moves them into their dialogs and
        // shows them.
        rvc.rewardAmountLabel.gameObject.SetActive(false);
        rvc.rewardAmountLabelFree.gameObject.SetActive(false);
        rvc.useCustomCurrency = true;
        rvc.currency = 1500;
        rvc.autogenerateShopPrices = true;
        rvc.successSound = AudioClip.Blank("success", 0.5f);
        rvc.denySound = AudioClip.Blank("deny", 0.5f);

        // All lock overlays and dialogs start hidden and are shown through rvc.
        rvc.simpleLockUI = Inactive(Obj("SimpleLockUI", ui));
        rvc.shopLockUI = Inactive(Obj("ShopLockUI", ui));
        rvc.simpleLockDialogUI = Inactive(Obj("SimpleLockDialog", ui));
        Label("Text", rvc.simpleLockDialogUI.transform, "Watch a video to unlock?");
        Button("SimpleYes", rvc.simpleLockDialogUI.transform, rvc, "SimpleLockDialogYes");
        Button("SimpleClose", rvc.simpleLockDialogUI.transform, rvc, "CloseSimpleLockDialog");
        rvc.shopLockDialogUI = Inactive(Obj("ShopLockDialog", ui));
        rvc.currentLockItemPriceLabel = Label("Price", rvc.shopLockDialogUI.transform, "");
        rvc.buyPriceLabel = Label("BuyPrice", rvc.shopLockDialogUI.transform, "");
        Button("ShopYes", rvc.shopLockDialogUI.transform, rvc, "ShopLockDialogYes");
        Button("ShopClose", rvc.shopLockDialogUI.transform, rvc, "CloseShopLockDialog");
        rvc.shopChoiceLockDialogUI = Inactive(Obj("ChoiceLockDialog", ui));
        Label("Text", rvc.shopChoiceLockDialogUI.transform, "Buy it, or win it in the symmetry levels?");
        Button("ChoiceBuy", rvc.shopChoiceLockDialogUI.transform, rvc, "ShowShopLockDialog");
        Button("ChoiceClose", rvc.shopChoiceLockDialogUI.transform, rvc, "CloseChoiceShopLockDialog");
        rvc.rewardDialogUI = Inactive(Obj("RewardDialog", ui));
        rvc.rewardDialogUIFree = Inactive(Obj("RewardDialogFree", ui));
        rvc.bonusDialogUI = Inactive(Obj("BonusDialog", ui));

        // Each list starts at index 1. The Hard list's last item is the only choice item, and its
        // levelNumber of 0 is later set to SymmetrySetLength (5) by BuildSymmetryWay. Shop prices
        // are 200, 5000 and 400.
        rvc.lockItems = new List<ListOfList>
        {
            new ListOfList { name = "Hard", startingIndex = 1, listItems = new List<ListItem>
            {
                new ListItem { typeLock = TypeOfLock.Simple },
                new ListItem { typeLock = TypeOfLock.Simple, lockOnStart = true },
                new ListItem { typeLock = TypeOfLock.Shop, lockOnStart = true, price = 200 },
                new ListItem { typeLock = TypeOfLock.Shop, lockOnStart = true, price = 5000, useChoice = true, levelNumber = 0 },
            } },
            new ListOfList { name = "Easy", startingIndex = 1, listItems = new List<ListItem>
            {
                new ListItem { typeLock = TypeOfLock.Simple },
                new ListItem { typeLock = TypeOfLock.Simple },
                new ListItem { typeLock = TypeOfLock.Simple, lockOnStart = true },
                new ListItem { typeLock = TypeOfLock.Shop, lockOnStart = true, price = 400 },
            } },
            new ListOfList { name = "Special", startingIndex = 1, listItems = new List<ListItem>
            {
                new ListItem { typeLock = TypeOfLock.Simple, lockOnStart = true, lockItem = SpecialPicture(ui) },
            } },
        };

        var adGo = Obj("AdMob", null);
        Add<AdMob>(adGo);
    }

    /// <summary>A picture of its own beside the grids, with a second lock that goes when it is unlocked.</summary>
    static LockItem SpecialPicture(Transform ui)
    {
        // The picture sits at y = -500 under the UI root, outside the grids. It uses the hard0a
        // and hard0b textures that RegisterAssets registers under HardTextures.
        var go = Obj("SpecialPicture", ui, new Vector3(0, -500, 0), typeof(UI2DSprite), typeof(BoxCollider), typeof(Item), typeof(UIButton));
        var item = go.GetComponent<Item>();
        item.folder = Categories[0]; item.firstSide = "hard0a"; item.secondSide = "hard0b";
        go.GetComponent<UIButton>().onClick.Add(new EventDelegate(item, "SetTextures"));
        var lockItem = go.AddComponent<LockItem>();
        lockItem.useGlobalLock = false;
        lockItem.typeLock = TypeOfLock.Simple;
        lockItem.lockOnStart = true;
        lockItem.localLockUI = Inactive(Button("Lock", go.transform, lockItem, "ShowLockDialog"));
        var extra = Sprite("ExtraLock", go.transform, UnityEngine.Sprite.Blank("extraLock"));
        // DoubleLockItem ties the extra lock sprite to this picture's LockItem.
        var dl = go.AddComponent<DoubleLockItem>();
        dl.lockItem = lockItem;
        dl.lockObj = extra.gameObject;
        return lockItem;
    }

    static void BuildMenus(Transform ui, Game game)
    {
        // The start menu.
        var title = Label("Title", ui, "Sequins", new Vector3(0, 400, 0)).gameObject;
        // The Play button holds two delegates: ShowMenu with false, then SMain, in the order they
        // were added.
        var play = Button("Play", ui, game, "ShowMenu", false);
        play.GetComponent<UIButton>().onClick.Add(new EventDelegate(game, "SMain"));
        game.mainMenuObjs = new[] { title, play };

        // The picture menus.
        var menu = Inactive(Obj("PictureMenu", ui));
        var tabs = Obj("Tabs", menu.transform, new Vector3(0, 500, 0), typeof(UIGrid));
        var hard = Button("Hard", tabs.transform, game, "OpenHardMenu");
        var easy = Button("Easy", tabs.transform, game, "OpenEasyMenu");
        var make = Button("Make", tabs.transform, game, "OpenMakeMenu");
        var quiz = Button("Quiz", tabs.transform, game, "OpenQuizMenu");
        game.hardButton = hard.GetComponent<UI2DSprite>();
        game.easyButton = easy.GetComponent<UI2DSprite>();
        game.makeButton = make.GetComponent<UI2DSprite>();
        game.quizButton = quiz.GetComponent<UI2DSprite>();
        // Each tab gets two sprites, for example hardTab0 and hardTab1.
        game.hardButtonStrites = Sprites("hardTab", 2);
        game.easyButtonStrites = Sprites("easyTab", 2);
        game.makeButtonStrites = Sprites("makeTab", 2);
        game.quizButtonStrites = Sprites("quizTab", 2);
        game.regularSprites = Sprites("quizTabRegular", 2);

        pictureMenu = menu;
        // The local scroll hides the static field, so the field is set through the class name.
        var scroll = MainScene.scroll = Obj("Scroll", menu.transform, typeof(UIScrollView));
        game.scroll = scroll;
        var gridWidget = Obj("Pictures", scroll.transform, typeof(UIWidget), typeof(UIGrid));
        gridWidget.GetComponent<UIWidget>().width = 600;
        var resizer = gridResizer = Add<GridResizer>(gridWidget);
        resizer.grid = gridWidget.GetComponent<UIGrid>();
        resizer.grid.maxPerLine = 3;
        resizer.widget = gridWidget.GetComponent<UIWidget>();
        // The picture grid holds three per line with 0.33 size factors, against four per line and
        // 0.25 for the quiz levels grid.
        resizer.SizeMultiplier = 0.3f; resizer.WidthMultiplier = 0.33f; resizer.HeightMultiplier = 0.33f;
        // The hard and easy pictures share the one pooled grid that SelectGenerator fills.
        game.hardGrid = game.easyGrid = gridWidget;
        game.makeGrid = Inactive(Obj("MakeGrid", scroll.transform, typeof(UIGrid)));
        game.quizCategoriesGrid = Inactive(Obj("QuizCategories", scroll.transform, typeof(UIGrid)));
        // The empty arrays here and below are placeholders that BuildMake and BuildQuiz replace
        // with their own objects.
        game.quizLevelsGrids = new GameObject[0];

        var selectGo = Obj("SelectGenerator", ui);
        var select = Add<SelectGenerator>(selectGo);
        select.lockItemPrefab = (GameObject)Resources.Load("LockItem");
        select.gridScript = resizer;
        select.maxItems = 6; select.itemsPerFrame = 2;
        var settings = Add<SelectItemsSettings>(selectGo);
        for (int cat = 0; cat < Categories.Length; cat++)
        {
            var s = new SelectItemSettings { name = Categories[cat] };
            string p = Categories[cat].Replace("Textures", "").ToLower();
            // Names follow the texture names registered in RegisterAssets, for example "easy3a"
            // and "easy3b".
            for (int i = 0; i < 4; i++) s.settingsList.Add(new _Settings { firstSide = p + i + "a", secondSide = p + i + "b" });
            settings.selectItems.Add(s);
        }
        select.itemsSettings = settings;

        // The make generator shares the picture grid's resizer.
        var makeGen = makeGenerator = Add<MakeGenerator>(Obj("MakeGenerator", ui));
        makeGen.makeGrid = game.makeGrid;
        makeGen.makeGridResizer = resizer;
        makeGen.presetName = game.presetName;

        game.menuObjs = new[] { menu };

        // The game view.
        var menuButton = Button("MenuButton", ui, null, null);
        // The object is renamed after creation, so it ends up named "Menu" rather than
        // "MenuButton".
        menuButton.name = "Menu";
        menuButton.AddComponent<MenuButton>();
        menuButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(menuButton.GetComponent<MenuButton>(), "UpdateMenu"));
        // The menu button is gameObjs[0], which BuildMake reads to close the make menu. It starts
        // hidden.
        game.gameObjs = new[] { Inactive(menuButton) };
        game.makeMenuObjs = new GameObject[0];
        game.photoMenuObjs = new GameObject[0];
        game.paintMenuObjs = new GameObject[0];
    }
}
