/*
 * Drives the Make menu. Saving a preset writes a PlayerPrefs record and an image file, the next
 * start lists that preset in the grid, and clicking it paints the board. The photo and painter
 * screens each end by placing a texture on a board side. Side(0) reads mat3 and Side(1) reads
 * mat1, and the menu flows start with OpenMake.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MakeTests : GameTest
{
    static Material Mat(int side) { return side == 1 ? Segmenting.I.mat1 : Segmenting.I.mat3; }
    static Texture Side(int side) { return Mat(side).GetTexture("_SecondTex"); }
    /// <summary>
    /// A button counts as lit when its first child is active.
    /// </summary>
    static bool Lit(string button) { return Find(button).transform.GetChild(0).gameObject.activeSelf; }

    void OpenMake() { Run("click Play", "wait 0.5", "click Make", "wait 0.5"); }

    [Fact]
    public void MakeSavesPresetAndJpegAndTheNextStartListsAndReplaysIt()
    {
        OpenMake();
        Run("click New", "click S1Color3", "click S0stripes", "click SavePreset", "wait 0.1");
        // The record starts with the side-0 texture name and ends with the side-1 colour index
        // that was picked. S1Color3 gives a final 3 here, S1Color2 gives 2 in the next test, and
        // an untouched preset starts with -1.
        Assert.Equal("stripes,-1,7,3", PlayerPrefs.GetString("Preset0"));
        Assert.Equal(0, PlayerPrefs.GetInt("PresetCounter"));
        // The counter reads 0 after the first save, yet the image is Preset1.png, so the file
        // number is one above the counter. The second save, with counter 1 and Preset2.png, shows
        // the same.
        var jpg = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Preset1.png"));
        // The bytes open with the JPEG start marker and close with its end marker, so the contents
        // are JPEG despite the .png name.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpg.Take(3));
        Assert.Equal(new byte[] { 0xFF, 0xD9 }, jpg.Skip(jpg.Length - 2));
        Assert.False(Game.I.makeMenuObjs[0].activeSelf);
        Assert.True(Find("Menu").activeSelf);

        // Saving, then loading Main again as the start does, shows the preset outlives a restart;
        // the data folder and the player stay the same.
        PlayerPrefs.Save();
        Host.Reset();
        Player.RegisterScenes();
        Host.LoadScene("Main");
        player.Frames(Host.FrameTime);
        OpenMake();
        var preset = Find("MakeGrid/Preset(Clone)").GetComponent<Item>();
        // The grid item shows the saved texture on its first side in white, and the default
        // texture on its second side in colors2 at the saved index.
        Assert.Equal("stripes", preset.side1.mainTexture.name);
        Assert.Equal(Color.white, preset.side1.color);
        Assert.Equal("default", preset.side2.mainTexture.name);
        Assert.Equal(Game.I.colors2[3], preset.side2.color);
        Run("click Preset(Clone)");
        // Once applied, the texture goes to Side(0), while Side(1) has no texture and takes
        // colors, not colors2, at index 3.
        Assert.Equal("stripes", Side(0).name);
        Assert.Null(Side(1));
        Assert.Equal(Game.I.colors[3], Mat(1).GetColor("_Color"));
        Assert.Equal(Game.MenuState.Game, Game.I.menuState);
    }

    [Fact]
    public void OneLightASideAndAnUntouchedPresetSavesNoTexturesUnderTheNextKey()
    {
        OpenMake();
        Run("click New", "click S1Color3", "click S1Color2", "click S0dots");
        // A second colour on the same side unlights the first; only the last colour clicked stays
        // lit.
        Assert.False(Lit("S1Color3"));
        Assert.True(Lit("S1Color2"));
        Assert.True(Lit("S0dots"));
        Run("click SavePreset", "wait 0.1", "click Menu", "wait 0.2", "click New", "click SavePreset", "wait 0.1");
        Assert.Equal("dots,-1,7,2", PlayerPrefs.GetString("Preset0"));
        Assert.Equal("-1,-1,0,0", PlayerPrefs.GetString("Preset1"));
        Assert.Equal(1, PlayerPrefs.GetInt("PresetCounter"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Preset2.png")));
    }

    [Fact]
    public void FindIndexGivesTheFirstEqualColourOrMinusOne()
    {
        Assert.Equal(3, Game.I.FindIndex(Game.I.colors[3]));
        // White gives 0, and an unlisted grey gives the not-found value -1.
        Assert.Equal(0, Game.I.FindIndex(Color.white));
        Assert.Equal(-1, Game.I.FindIndex(new Color(0.3f, 0.3f, 0.3f)));
    }

    [Fact]
    public void PhotoShowsTheCameraSwitchesCapturesAndGoesOnTheBoard()
    {
        OpenMake();
        Run("click Photo", "wait 0.1");
        var view = Find("PhotoCam").GetComponent<UITexture>();
        var feed = (WebCamTexture)view.mainTexture;
        Assert.True(feed.isPlaying);
        // The feed starts on the back camera. Switching moves it to the front camera and mirrors
        // the view horizontally without stopping it.
        Assert.Equal("Back Camera", feed.deviceName);
        Run("click SwitchCamera");
        Assert.Equal("Front Camera", feed.deviceName);
        Assert.Equal(UIBasicSprite.Flip.Horizontally, view.flip);
        Assert.True(feed.isPlaying);

        Run("click Capture", "wait 0.1");
        var photo = (Texture2D)Find("PhotoView").GetComponent<UITexture>().mainTexture;
        // A capture is a 720 by 1280 still. It stops the feed and swaps the capture button for the
        // done button.
        Assert.Equal(720, photo.width);
        Assert.Equal(1280, photo.height);
        Assert.False(feed.isPlaying);
        Assert.False(Game.I.captureButton.activeSelf);
        Assert.True(Game.I.captureDoneButton.activeSelf);

        Run("click SwitchCamera");
        // Switching after a capture restarts the feed and hides the still and the done button, so
        // the shot can be taken again.
        Assert.True(feed.isPlaying);
        Assert.False(Game.I.photoTexture.activeSelf);
        Assert.False(Game.I.captureDoneButton.activeSelf);

        Run("click Capture", "wait 0.1", "click PhotoDone");
        // Done puts the shown still on Side(0). That still is not the first capture, so the retake
        // replaced it.
        Assert.Same(Game.I.photoTexture.GetComponent<UITexture>().mainTexture, Side(0));
        Assert.NotSame(photo, Side(0));
        Assert.True(Find("Menu").activeSelf);
        Assert.False(Game.I.photocamTexture.activeSelf);

        // With no camera texture set, a capture still ends and the next one is taken.
        Game.I.photocamTexture = null;
        Run("click Menu", "wait 0.2", "click Photo", "wait 0.1", "click Capture", "wait 0.1");
        var shown = Game.I.photoTexture.GetComponent<UITexture>();
        var first = shown.mainTexture;
        Run("click SwitchCamera", "click Capture", "wait 0.1");
        Assert.NotSame(first, shown.mainTexture);
    }

    [Fact]
    public void PainterPaintsBothCanvasesOntoTheBoardAndTheNextVisitStartsAgain()
    {
        OpenMake();
        Run("click Painter", "wait 0.1", "click Brush1", "drag 100 100 400 100");
        var first = Game.I.paintTexture;
        var second = Game.I.paintTexture1;
        // Brush1 paints in colors[1]: pixel (50, 25) lies on the stroke, while (50, 60) stays
        // transparent.
        Assert.Equal(Game.I.colors[1], first.GetPixel(50, 25));
        Assert.Equal(0f, first.GetPixel(50, 60).a);
        Run("click PaintDone", "wait 1");
        // The first Done puts the first canvas on Side(1), hides each sequin's second child,
        // switches the view to the second canvas and disables SequinsController.
        Assert.Same(first, Side(1));
        Assert.All(SequinsController.I.objs, q => Assert.False(q.transform.GetChild(1).gameObject.activeSelf));
        Assert.Same(second, Game.I.paintView.GetComponent<UITexture>().mainTexture);
        Assert.False(SequinsController.I.enabled);

        Run("click Brush2", "drag 360 640 360 900", "click PaintDone");
        Assert.Equal(Game.I.colors[2], second.GetPixel(90, 200));
        // The second Done puts its canvas on Side(0), closes the painter and enables
        // SequinsController again.
        Assert.Same(second, Side(0));
        Assert.True(Find("Menu").activeSelf);
        Assert.False(Game.I.painterScr.activeSelf);
        Assert.True(SequinsController.I.enabled);

        Run("click Menu", "wait 0.2", "click Painter", "wait 0.1", "click PaintDone");
        // A new visit starts over: one Done only moves on to the second side, and the second
        // canvas has been cleared.
        Assert.Equal(Game.PaintSide.Second, Game.I.paintSide);
        Assert.True(Game.I.painterScr.activeSelf);
        Assert.Equal(0f, second.GetPixel(90, 200).a);
    }

    [Fact]
    public void BrushSizeRunsFromFiveToFortyFiveWithTheSlider()
    {
        OpenMake();
        Run("click Painter", "wait 0.1");
        var painter = Game.I.painterScr.GetComponent<Painter>();
        Run("slide BrushWidth 0");
        // The ends of the slider give the smallest and largest brush, 5 and 45.
        Assert.Equal(5, painter.brushSize);
        Run("slide BrushWidth 1");
        Assert.Equal(45, painter.brushSize);
    }

    [Fact]
    public void SlidesHidePrevAtTheFirstAndShowSaveAtTheLast()
    {
        OpenMake();
        Run("click Painter", "wait 0.1", "drag 100 100 200 100", "click Lesson2");
        var pm = PictureManager.Instance;
        // Choosing a lesson clears the stroke drawn before it.
        Assert.Equal(0f, Game.I.paintTexture.GetPixel(37, 25).a);
        Assert.Equal("lesson2_0", pm.questionImage.mainTexture.name);
        // Prev shows from the second slide on, and Save replaces Next only on the last slide.
        Run("click SlideNext");
        Assert.Equal("lesson2_1", pm.questionImage.mainTexture.name);
        Assert.True(pm.prevButton.activeSelf);
        Assert.False(pm.saveButton.activeSelf);
        Run("click SlideNext");
        Assert.Equal("lesson2_2", pm.questionImage.mainTexture.name);
        Assert.False(pm.nextButton.activeSelf);
        Assert.True(pm.saveButton.activeSelf);
        Run("click SlidePrev", "click SlidePrev");
        Assert.Equal("lesson2_0", pm.questionImage.mainTexture.name);
        Assert.False(pm.prevButton.activeSelf);
        Assert.True(pm.nextButton.activeSelf);
        Run("click SaveDrawing");
        Assert.Same(Game.I.paintTexture, Side(1));
    }

    [Fact]
    public void ALessonAfterAnotherEndedStartsWithNextOnly()
    {
        OpenMake();
        // Lesson2 is left on its last slide, where Save was showing, before Lesson5 opens.
        Run("click Painter", "wait 0.1", "click Lesson2", "click SlideNext", "click SlideNext", "click Lesson5");
        var pm = PictureManager.Instance;
        Assert.Equal("lesson5_0", pm.questionImage.mainTexture.name);
        Assert.False(pm.prevButton.activeSelf || pm.saveButton.activeSelf);
        Assert.True(pm.nextButton.activeSelf);
        Run("click SlideNext", "click SlideNext", "click SlidePrev");
        Assert.Equal("lesson5_1", pm.questionImage.mainTexture.name);
    }
}
