/*
 * Plays the quiz. A category tile opens five levels, and a level is won by flipping the board and
 * then tapping the answer that names its picture. Wrong answers spend the category's attempts
 * until a cooldown locks it. PlayerPrefs keys join a level number and a category index, so Drinks
 * level 1 is Stars15 and Products level 5 is Stars59. CooldownStartedAgo back-dates a cooldown so
 * that tests need not wait for it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuizTests : GameTest
{
    void OpenCategory(string name) { Run("click Play", "wait 0.5", "click Quiz", "click " + name, "wait 0.2"); }

    /// <summary>Opens the category's level n in the Quiz scene.</summary>
    void StartLevel(string category, int n) { OpenCategory(category); Run("click QuizLevel[" + (n - 1) + "]/Open", "wait 0.2"); }

    /// <summary>Taps the answer that is (or, right = false, is not) the level's picture.</summary>
    void Answer(bool right)
    {
        // The picture is the current level's entry in the current category's list; the first
        // active answer that matches right is tapped through its parent's name.
        string picture = Quiz.I.currentLvlType.lvl[Quiz.I.currentLevel].name;
        Run("click " + Quiz.I.answers.First(a => a.gameObject.activeInHierarchy && (a.text == picture) == right).transform.parent.name);
    }

    /// <summary>
    /// Find throws ArgumentException for a missing path, which this helper reads as not shown.
    /// </summary>
    static bool Shown(string path) { try { return Find(path) != null; } catch (ArgumentException) { return false; } }

    static void CooldownStartedAgo(string category, double seconds)
    {
        // Stores the start as DateTime.ToBinary text of local time, moved back by the given
        // seconds.
        PlayerPrefs.SetString(category + "Time", DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
    }

    [Fact]
    public void QuizTabShowsTheTilesAndATileItsLevels()
    {
        // Sets Drinks progress to 1, level 1 to two stars, and level 2 to open (state 0) with
        // three stars.
        PlayerPrefs.SetInt("Drinks", 1);
        PlayerPrefs.SetInt("Stars15", 2);
        PlayerPrefs.SetInt("State25", 0);
        PlayerPrefs.SetInt("Stars25", 3);
        Run("click Play", "wait 0.5", "click Quiz");
        var tiles = Game.I.quizCategoriesGrid.transform;
        // Tiles appear in the order and under the names of Game.QuizMode.
        Assert.Equal(Enum.GetNames(typeof(Game.QuizMode)), Enumerable.Range(0, tiles.childCount).Select(i => tiles.GetChild(i).name));
        Assert.Equal("1/5", Find("Drinks/Progress").GetComponent<UILabel>().text);
        Assert.Equal("0/5", Find("Auto/Progress").GetComponent<UILabel>().text);

        // Opening Drinks hides the tiles and saves the category. Levels 1 and 2 are open with
        // their stars, levels 3 to 5 are closed, and there is no sixth.
        Run("click Drinks", "wait 0.2");
        Assert.False(tiles.gameObject.activeSelf);
        Assert.Equal("Drinks", PlayerPrefs.GetString("QuizMode"));
        Assert.True(Shown("QuizLevel[0]/Open") && Shown("QuizLevel[0]/Stars2") && Shown("QuizLevel[1]/Open") && Shown("QuizLevel[1]/Stars3"));
        Assert.True(Shown("QuizLevel[2]/Closed") && Shown("QuizLevel[4]/Closed") && !Shown("QuizLevel[5]"));
        Assert.Equal("5", Find("QuizLevel[4]/Number").GetComponent<UILabel>().text);

        // Another category's levels carry none of these stars or states.
        Run("click Quiz", "click Auto", "wait 0.2");
        Assert.True(Shown("QuizLevel[0]/Open") && !Shown("QuizLevel[0]/Stars2") && Shown("QuizLevel[1]/Closed") && !Shown("QuizLevel[1]/Stars3"));
    }

    [Fact]
    public void ALevelIsWonByItsPictureAndTheWayBackReopensTheCategory()
    {
        // Level 1 of Drinks opens in the Quiz scene with four different answers, one of them Tea,
        // and with Tea on mat3.
        StartLevel("Drinks", 1);
        Assert.Equal("Quiz", Host.ActiveScene);
        Assert.Equal("level 1/5", Find("Level").GetComponent<UILabel>().text);
        Assert.Contains("Tea", Quiz.I.answers.Select(a => a.text));
        Assert.Equal(4, Quiz.I.answers.Select(a => a.text).Distinct().Count());
        Assert.Equal("Tea", Segmenting.I.mat3.GetTexture("_SecondTex").name);
        Assert.True(Segmenting.I.mini.activeSelf);

        Answer(true);                       // no round of flipping yet: ignored
        Assert.False(PlayerPrefs.HasKey("Drinks"));
        // The win dialog appears only after 3 s. One round of flipping gives three stars, opens
        // level 2 and sets progress to 1.
        Run("drag 360 400 360 900");
        Assert.Contains(Segmenting.I.mini.GetComponentsInChildren<Sequin>(), s => s.sides[0].activeSelf);
        Answer(true);
        Assert.False(Shown("WinDialog"));
        Run("wait 3");
        Assert.True(Shown("WinDialog/Window/Star3"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stars15"));
        Assert.Equal(0, PlayerPrefs.GetInt("State25"));
        Assert.Equal(1, PlayerPrefs.GetInt("Drinks"));

        // Levels returns to Main in quiz mode, on the category's levels and without the title.
        Run("click Levels", "wait 0.5");
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Equal(Game.Mode.Quiz, Game.I.mode);
        Assert.Equal(0, PlayerPrefs.GetInt("MenuState"));
        Assert.False(Shown("Title"));

        // Main comes back on the category's levels; the next one plays on the board that was kept.
        Run("click QuizLevel[1]/Open", "wait 0.2", "drag 360 400 360 900");
        Assert.Equal(1, Quiz.I.counterTouches);
    }

    [Fact]
    public void StarsComeFromTheRoundsOfFlipping()
    {
        StartLevel("Drinks", 1);
        // Two rounds give two stars and three rounds give one, so each extra round costs one star
        // from three.
        Run("drag 200 400 200 900", "drag 300 400 300 900");
        Answer(true);
        Assert.Equal(2, PlayerPrefs.GetInt("Stars15"));

        PlayerPrefs.SetInt("State35", 0);
        Run("wait 3", "click Levels", "wait 0.5", "click QuizLevel[2]/Open", "wait 0.2");
        Run("drag 200 400 200 900", "drag 300 400 300 900", "drag 400 400 400 900");
        int flipped = Segmenting.I.mini.GetComponentsInChildren<Sequin>().Count(s => s.sides[0].activeSelf);
        Run("drag 500 400 500 900");         // a fourth round flips nothing
        Assert.Equal(flipped, Segmenting.I.mini.GetComponentsInChildren<Sequin>().Count(s => s.sides[0].activeSelf));
        Answer(true);
        Assert.Equal(1, PlayerPrefs.GetInt("Stars35"));
    }

    [Fact]
    public void KeysPackLevelAndCategoryAndTheLastLevelCongratulates()
    {
        // State59 opens Products level 5, which is saved as QuizLevel 59 from currentLevel 4
        // (shown as 5) and currentType 9.
        PlayerPrefs.SetInt("State59", 0);
        StartLevel("Products", 5);
        Assert.Equal(59, PlayerPrefs.GetInt("QuizLevel"));
        Assert.Equal(4, Quiz.I.currentLevel);
        Assert.Equal(9, Quiz.I.currentType);
        Assert.Equal("Rice", Segmenting.I.mat3.GetTexture("_SecondTex").name);
        Run("drag 360 400 360 900");
        Answer(true);
        Run("wait 3");
        // As the last level, it shows the congratulations dialog and writes no key for a level 6.
        Assert.True(Shown("CongratsDialog/Window/Star3"));
        Assert.False(Shown("WinDialog"));
        Assert.Equal(3, PlayerPrefs.GetInt("Stars59"));
        Assert.False(PlayerPrefs.HasKey("Stars69"));
        Run("click Categories", "wait 0.5");
        Assert.False(Shown("Title"));
        Assert.Equal("5/5", Find("Products/Progress").GetComponent<UILabel>().text);
    }

    [Fact]
    public void WrongAnswersCostAttemptsAndTheLastLocksTheLevel()
    {
        StartLevel("Drinks", 1);
        Run("drag 360 400 360 900");
        // A wrong answer drops attempts from 5 to 4, saves them and hides that answer, leaving
        // three.
        Answer(false);
        Assert.Equal("4", Find("Attempts/Count").GetComponent<UILabel>().text);
        Assert.Equal(4, PlayerPrefs.GetInt("AttemptsDrinks"));
        Assert.Equal(3, Quiz.I.answers.Count(a => a.gameObject.activeInHierarchy));

        // Menu comes back on the quiz tiles.
        PlayerPrefs.SetInt("AttemptsDrinks", 1);
        Run("click Menu", "wait 2", "click Drinks", "wait 0.2", "click QuizLevel[0]/Open", "wait 0.2");
        Run("drag 360 400 360 900");
        // With one attempt left, a wrong answer locks the level. The lose screen, the video offer
        // and a countdown from 59 minutes replace the count, AvailableDrinks becomes 0 and the
        // board stops rotating.
        Answer(false);
        Assert.True(Shown("LoseBg") && Shown("Attempts/Ad") && !Shown("Attempts/Count"));
        Assert.StartsWith("Free in: 59m:", Find("Attempts/FreeIn").GetComponent<UILabel>().text);
        Assert.Equal(0, PlayerPrefs.GetInt("AvailableDrinks"));
        Assert.False(SequinsController.I.canRotate);

        // Entering it again while it cools down still offers the video.
        Run("click Menu", "wait 2", "click Drinks", "wait 0.2");
        // The tile is grey while the category cools down.
        Assert.Equal(Color.grey, Game.I.quizCategoriesGrid.transform.Find("Drinks").GetComponent<UI2DSprite>().color);
        Run("click QuizLevel[0]/Open", "wait 0.2");
        Assert.True(Shown("LoseBg") && Shown("Attempts/Ad") && Shown("Attempts/FreeIn"));

        // The cooldown's end reopens the level.
        Run("click Menu", "wait 2");
        // The cooldown started 120 s ago, so it ends once the delay is set to 100 s. Attempts
        // return to 5 and NumAdDrinks reads 2.
        CooldownStartedAgo("Drinks", 120);
        Run("click Drinks", "wait 0.2", "click QuizLevel[0]/Open", "wait 0.2");
        Assert.True(Shown("LoseBg"));
        Run("set Quiz Quiz delay 100");
        Assert.False(Shown("LoseBg") || Shown("Attempts/FreeIn"));
        Assert.Equal("5", Find("Attempts/Count").GetComponent<UILabel>().text);
        Assert.Equal(2, PlayerPrefs.GetInt("NumAdDrinks"));
    }

    [Fact]
    public void ACooldownOverBeforeTheLevelStartsGivesFullAttempts()
    {
        OpenCategory("Drinks");
        // This case has no attempts, no availability and a cooldown started one second more than
        // QuizDelay ago. The level still starts with 5 attempts, and a wrong answer does not lock
        // it.
        PlayerPrefs.SetInt("AttemptsDrinks", 0);
        PlayerPrefs.SetInt("AvailableDrinks", 0);
        CooldownStartedAgo("Drinks", MainScene.QuizDelay + 1);
        Run("click QuizLevel[0]/Open", "wait 0.2", "drag 360 400 360 900");
        Assert.Equal("5", Find("Attempts/Count").GetComponent<UILabel>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("AvailableDrinks"));
        Answer(false);
        Assert.False(Shown("LoseBg"));
    }

    [Fact]
    public void AVideoGivesTheAttemptsBackOneSkipAtATime()
    {
        PlayerPrefs.SetInt("AttemptsDrinks", 1);
        StartLevel("Drinks", 1);
        // Tapping Attempts before the lock offers nothing. After the lock, No closes the offer,
        // while Yes restores 5 attempts and shows all four answers again.
        Run("click Attempts");
        Assert.False(Shown("AttemptsDialog"));   // not locked: no offer
        Run("drag 360 400 360 900");
        Answer(false);
        Run("click Attempts", "click No");
        Assert.False(Shown("AttemptsDialog"));
        Run("click Attempts");
        Assert.True(Shown("AttemptsDialog"));
        Run("click Yes");
        Assert.False(Shown("AttemptsDialog") || Shown("LoseBg"));
        Assert.Equal("5", Find("Attempts/Count").GetComponent<UILabel>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("NumAdDrinks"));
        Assert.Equal(1, PlayerPrefs.GetInt("AvailableDrinks"));
        Assert.Equal(4, Quiz.I.answers.Count(a => a.gameObject.activeInHierarchy));
    }

    [Fact]
    public void ATileLockedWithoutSkipsCannotBeTappedUntilItsCooldownEnds()
    {
        PlayerPrefs.SetString("QuizMode", "Auto");
        PlayerPrefs.SetInt("AttemptsAuto", 2);
        PlayerPrefs.SetInt("NumAdDrinks", 0);
        PlayerPrefs.SetInt("AvailableDrinks", 0);
        CooldownStartedAgo("Drinks", 90);
        Run("click Play", "wait 0.5", "click Quiz");
        // Auto is the saved category, but Drinks has its own cooldown started 90 s ago. Its tile
        // therefore shows a timer from 58 minutes, turns grey and ignores taps.
        Assert.StartsWith("58m:", Find("Drinks/Timer/Time").GetComponent<UILabel>().text);
        Assert.Equal(Color.grey, Find("Drinks").GetComponent<UI2DSprite>().color);
        Run("click Drinks");
        Assert.False(Game.I.quizLevelsGrids[0].activeSelf);

        // Over when the tile is shown again: the tile's own skips and attempts come back.
        CooldownStartedAgo("Drinks", MainScene.QuizDelay + 1);
        Run("click Hard", "click Quiz");
        // The timer goes and the tile turns white, with NumAdDrinks at 2 and AttemptsDrinks at 5.
        Assert.False(Shown("Drinks/Timer"));
        Assert.Equal(Color.white, Find("Drinks").GetComponent<UI2DSprite>().color);
        Assert.Equal(2, PlayerPrefs.GetInt("NumAdDrinks"));
        Assert.Equal(5, PlayerPrefs.GetInt("AttemptsDrinks"));

        // Over while the tile is shown.
        PlayerPrefs.SetInt("NumAdDrinks", 0);
        PlayerPrefs.SetInt("AvailableDrinks", 0);
        PlayerPrefs.SetInt("AttemptsDrinks", 0);
        CooldownStartedAgo("Drinks", 90);
        // A tile delay of 60 s ends a cooldown started 90 s ago. Only Drinks gets 5 attempts, so
        // AttemptsAuto stays 2.
        Run("click Hard", "click Quiz", "set Drinks QuizCategoryItem delay 60");
        Assert.False(Shown("Drinks/Timer"));
        Assert.Equal(5, PlayerPrefs.GetInt("AttemptsDrinks"));
        Assert.Equal(2, PlayerPrefs.GetInt("AttemptsAuto"));
        Run("click Drinks", "wait 0.2");
        Assert.True(Game.I.quizLevelsGrids[0].activeSelf);
    }
}
