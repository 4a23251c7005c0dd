/*
 * Builds the "Quiz" scene in code when the host loads it. It creates Game in the quiz state, the
 * ads object, board input and a UI root scaled like Main's. Under that root it adds the
 * rewarded-video controller with its hidden dialogs and labels, and Quiz with its answer buttons,
 * attempts bar, lose effects and dialogs. Everything is wired by assigning fields and adding click
 * delegates. Dialog builds the win and congratulations layout, and callers reach its window as
 * child 1.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The "Quiz" scene as code: Game in the quiz state, the ads and the currency, and Quiz with its
/// answers, attempts, win, congratulations, lose and ad-attempts dialogs, and the ways back to
/// Main. The board is the mini board that Segmenting built in Main and kept.
/// </summary>
public partial class Player
{
    /// <summary>
    /// This is what RegisterScenes calls to make "Quiz" loadable by name.
    /// </summary>
    static partial void RegisterQuizScene() { Host.RegisterScene("Quiz", BuildQuizScene); }

    static void BuildQuizScene()
    {
        var game = Add<Game>(Obj("Game", null));
        game.menuState = Game.MenuState.Quiz;
        Add<AdMob>(Obj("AdMob", null));
        MainScene.BoardInput(null);
        var ui = Obj("UI Root", null, new Vector3(100, 0, 0)).transform;
        ui.localScale = new Vector3(MainScene.UiScale, MainScene.UiScale, MainScene.UiScale);

        var rvc = Add<RewardedVideoController>(Obj("RewardedVideoController", ui));
        rvc.noLockItems = true;
        rvc.useCustomCurrency = true;
        rvc.successSound = AudioClip.Blank("success", 0.5f);
        rvc.denySound = AudioClip.Blank("deny", 0.5f);
        rvc.currencyLabel = Label("Currency", ui, "0", new Vector3(250, 600, 0));
        // Both reward labels start inactive; GetComponent reaches the label again through the
        // object that Inactive returns.
        rvc.rewardAmountLabel = Inactive(Label("VideoRewardAmount", ui, "").gameObject).GetComponent<UILabel>();
        rvc.rewardAmountLabelFree = Inactive(Label("FreeRewardAmount", ui, "").gameObject).GetComponent<UILabel>();
        rvc.rewardDialogUI = Inactive(Obj("RewardDialog", ui));
        rvc.rewardDialogUIFree = Inactive(Obj("RewardDialogFree", ui));
        rvc.simpleLockDialogUI = Inactive(Obj("SimpleLockDialog", ui));
        rvc.shopLockDialogUI = Inactive(Obj("ShopLockDialog", ui));
        rvc.shopChoiceLockDialogUI = Inactive(Obj("ChoiceLockDialog", ui));

        var quiz = Add<Quiz>(Obj("Quiz", ui));
        quiz.delay = MainScene.QuizDelay;
        quiz.maxSequins = 150;
        quiz.side1Color = MainScene.Colors[2];
        quiz.side2Color = Color.white;
        quiz.levelLable = Label("Level", ui, "", new Vector3(0, 450, 0));

        // Four answers under the board; a tap sends the label's text and the button.
        quiz.answers = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            // The positions form a 2×2 grid: i 0 gives (-150,-380), 1 gives (150,-380), 2 gives
            // (-150,-480) and 3 gives (150,-480).
            var button = Obj("Answer" + (i + 1), ui, new Vector3(i % 2 == 0 ? -150 : 150, -380 - i / 2 * 100, 0), typeof(BoxCollider), typeof(UI2DSprite), typeof(UIButton));
            var label = quiz.answers[i] = Label("Text", button.transform, "");
            // The lambda captures this iteration's label and button, so each button reports its
            // own text and itself, not the last loop values.
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => quiz.CheckAnswer(label.text, button)));
        }

        // The attempts: a bar that, while the level is locked, offers attempts for a video.
        var attempts = Button("Attempts", ui, quiz, "GiveAttempsForAd");
        attempts.transform.localPosition = new Vector3(-200, 450, 0);
        quiz.attemptsObj = attempts.GetComponent<UIButton>();
        quiz.attemptsLabel = Label("Count", attempts.transform, "");
        quiz.attemptsTime = Inactive(Label("FreeIn", attempts.transform, "").gameObject).GetComponent<UILabel>();
        // The ad icon sits on the attempts bar but starts hidden.
        quiz.adSprite = Sprite("Ad", attempts.transform, UnityEngine.Sprite.Blank("adVideo"));
        quiz.adSprite.gameObject.SetActive(false);
        quiz.loseGlow = Inactive(Sprite("Glow", ui, UnityEngine.Sprite.Blank("glow")).gameObject);
        quiz.glowTween = quiz.loseGlow.AddComponent<TweenAlpha>();
        // The lose glow fades from full alpha to 0 over half a second.
        quiz.glowTween.from = 1; quiz.glowTween.to = 0; quiz.glowTween.duration = 0.5f;
        quiz.losebg = Inactive(Sprite("LoseBg", ui, UnityEngine.Sprite.Blank("loseBg")).gameObject);

        // The Bg sprite is the dialog's child 0 and Window is child 1, so GetChild(1) puts these
        // buttons inside the window.
        quiz.winDialog = Dialog("WinDialog", ui, out quiz.winStars, out quiz.bgTween, out quiz.dialogTween);
        Button("Levels", quiz.winDialog.transform.GetChild(1), quiz, "SaveModeAndGoToMain");
        Button("Categories", quiz.winDialog.transform.GetChild(1), quiz, "SaveModeAndGoToMainCategories");
        // The congratulations dialog has its own stars and tweens, separate from the win dialog's.
        quiz.congratsDialog = Dialog("CongratsDialog", ui, out quiz.congratsStars, out quiz.congratsbgTween, out quiz.congratsdialogTween);
        Label("Text", quiz.congratsDialog.transform.GetChild(1), "Category complete!");
        Button("Categories", quiz.congratsDialog.transform.GetChild(1), quiz, "SaveModeAndGoToMainCategories");

        // The attempts offer is a plain inactive object with a text and Yes/No buttons, with no
        // tweens or stars.
        quiz.attemptsDialogAd = Inactive(Obj("AttemptsDialog", ui));
        Label("Text", quiz.attemptsDialogAd.transform, "Watch a video for 5 attempts?");
        Button("Yes", quiz.attemptsDialogAd.transform, quiz, "GiveYes");
        Button("No", quiz.attemptsDialogAd.transform, quiz, "GiveNo");

        // Back to Main: MenuButton stores the quiz menu, the loader loads Main.
        var menu = Button("Menu", ui, null, null);
        menu.transform.localPosition = new Vector3(250, 500, 0);
        menu.GetComponent<UIButton>().onClick.Add(new EventDelegate(menu.AddComponent<MenuButton>(), "UpdateMenu"));
        menu.AddComponent<LoadLevelOnClickAsync>().levelName = "Main";
    }

    /// <summary>A dialog: a fading background, a window that scales in, and its three stars.</summary>
    static GameObject Dialog(string name, Transform ui, out GameObject[] stars, out TweenAlpha bgTween, out TweenScale windowTween)
    {
        // The dialog starts inactive, and its tweens are only configured here.
        var dialog = Inactive(Obj(name, ui));
        bgTween = Sprite("Bg", dialog.transform, UnityEngine.Sprite.Blank("dialogBg")).gameObject.AddComponent<TweenAlpha>();
        // The background fades in from 0 to 0.8 alpha over 0.3 seconds.
        bgTween.from = 0; bgTween.to = 0.8f; bgTween.duration = 0.3f;
        var window = Obj("Window", dialog.transform);
        windowTween = window.AddComponent<TweenScale>();
        // The window scales up from zero over 0.3 seconds.
        windowTween.from = Vector3.zero; windowTween.duration = 0.3f;
        stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
            stars[i] = Inactive(Sprite("Star" + (i + 1), window.transform, UnityEngine.Sprite.Blank("star")).gameObject);
        return dialog;
    }
}
