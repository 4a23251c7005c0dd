/*
 * Checks the sequin boards that Segmenting builds and SequinsController flips, through the
 * singletons Segmenting.I and SequinsController.I. The tests drive the game with Run command
 * strings, such as a pattern set in the inspector or a screen drag. They read the result back from
 * which face object of each sequin is active and from where each sequin projects through the
 * controller's camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
    /// <summary>
    /// One entry per board child, in child order: "1" while the sequin's child at index 1 is active
    /// and "0" once it is hidden, so an untouched board reads all "1" and flipped sequins read "0".
    /// </summary>
    static string[] Faces(GameObject board)
    {
        return Enumerable.Range(0, board.transform.childCount)
            .Select(i => board.transform.GetChild(i).GetChild(1).gameObject.activeSelf ? "1" : "0").ToArray();
    }

    [Fact]
    public void MainBuildsBothBoardsWithEverySequinRegistered()
    {
        var seg = Segmenting.I;
        // The default board has 2 * 20 * 36 = 1440 sequins and the mini board 2 * 20 * 20 = 800,
        // and objs must hold the default board's children in exactly their child order.
        Assert.Equal(2 * 20 * 36, seg.def.transform.childCount);
        Assert.Equal(2 * 20 * 20, seg.mini.transform.childCount);
        var sc = SequinsController.I;
        Assert.Equal(Enumerable.Range(0, seg.def.transform.childCount).Select(i => seg.def.transform.GetChild(i).gameObject), sc.objs);
        Assert.Equal(sc.objs.Count, sc.UpSideSequins.Count);
        Assert.Equal(sc.objs.Count, sc.DownSideSequinsShadows.Count);
        Assert.Equal("Side1A", seg.def.transform.GetChild(0).GetChild(1).GetComponent<Renderer>().material.name);

        // Change must switch which board is active, repoint objs at the mini board's children, and
        // keep both side lists the same length as objs.
        seg.pattern = Segmenting.Pattern.mini;
        seg.Change();
        Assert.Equal(Enumerable.Range(0, seg.mini.transform.childCount).Select(i => seg.mini.transform.GetChild(i).gameObject), sc.objs);
        Assert.True(seg.mini.activeSelf);
        Assert.False(seg.def.activeSelf);
        Assert.Equal(sc.objs.Count, sc.UpSideSequins.Count);
        Assert.Equal(sc.objs.Count, sc.DownSideSequinsShadows.Count);

        // Set in the inspector, Update applies the pattern the same way.
        Run("set 3D Segmenting pattern def", "set 3D Segmenting pattern mini");
        Assert.Equal(sc.objs.Count, sc.UpSideSequins.Count);
        Assert.Equal(sc.objs.Count, sc.DownSideSequinsShadows.Count);
    }

    [Fact]
    public void DragUpFlipsTheSequinsAlongThePathAndDragDownTurnsThemBack()
    {
        var def = Segmenting.I.def;
        Assert.All(Faces(def), f => Assert.Equal("1", f));
        // The drag runs straight up the screen from (360, 300) to (360, 1000), so any flipped
        // sequin must project within 60 px of x = 360 and at most 50 px beyond either end, which
        // gives 300..420 and 250..1050.
        Run("drag 360 300 360 1000");
        var after = Faces(def);
        var flipped = Enumerable.Range(0, after.Length).Where(i => after[i] == "0").ToArray();
        Assert.NotEmpty(flipped);
        foreach (int i in flipped)
        {
            Vector3 p = def.transform.GetChild(i).position;
            Vector3 screen = SequinsController.I.cam.WorldToScreenPoint(p);
            Assert.InRange(screen.x, 300, 420);
            Assert.InRange(screen.y, 250, 1050);
        }
        // Flipping sequins also raises the stored shopcurrency, so after this drag it must be
        // above 300.
        Assert.True(PlayerPrefs.GetInt("shopcurrency") > 300);

        Run("drag 360 1000 360 300");
        // The reverse drag must turn most of them back: with 100 flipped before, 100 / 4 = 25, so
        // at most 24 may still show "0".
        Assert.True(Faces(def).Count(f => f == "0") < flipped.Length / 4);
    }

    /// <summary>The screen points of the board's sequins that show their second face.</summary>
    static Vector3[] FlippedAt(GameObject board)
    {
        var faces = Faces(board);
        return Enumerable.Range(0, faces.Length).Where(i => faces[i] == "0")
            .Select(i => SequinsController.I.cam.WorldToScreenPoint(board.transform.GetChild(i).position)).ToArray();
    }

    [Fact]
    public void AFastSwipeFlipsItsWholePathAndAFastSwipeBackTurnsItBack()
    {
        var def = Segmenting.I.def;
        // Sequins that project within 20 px of x = 360 and strictly between y 320 and 980 lie 20
        // px inside both ends of the path, so even the fast swipe must flip every one of them.
        var under = Enumerable.Range(0, def.transform.childCount)
            .Select(i => SequinsController.I.cam.WorldToScreenPoint(def.transform.GetChild(i).position))
            .Where(p => Mathf.Abs(p.x - 360) < 20 && p.y > 320 && p.y < 980).ToArray();
        Run("drag 360 300 360 1000 120");
        var flipped = FlippedAt(def);
        Assert.All(under, p => Assert.Contains(p, flipped));
        Assert.All(flipped, p => { Assert.InRange(p.x, 300, 420); Assert.InRange(p.y, 250, 1050); });

        Run("drag 360 1000 360 300 120");
        // Uses the same quarter rule as the slow drag back, counted from the projected points of
        // the sequins still flipped.
        Assert.True(FlippedAt(def).Length < flipped.Length / 4);
    }

    [Fact]
    public void DisabledControllerOrNoRotateFlipsNothing()
    {
        // With the controller disabled, the drag must leave every face as it was.
        SequinsController.I.enabled = false;
        Run("drag 360 300 360 1000");
        Assert.All(Faces(Segmenting.I.def), f => Assert.Equal("1", f));

        // enabled is set back to true first, so the second drag checks that canRotate = false
        // alone is enough to stop any flip.
        SequinsController.I.enabled = true;
        SequinsController.I.canRotate = false;
        Run("drag 360 300 360 1000");
        Assert.All(Faces(Segmenting.I.def), f => Assert.Equal("1", f));
    }
}
