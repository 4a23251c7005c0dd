/*
 * Exercises single parts of the game, one per test: the best-score keeper, the loading scene, the
 * screen fader, the sound player, tilt, the FPS label, sparkles, the rate button, grid sizing and
 * the carousel. Each test acts on a part directly or through typed lines, then reads labels,
 * PlayerPrefs or components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void BestTimeKeepsTheLowestTimeAndShowsItAsMinutesAndSeconds()
    {
        Assert.Equal("--:--", Text("BestScoreLabel"));
        var best = BestScore.Instance;
        // In time mode the lowest time is kept: 200, then 125, then 300 leaves 125.
        best.SaveRecords(200);
        best.SaveRecords(125);
        best.SaveRecords(300);
        Assert.Equal(125, PlayerPrefs.GetInt("BestScore"));
        // 3600 seconds reads 60:00, so minutes are not folded into hours.
        best.UpdateCurrentScore(3600);
        Assert.Equal("Your time: 60:00", Text("EndGameScore"));
        // After the reload, a new BestScore shows the saved 125 seconds as 02:05.
        Run("click Reload", "wait 1.6");
        Assert.NotSame(best, BestScore.Instance);
        Assert.Equal("02:05", Text("BestScoreLabel"));
    }

    [Fact]
    public void ScoreKeepsTheHighestAndTotalScoreAddsUp()
    {
        // In score mode the highest value is kept, so 25 after 40 leaves 40. With two arguments,
        // the end label shows the second one, 60.
        Run("set BestScore BestScore scoreType Score");
        var best = BestScore.Instance;
        best.SaveRecords(40);
        best.SaveRecords(25);
        Assert.Equal(40, PlayerPrefs.GetInt("BestScore"));
        best.UpdateCurrentScore(25);
        Assert.Equal(("25", "SCORE: 25"), (Text("CurrentScore"), Text("EndGameScore")));
        best.UpdateCurrentScore(25, 60);
        Assert.Equal("SCORE: 60", Text("EndGameScore"));

        // Total score adds each save to the stored value: 40 + 10 + 5 = 55.
        Run("set BestScore BestScore scoreType TotalScore");
        best.SaveRecords(10);
        best.SaveRecords(5);
        Assert.Equal(55, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void TheStartLoadsMainBehindTheLoadingDotsAndAButtonLoadsItAgain()
    {
        Host.Reset();
        Player.RegisterScenes();
        // Starting from Loading, the first dot appears by 0.5 s and the second by 0.9 s. By 1.6 s
        // Main has loaded, the loading screen is hidden and the label is reset.
        Host.LoadScene("Loading");
        player.Frames(Host.FrameTime);
        Assert.Equal("Loading", Text("LoadingLabel"));
        Run("wait 0.5");
        Assert.Equal("Loading.", Text("LoadingLabel"));
        Run("wait 0.4");
        Assert.Equal("Loading..", Text("LoadingLabel"));
        Assert.True(Game.I == null);
        Run("wait 0.7");
        Assert.True(Game.I != null);
        Assert.False(LoadingScreen.Instance.loadingScreen.activeSelf);
        Assert.Equal("Loading", LoadingScreen.Instance.loadingLabel.text);

        var game = Game.I;
        // Reload keeps the old Game for the first half second and has replaced it two seconds in.
        Run("click Reload", "wait 0.5");
        Assert.Equal("Loading.", Text("LoadingLabel"));
        Assert.Same(game, Game.I);
        Run("wait 1.5");
        Assert.NotSame(game, Game.I);
        Assert.False(LoadingScreen.Instance.loadingScreen.activeSelf);
        Run("wait 1");
        Assert.Equal("Loading", LoadingScreen.Instance.loadingLabel.text);
    }

    [Theory]
    [InlineData(ScreenFaderPlayDirection.FadeIn, 0.5f, 1f)]
    [InlineData(ScreenFaderPlayDirection.FadeOut, 0.5f, 0f)]
    [InlineData(ScreenFaderPlayDirection.FadeInOut, 1f, 0f)]
    [InlineData(ScreenFaderPlayDirection.FadeOutIn, 0f, 1f)]
    public void TheFaderPlaysEachDirection(ScreenFaderPlayDirection direction, float half, float end)
    {
        // Over a 1 s play, the single fades sit near half alpha at 0.49 s. At that point a fade in
        // then out is fully in, and a fade out then in is fully out.
        var sheet = Find("ScreenFader").GetComponent<UIWidget>();
        ScreenFader.PlayTween(direction, 1f);
        Run("wait 0.49");
        Assert.Equal(half, sheet.alpha, 1);
        Run("wait 0.6");
        Assert.Equal(end, sheet.alpha, 3);
        Assert.False(sheet.GetComponent<TweenAlpha>().enabled);
    }

    [Fact]
    public void SoundsPlayOnceLoopStopMuteAndSetPitchAndVolume()
    {
        var sp = SoundPlayer.Instance;
        // A one-shot plays on a child object named after its clip, and that object is gone by 0.25
        // s.
        var printed = Printed(() => sp.PlaySound(Resources.Load<AudioClip>("Sounds/click")));
        Assert.Equal(new[] { "Sound: click" }, printed);
        Assert.NotNull(sp.transform.Find("OneShotObject_click"));
        Run("wait 0.25");
        Assert.Null(sp.transform.Find("OneShotObject_click"));

        // Calling PlayLoopSound again while music loops leaves music on the main loop source.
        sp.PlayLoopSound(Resources.Load<AudioClip>("Sounds/music"));
        sp.PlayLoopSound(Resources.Load<AudioClip>("Sounds/roll"));
        Assert.True(sp.loopSoundSource.isPlaying);
        Assert.Equal("music", sp.loopSoundSource.clip.name);
        sp.PlayLoopSound(Resources.Load<AudioClip>("Sounds/roll"), 0, "wheel");
        var wheel = sp.transform.Find("LoopSoundObject_wheel").GetComponent<AudioSource>();
        Assert.True(wheel.isPlaying && wheel.loop);

        // Mute reaches every listed source. Pitch changes only the main loop, while volume also
        // reaches the named loop.
        sp.MuteSounds(true);
        Assert.All(sp.sources, s => Assert.True(s.mute));
        sp.SetLoopPitch(1.5f);
        sp.SetLoopVolume(0.3f);
        Assert.Equal((1.5f, 0.3f, 0.3f), (sp.loopSoundSource.pitch, sp.loopSoundSource.volume, wheel.volume));

        sp.StopLoopSound("wheel");
        sp.StopLoopSound();
        Run("wait 0.1");
        Assert.Null(sp.transform.Find("LoopSoundObject_wheel"));
        Assert.False(sp.loopSoundSource.isPlaying);
    }

    [Fact]
    public void AMissingClipOnlyWarnsAndADelayedLoopCountsDownUnlessStopped()
    {
        var sp = SoundPlayer.Instance;
        // A clip that cannot be found by its name and a null clip each log one warning and create
        // no child object.
        sp.PlaySound(AudioClip.Blank("bell", 1));
        sp.PlayLoopSound(null);
        Assert.Equal(new[] { "Warning: Can't find audioclip with name : bell", "Warning: Audioclip not attached to script" }, log);
        Assert.Equal(0, sp.transform.childCount);

        var music = Resources.Load<AudioClip>("Sounds/music");
        // A 1 s delay holds the loop back: it is silent at 0.9 s and playing at 1.1 s. Stopping
        // during the delay cancels the start.
        sp.PlayLoopSound(music, 1f);
        Run("wait 0.9");
        Assert.False(sp.loopSoundSource.isPlaying);
        Run("wait 0.2");
        Assert.True(sp.loopSoundSource.isPlaying);

        sp.StopLoopSound();
        sp.PlayLoopSound(music, 1f);
        Run("wait 0.5");
        sp.StopLoopSound();
        Run("wait 1");
        Assert.False(sp.loopSoundSource.isPlaying);
    }

    [Fact]
    public void TiltTurnsTheTiltObjectAndTheSequinMaterialsShine()
    {
        var tilt = Find("Tilt");
        // Both materials and the Tilt object follow the tilt. At rest the object keeps its 35
        // degrees, while the materials return to identity.
        Run("tilt 0.5 0 0", "wait 0.1");
        Assert.True(Input.gyro.enabled);
        Assert.Equal(35f, tilt.transform.eulerAngles.x, 3);
        var m = Segmenting.I.mat1.GetMatrix("_Rotation");
        Assert.Equal(-1f, m.m12, 4); // 45 degrees of tilt, doubled: 90 about x
        foreach (var mat in new[] { Segmenting.I.mat2, Segmenting.I.mat3, Segmenting.I.mat4 })
            Assert.Equal(m, mat.GetMatrix("_Rotation"));
        Run("tilt 0 0 0", "wait 0.1");
        Assert.Equal(35f, tilt.transform.eulerAngles.x, 3);
        Assert.Equal(Matrix4x4.identity, Segmenting.I.mat1.GetMatrix("_Rotation"));
    }

    [Fact]
    public void FpsParticlesUrlAndGridSizesWork()
    {
        Run("wait 0.5");
        Assert.Equal(60f, float.Parse(Find("FPS").GetComponent<UnityEngine.UI.Text>().text), 2);

        var sparkles = Find("Sparkles");
        Assert.Equal(1, sparkles.GetComponent<ParticleSystemRenderer>().sortingOrder);
        // Particle time is checked at 0 under normal time scale, and at 0.5 after half a second
        // with the scale at 0. The scale goes back to 1 before the checks that follow.
        Run("wait 0.5");
        Assert.Equal(0f, sparkles.GetComponent<ParticleSystem>().time);
        Time.timeScale = 0;
        Run("wait 0.5");
        Assert.Equal(0.5f, sparkles.GetComponent<ParticleSystem>().time, 3);
        Time.timeScale = 1;

        Assert.Equal(new[] { "OpenURL: market://details?id=com.example.sequins" }, Printed(() => Run("click RateUs")));

        Run("click Play", "wait 0.5");
        var grid = Find("Pictures").GetComponent<GridResizer>();
        Assert.Equal(198f, grid.grid.cellWidth);
        Assert.NotEmpty(grid.itemsWidgets);
        Assert.All(grid.itemsWidgets, w => Assert.Equal(180, w.width));
    }

    [Fact]
    public void TheCarouselWrapsAtBothEnds()
    {
        var select = Find("Carousel").GetComponent<SelectScript>();
        string Shown() { return string.Join(",", select.items.Where(i => i.activeSelf).Select(i => i.name)); }
        Assert.Equal("Slide0", Shown());
        // Left from the first slide wraps to Slide2, and right wraps back to Slide0.
        Run("click CarouselLeft");
        Assert.Equal("Slide2", Shown());
        Run("click CarouselRight");
        Assert.Equal("Slide0", Shown());
    }
}
