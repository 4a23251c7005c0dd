using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The "Symmetry" scene as code: the game in its Symmetry state, the Symmetry script with its level
/// container, cameras, dialogs, tweens and hint buttons, the menu button back to Main, the ads and
/// the level editor tool; and the level prefabs "SymmetryPrefabs/Lvl (2х2) #n" it loads. The board
/// is the mini board that Main built and kept.
/// </summary>
public partial class Player
{
    public const int SymmetryLevelCount = 6;
    const string LevelPath = "SymmetryPrefabs/Lvl (2х2) #";

    // The lines each level asks to flip, in UI pixels from the screen's centre (x, lowest y,
    // highest y); level 0 is the training level over level 1.
    static readonly int[][][] levelLines =
    {
        new[] { new[] { 0, -150, 150 } },
        new[] { new[] { 0, -150, 150 } },
        new[] { new[] { -120, -90, 90 }, new[] { 120, -90, 90 } },
        new[] { new[] { -60, -150, 150 }, new[] { 60, -150, 150 } },
        new[] { new[] { -150, -60, 60 }, new[] { 0, -150, 150 }, new[] { 150, -60, 60 } },
        new[] { new[] { -90, -150, 30 }, new[] { 90, -30, 150 } },
    };

    static partial void RegisterSymmetryScene()
    {
        for (int n = 0; n < SymmetryLevelCount; n++) Host.RegisterAsset(LevelPath + n, SymmetryLevelPrefab(n));
        Host.RegisterScene("Symmetry", BuildSymmetryScene);
    }

    /// <summary>A level: its picture (what it shows, told in screen pixels), the mirrored picture as
    /// child 0, then its points, hidden dots a hint shows. The training level moves a hand along them.</summary>
    static GameObject SymmetryLevelPrefab(int n)
    {
        var lines = levelLines[n];
        string shape = string.Join(", ", System.Array.ConvertAll(lines, l => "x " + (360 + l[0]) + " y " + (640 + l[1]) + "-" + (640 + l[2])));
        var root = Host.Prefab(LevelPath.Substring(LevelPath.IndexOf('/') + 1) + n, typeof(UI2DSprite), typeof(SymmetryLevel));
        var level = root.GetComponent<SymmetryLevel>();
        level.mainSprite = root.GetComponent<UI2DSprite>();
        level.mainSprite.sprite2D = UnityEngine.Sprite.Blank(n == 0 ? "training: swipe up along the hand at " + shape : "lines to mirror at " + shape);
        level.mainWidget = level.mainSprite;
        level.flipSprite = Sprite("Flip", root.transform, UnityEngine.Sprite.Blank("mirrored lines"));
        level.flipWidget = level.flipSprite;
        if (n == 0)
        {
            level.isTrainingLevel = true;
            level.trainingPoint = Sprite("Hand", root.transform, UnityEngine.Sprite.Blank("hand")).gameObject;
        }
        // A point every 30 pixels along each line; the training level's path is the line's two ends.
        foreach (var l in lines)
            for (int y = l[1]; y <= l[2]; y += n == 0 ? l[2] - l[1] : 30)
            {
                var dot = Sprite("Point", root.transform, UnityEngine.Sprite.Blank("dot"), new Vector3(l[0], y, 0));
                dot.color = new Color(1, 1, 1, 0);
                level.points.Add(dot.transform);
            }
        if (n == 0) level.trainingPoint.transform.localPosition = level.points[0].localPosition;
        return root;
    }

    static void BuildSymmetryScene()
    {
        Obj("Game", null).AddComponent<Game>().menuState = Game.MenuState.Symmetry;
        Obj("AdMob", null).AddComponent<AdMob>();

        // The cameras the level's points are projected through: the UI's, and one placed as the
        // board's camera is.
        var mainCam = Obj("MainCamera", null, new Vector3(0, 0, -10), typeof(Camera)).GetComponent<Camera>();
        mainCam.orthographicSize = 6.4f;
        MainScene.BoardInput(mainCam);
        var uiCam = Obj("UICamera", null, new Vector3(100, 0, -10), typeof(Camera), typeof(UICamera));
        uiCam.GetComponent<Camera>().orthographicSize = 1f;
        var ui = Obj("UI Root", null, new Vector3(100, 0, 0)).transform;
        ui.localScale = new Vector3(MainScene.UiScale, MainScene.UiScale, MainScene.UiScale);

        var rvc = Obj("RewardedVideoController", ui).AddComponent<RewardedVideoController>();
        rvc.noLockItems = true;
        rvc.useCustomCurrency = true;
        rvc.currencyLabel = Label("Currency", ui, "", new Vector3(250, 600, 0));
        rvc.rewardAmountLabel = Label("VideoRewardAmount", rvc.transform, "");
        rvc.rewardAmountLabelFree = Label("FreeRewardAmount", rvc.transform, "");
        // Its dialogs, empty: this scene offers no lock item or reward, only the hint's video.
        foreach (var f in new[] { "simpleLockUI", "shopLockUI", "simpleLockDialogUI", "shopLockDialogUI", "shopChoiceLockDialogUI", "rewardDialogUI", "rewardDialogUIFree", "bonusDialogUI" })
            typeof(RewardedVideoController).GetField(f).SetValue(rvc, Inactive(Obj(f, rvc.transform)));

        var sym = Obj("Symmetry", null).AddComponent<Symmetry>();
        sym.play = true;
        sym.maxLvlCount = SymmetryLevelCount;
        sym.mainCam = mainCam;
        sym.UICam = uiCam;
        sym.side1Color = MainScene.Colors[2];
        sym.side2Color = MainScene.Colors[0];
        sym.lvlContainer = Obj("Levels", ui);
        sym.levelLable = Label("Level", ui, "", new Vector3(0, 500, 0));

        var hint = Button("Hint", ui, sym, "ShowHint");
        hint.transform.localPosition = new Vector3(250, -500, 0);
        sym.hintLabel = Label("HintCount", hint.transform, sym.HintNumber.ToString());
        sym.hintDialog = Inactive(Obj("HintDialog", ui));
        Label("Text", sym.hintDialog.transform, "Watch a video for a hint?");
        Button("HintYes", sym.hintDialog.transform, sym, "ShowHintWithAd");
        Button("HintClose", sym.hintDialog.transform, sym, "CloseHintDialog");

        sym.winDialog = Inactive(Obj("WinDialog", ui));
        var bg = Sprite("Background", sym.winDialog.transform, null);
        sym.bgTween = bg.gameObject.AddComponent<TweenAlpha>();
        sym.bgTween.from = 0; sym.bgTween.to = 0.8f; sym.bgTween.duration = 0.3f;
        var panel = Obj("Panel", sym.winDialog.transform);
        sym.dialogTween = panel.AddComponent<TweenScale>();
        sym.dialogTween.from = Vector3.zero; sym.dialogTween.duration = 0.3f;
        Label("Text", panel.transform, "Well done!");
        Button("NextLevel", panel.transform, sym, "NextLevel");

        sym.congratsDialog = Inactive(Obj("CongratsDialog", ui));
        Label("Text", sym.congratsDialog.transform, "Congratulations! The picture is yours.");
        Button("NextLevel", sym.congratsDialog.transform, sym, "NextLevel").AddComponent<LoadLevelOnClickAsync>().levelName = "Main";

        var menu = Button("Menu", ui, null, null);
        menu.transform.localPosition = new Vector3(-250, 600, 0);
        menu.GetComponent<UIButton>().onClick.Add(new EventDelegate(menu.AddComponent<MenuButton>(), "UpdateMenu"));
        menu.AddComponent<LoadLevelOnClickAsync>().levelName = "Main";

        BuildLevelEditor(ui, sym);
    }

    /// <summary>The level editor tool as the scene holds it: a frame with a sample level, and a
    /// template level ("Lvl (2х2)") with two dots placed as a designer places them.</summary>
    static void BuildLevelEditor(Transform ui, Symmetry sym)
    {
        var frame = Obj("EditorFrame", ui, typeof(UIWidget)).GetComponent<UIWidget>();
        frame.width = 600; frame.height = 600;
        var sample = Sprite("Sample", frame.transform, null, new Vector3(100, 50, 0));
        sample.width = 200; sample.height = 100;
        Sprite("Dot1", sample.transform, null, new Vector3(-50, 0, 0));
        Sprite("Dot2", sample.transform, null, new Vector3(50, 0, 0));
        Sprite("Dot3", Sprite("Group", sample.transform, null).transform, null);
        sym.lvl = new List<GameObject> { sample.gameObject };

        var template = Host.Prefab("Lvl (2х2)", typeof(UI2DSprite), typeof(SymmetryLevel));
        template.transform.localPosition = new Vector3(-150, 0, 0);
        var level = template.GetComponent<SymmetryLevel>();
        level.mainSprite = template.GetComponent<UI2DSprite>();
        level.mainSprite.width = 300; level.mainSprite.height = 600;
        level.mainWidget = level.mainSprite;
        level.flipSprite = Sprite("Flip", template.transform, null, new Vector3(300, 0, 0));
        level.flipSprite.width = 300; level.flipSprite.height = 600;
        level.flipWidget = level.flipSprite;
        Sprite("Dot", template.transform, null, new Vector3(100, 150, 0)).width = 20;
        Sprite("Dot", template.transform, null, new Vector3(100, -150, 0)).width = 20;

        var editor = Obj("Editor", null).AddComponent<EditorController>();
        editor.objects = new[] { sample.gameObject };
        editor.symScr = sym;
        editor.symmetry = sym;
        editor.dot = UnityEngine.Sprite.Blank("dot");
        editor.levelPrefab = template;
        editor.parent = frame.transform;
        editor.lvlSprites = Sprites("editorPicture", 8);
    }
}
