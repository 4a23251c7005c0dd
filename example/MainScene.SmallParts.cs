using UnityEngine;
using static Build;

/// <summary>
/// Main's small parts: the tilt, the best score, the screen fader, the FPS counter, particles that
/// play while paused, the store link, a carousel and a button that loads Main again.
/// </summary>
public static partial class MainScene
{
    static partial void BuildSmallParts()
    {
        // Turns with the device's tilt and feeds the gyro into the sequin materials.
        Obj("Tilt", null, typeof(Acceleration), typeof(SetRotation));

        var score = Obj("BestScore", ui, new Vector3(-250, 600, 0));
        var best = Add<BestScore>(score);
        best.scoreType = ScoreType.BestTime;
        best.bestScoreLabel = Label("BestScoreLabel", score.transform, "");
        best.currentScoreLabel = Label("CurrentScore", score.transform, "", new Vector3(0, -40, 0));
        best.endGameScoreLabel = Label("EndGameScore", score.transform, "", new Vector3(0, -80, 0));

        // A black sheet over the whole screen, clear until a fade plays.
        var sheet = Obj("ScreenFader", ui, typeof(UIWidget));
        var widget = sheet.GetComponent<UIWidget>();
        widget.width = 720; widget.height = 1280;
        widget.color = new Color(0, 0, 0, 0);
        Add<TweenAlpha>(sheet).enabled = false;
        Add<ScreenFader>(sheet);

        var fps = Obj("FPS", ui, new Vector3(-300, 620, 0), typeof(UnityEngine.UI.Text));
        Add<FpsCounter>(fps).lable = fps.GetComponent<UnityEngine.UI.Text>();

        Obj("Sparkles", ui, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(ParticleNoTimeScale));

        var rate = Button("RateUs", ui, null, null);
        rate.AddComponent<OpenUrl>().andoidURL = "market://details?id=com.example.sequins";

        var carousel = Obj("Carousel", ui, new Vector3(0, -400, 0));
        var select = Add<SelectScript>(carousel);
        select.items = new GameObject[3];
        for (int i = 0; i < 3; i++) select.items[i] = Inactive(Label("Slide" + i, carousel.transform, "slide " + i).gameObject);
        Button("CarouselLeft", carousel.transform, select, "SwitchLeft");
        Button("CarouselRight", carousel.transform, select, "SwitchRight");

        Button("Reload", ui, null, null).AddComponent<LoadLevelOnClickAsync>().levelName = "Main";
    }
}
