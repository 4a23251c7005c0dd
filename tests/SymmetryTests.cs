/*
 * Plays the symmetry mini-game, which is reached from the main menu by buying lock item shop 3 and
 * choosing symmetry. Solve reads the current level's points, projects them to screen space and
 * sends one vertical drag per column of points. Tests cover a full five-level set and the unlock
 * it grants, the hint counter and its video path, no repeats within a set, the level editor
 * toggles, the win thresholds and the one-off training level. Progress is kept in PlayerPrefs keys
 * such as Training, MenuState and lockitem_4.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class SymmetryTests : GameTest
{
    void EnterSymmetry(bool fromStart = true)
    {
        // From a later set the game is already on Main, so Play is skipped.
        if (fromStart) Run("click Play", "wait 0.5");
        // The 1.1 second wait covers the change to the Symmetry scene.
        Run("click LockItemShop3/Shop", "click ChoiceSymmetry", "wait 1.1");
        Assert.Equal("Symmetry", Host.ActiveScene);
    }

    static SymmetryLevel Current()
    {
        // The level being played is the last child added to the level container.
        var c = Symmetry.I.lvlContainer.transform;
        return c.GetChild(c.childCount - 1).GetComponent<SymmetryLevel>();
    }

    /// <summary>An upward swipe along each line of the current level's points.</summary>
    void Solve()
    {
        var cam = Symmetry.I.UICam.GetComponent<Camera>();
        // Points are grouped by rounded screen x. Each column gets one upward drag from 30 pixels
        // below its lowest point to 30 pixels above its highest.
        foreach (var line in Current().points.Select(p => cam.WorldToScreenPoint(p.position)).GroupBy(p => Mathf.RoundToInt(p.x)))
            Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {0} {2}", line.Key,
                Mathf.RoundToInt(line.Min(p => p.y)) - 30, Mathf.RoundToInt(line.Max(p => p.y)) + 30));
    }

    /// <summary>
    /// Waits 3 seconds for the win dialog, then 1.1 seconds for the next level to load.
    /// </summary>
    void SolveAndGoOn() { Solve(); Run("wait 3", "click NextLevel", "wait 1.1"); }

    /// <summary>
    /// A level counts as revealed when every point's sprite is fully opaque.
    /// </summary>
    static bool Revealed() { return Current().points.All(p => p.GetComponent<UI2DSprite>().color.a == 1f); }

    [Fact]
    public void TheWayInPlaysTheSetAndItsEndUnlocksTheLockItem()
    {
        EnterSymmetry();
        // Entering through LockItemShop3 records lock item 4 as the one being earned.
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentLockItem"));
        Assert.Equal("level 1/5", Text("Level"));
        Solve();
        Run("wait 3");
        Assert.True(Find("WinDialog").activeSelf);
        // The win dialog pauses sequin input until the next level starts.
        Assert.False(SequinsController.I.enabled);
        Run("click NextLevel", "wait 1.1");
        Assert.Equal("level 2/5", Text("Level"));
        Assert.False(Symmetry.I.winDialog.activeSelf);
        Assert.True(SequinsController.I.enabled);
        // Levels 2 to 4 are solved and passed; the fifth level ends the set.
        for (int n = 2; n < 5; n++) SolveAndGoOn();
        Solve();
        Run("wait 3");
        // After the last level the congrats dialog takes the place of the win dialog, and the
        // unlock is saved only on the next click.
        Assert.True(Find("CongratsDialog").activeSelf);
        Assert.False(Symmetry.I.winDialog.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("lockitem_4"));

        Run("click NextLevel", "wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_4"));
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("MenuState"));
        // Back on Main, the hard grid shows instead of the menu and the bought item's shop is
        // hidden. A drag across the item then flips sequins.
        Assert.True(Game.I.hardGrid.activeInHierarchy);
        Assert.False(Game.I.mainMenuObjs[0].activeInHierarchy);
        Assert.False(Find("LockItemShop3").transform.Find("Shop").gameObject.activeSelf);
        Run("click LockItemShop3", "drag 360 300 360 1000");
        Assert.Contains(Segmenting.I.def.GetComponentsInChildren<Sequin>(), q => q.transform.rotation.z > 0.1f);
    }

    [Fact]
    public void HintsAreDirectWhileThreeAreLeftThenCostAVideo()
    {
        EnterSymmetry();
        Run("click Hint");                  // training: no hint
        // The count stays at 5 because the training level marks its hint as used.
        Assert.Equal("5", Text("HintCount"));
        Assert.False(Revealed());
        SolveAndGoOn();

        Run("click Hint");
        Assert.True(Revealed());
        Assert.Equal("4", Text("HintCount"));
        // Once a level's hint is used, neither ShowHintWithAd nor another tap lowers the count.
        Symmetry.I.ShowHintWithAd();
        Run("click Hint");
        Assert.Equal("4", Text("HintCount"));
        SolveAndGoOn();
        Run("click Hint");
        SolveAndGoOn();
        Run("click Hint");
        // Each level uses one count, so the levels run 4, 3, 2.
        Assert.Equal("2", Text("HintCount"));
        SolveAndGoOn();

        // At a count of 2, the hint asks for a video through the dialog instead of revealing the
        // points.
        Run("click Hint");
        Assert.True(Find("HintDialog").activeSelf);
        Assert.False(Revealed());
        Run("click HintClose");
        Assert.False(Symmetry.I.hintDialog.activeSelf);
        // Asked for twice with no video to show, the hint is still given once by the next video.
        Run("set AdMob AdMob useRewardBasedVideo false", "click Hint", "click HintYes", "click HintYes");
        Run("set AdMob AdMob useRewardBasedVideo true", "click Hint");
        // Printed captures the output. The single video reveals the points and the count drops to
        // 1.
        Assert.Contains("Ad: rewarded video shown", Printed(() => Run("click HintYes")));
        Assert.True(Revealed());
        Assert.Equal("1", Text("HintCount"));
        Assert.False(Symmetry.I.hintDialog.activeSelf);
        // Once the hint is used, it opens no dialog for the rest of the level.
        Run("click Hint");
        Assert.False(Symmetry.I.hintDialog.activeSelf);

        // With no hints left and the flag cleared, a tap still neither opens the dialog nor
        // changes the count.
        Run("set Symmetry Symmetry HintNumber 0", "set Symmetry Symmetry HintWasUsed False", "click Hint");
        Assert.False(Symmetry.I.hintDialog.activeSelf);
        Assert.Equal("1", Text("HintCount"));
    }

    [Fact]
    public void NoLevelComesTwiceInASet()
    {
        // Four sets are played, and only the first one starts from the menu.
        for (int set = 0; set < 4; set++)
        {
            EnterSymmetry(set == 0);        // the first set trains: level 1 follows the training level
            var shown = new List<string> { Current().name };
            for (int n = 1; n < MainScene.SymmetrySetLength; n++)
            {
                // NextLevel is called directly instead of solving the level.
                Symmetry.I.NextLevel();
                Run("wait 0.1");
                shown.Add(Current().name);
            }
            Assert.Equal(shown.Count, shown.Distinct().Count());
            // Setting Training skips the training level in later sets, and Menu returns to Main.
            PlayerPrefs.SetInt("Training", 1);
            Run("click Menu", "wait 2");
        }
    }

    [Fact]
    public void EditorTogglesEachDoTheirWorkOnce()
    {
        EnterSymmetry();
        var sample = Find("Sample").GetComponent<UIWidget>();
        // setAnchor ties the sample to EditorFrame with relative anchors of 500/600 and 400/600, a
        // position of (100, 50) and a width of 200.
        Run("set Editor EditorController setAnchor true", "wait 0.1");
        Assert.Equal(Find("EditorFrame").transform, sample.anchorTarget);
        Assert.Equal(new Vector2(0.5f, 0.5f), sample.anchorMin);
        Assert.Equal(500f / 600f, sample.anchorMax.x, 4);
        Assert.Equal(400f / 600f, sample.anchorMax.y, 4);
        Assert.Equal(new Vector3(100, 50, 0), sample.transform.localPosition);
        Assert.Equal(200, sample.width);

        // Only the dot children lose their sprites; the group keeps its own.
        Run("set Editor EditorController disabledChild true");
        Assert.False(Find("Dot1").GetComponent<UI2DSprite>().enabled);
        Assert.False(Find("Dot2").GetComponent<UI2DSprite>().enabled);
        Assert.True(Find("Group").GetComponent<UI2DSprite>().enabled);

        var editor = Find("Editor").GetComponent<EditorController>();
        // Each createLvl adds a level with the next pair of pictures and a dot point.
        Run("set Editor EditorController createLvl true", "wait 0.1");
        var first = Symmetry.I.lvl.Last().GetComponent<SymmetryLevel>();
        Assert.Equal(2, Symmetry.I.lvl.Count);
        Assert.Equal("Lvl (2х2) #2", first.name);
        Assert.Equal("editorPicture2", first.mainSprite.sprite2D.name);
        Assert.Equal("editorPicture3", first.flipSprite.sprite2D.name);
        Assert.Equal(new Vector2(0, 0), first.mainWidget.anchorMin);
        Assert.Equal(new Vector2(0.5f, 1), first.mainWidget.anchorMax);
        Assert.Equal("dot", first.transform.GetChild(1).GetComponent<UI2DSprite>().sprite2D.name);

        // A new level hides the previous one and makes that level's two points transparent.
        Run("set Editor EditorController createLvl true");
        Assert.Equal(3, Symmetry.I.lvl.Count);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(2, first.points.Count);
        Assert.All(first.points, p => Assert.Equal(0f, p.GetComponent<UI2DSprite>().color.a));
        Assert.Equal("editorPicture4", Symmetry.I.lvl.Last().GetComponent<SymmetryLevel>().mainSprite.sprite2D.name);

        // deleteLast removes the newest level; the counters then read 2 levels created and sprite
        // 3.
        Run("set Editor EditorController deleteLast true", "wait 0.1");
        Assert.Equal(new[] { "Sample", "Lvl (2х2) #2" }, Symmetry.I.lvl.Select(l => l.name));
        Assert.Equal(2, editor.createdCounter);
        Assert.Equal(3, editor.spriteCounter);

        // reset clears every level and every frame child and sets the counters back to 0 and -1.
        // Every toggle then reads false again, so each toggle does its work once per set.
        Run("set Editor EditorController reset true", "wait 0.1");
        Assert.Empty(Symmetry.I.lvl);
        Assert.Equal(0, Find("EditorFrame").transform.childCount);
        Assert.Equal(0, editor.createdCounter);
        Assert.Equal(-1, editor.spriteCounter);
        Assert.False(editor.setAnchor || editor.disabledChild || editor.createLvl || editor.deleteLast || editor.reset);
    }

    /// <summary>
    /// A sequin counts as flipped when the z of its rotation is above 0.1.
    /// </summary>
    static int Flipped(List<GameObject> list) { return list.Count(o => o.transform.rotation.z > 0.1f); }

    /// <summary>
    /// A z of 0.5 reads as flipped and -0.5 as not flipped.
    /// </summary>
    static void Turn(GameObject o, bool up) { o.transform.rotation = new Quaternion(0, 1, up ? 0.5f : -0.5f, 0); }

    [Fact]
    public void AWinNeedsNinetyPercentOfTheTargetsAndAtMostThirtyPercentOfTheRest()
    {
        EnterSymmetry();
        var s = Symmetry.I;
        // For 11 targets, need is floor(9.9) = 9. allowed is 30 percent of the other sequins,
        // rounded down.
        int need = Mathf.FloorToInt(s.sequinsRotate.Count / 100f * 90f), allowed = Mathf.FloorToInt(s.sequinsNoRotate.Count / 100f * 30f);
        Assert.True(s.sequinsRotate.Count >= 11);
        foreach (var o in s.sequinsRotate) Turn(o, true);
        // One flip over the allowed number of untargeted sequins blocks the win, even with every
        // target flipped.
        foreach (var o in s.sequinsNoRotate.Take(allowed + 1)) Turn(o, true);
        Run("wait 1");
        Assert.False(s.winDialog.activeSelf);

        // Undoing the extra flip brings the untargeted flips to exactly allowed.
        Turn(s.sequinsNoRotate[allowed], false);
        GameObject last = null;
        // Targets are turned back until one fewer than need stay flipped, and last holds the one
        // that crossed the line. Distinct keeps any object from being turned twice.
        foreach (var o in s.sequinsRotate.Distinct())
        {
            if (Flipped(s.sequinsRotate) < need) break;
            Turn(last = o, false);
        }
        Run("wait 1");
        Assert.False(s.winDialog.activeSelf);

        // Restoring that target leaves exactly need targets and allowed others flipped, the
        // smallest winning state.
        Turn(last, true);
        Assert.Equal(allowed, Flipped(s.sequinsNoRotate));
        Run("wait 1");
        Assert.True(s.winDialog.activeSelf);
    }

    [Fact]
    public void TheFirstWinStoresTheTrainingKeyAndLaterVisitsSkipTraining()
    {
        EnterSymmetry();
        var training = Symmetry.I.trainingLevel;
        Assert.True(training.GetComponent<SymmetryLevel>().isTrainingLevel);
        Assert.Equal("Lvl (2х2) #1", Current().name);
        // The training level starts with its hint marked as used.
        Assert.True(Symmetry.I.HintWasUsed);
        var hand = training.GetComponent<SymmetryLevel>().trainingPoint.transform;
        Vector3 at = hand.position;
        // The training hand moves within a tenth of a second.
        Run("wait 0.1");
        Assert.NotEqual(at, hand.position);
        Solve();
        Run("wait 3");
        // The first win saves Training and hides the training level.
        Assert.Equal(1, PlayerPrefs.GetInt("Training"));
        Assert.False(training.activeSelf);

        Run("click NextLevel", "click Menu");
        // MenuState is 6 while leaving and goes back to 0 once Main has loaded.
        Assert.Equal(6, PlayerPrefs.GetInt("MenuState"));
        Run("wait 2");
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("MenuState"));
        Assert.True(Game.I.hardGrid.activeInHierarchy);
        EnterSymmetry(false);
        // A later visit builds only the real level, with no training level and an unused hint.
        Assert.Equal(1, Symmetry.I.lvlContainer.transform.childCount);
        Assert.Null(Symmetry.I.trainingLevel);
        Assert.False(Symmetry.I.HintWasUsed);
        Assert.Equal("level 1/5", Text("Level"));
        Solve();
        Run("wait 3");
        Assert.True(Symmetry.I.winDialog.activeSelf);
    }
}
