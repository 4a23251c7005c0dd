using UnityEngine;
using static Build;

/// <summary>
/// The "Loading" scene the start begins in: LoadLevelOnStartAsync loads "Main" while the
/// LoadingScreen, kept through every load, shows its label with moving dots.
/// </summary>
public partial class Player
{
    /// <summary>How long the device takes to load "Main" (the full and the quiz boards).</summary>
    public const float MainLoadSeconds = 1.5f;

    static partial void RegisterLoadingScene()
    {
        Host.SetLoadTime("Main", MainLoadSeconds);
        Host.RegisterScene("Loading", () =>
        {
            var root = Obj("LoadingScreen", null, new Vector3(100, 0, 0));
            root.transform.localScale = new Vector3(MainScene.UiScale, MainScene.UiScale, MainScene.UiScale);
            var screen = root.AddComponent<LoadingScreen>();
            screen.dontDestroy = true;
            screen.labelUpdateTime = 0.4f;
            screen.loadingScreen = Obj("Screen", root.transform, typeof(UI2DSprite));
            screen.loadingLabel = Label("LoadingLabel", screen.loadingScreen.transform, "");
            Obj("Loader", null).AddComponent<LoadLevelOnStartAsync>().levelName = "Main";
        });
    }
}
