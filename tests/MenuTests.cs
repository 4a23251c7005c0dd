/*
 * Checks the main menu's picture grids and locks after Play. The constructor routes Host.Print
 * into printed so that ad and sound lines can be asserted. Pictures lists the names of the grid's
 * active children in order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    readonly List<string> printed = new List<string>();

    public MenuTests()
    {
        Host.Print = printed.Add;
        Run("click Play", "wait 0.5");
    }

    static string[] Pictures()
    {
        var grid = MainScene.gridResizer.transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    [Fact]
    public void PlayAndTabsShowTheirGridsAndAReloadRestoresTheSavedMenu()
    {
        Assert.Equal(Game.MenuState.Main, Game.I.menuState);
        Assert.Equal("hardTab1", Game.I.hardButton.sprite2D.name);
        Assert.True(Game.I.hardGrid.activeSelf);
        // The hard tab is lit and the third picture is a shop item; Play also shows an
        // interstitial ad.
        Assert.Equal(new[] { "LockItemSimple0", "LockItemSimple1", "LockItemShop2", "LockItemShop3" }, Pictures());
        Assert.Equal("hard1a", Find("LockItemSimple1").GetComponent<Item>().firstSide);
        Assert.Contains("Ad: interstitial shown", printed);

        Run("click Quiz");
        Assert.False(MainScene.gridResizer.gameObject.activeSelf);
        Run("click Easy");
        Assert.Equal("easyTab1", Game.I.easyButton.sprite2D.name);
        Assert.Equal("hardTab0", Game.I.hardButton.sprite2D.name);
        Assert.Equal(Game.Mode.Easy, Game.I.mode);
        // On the Easy tab the third picture becomes a simple item that loads from EasyTextures.
        Assert.Equal(new[] { "LockItemSimple0", "LockItemSimple1", "LockItemSimple2", "LockItemShop3" }, Pictures());
        Assert.Equal("EasyTextures", Find("LockItemSimple1").GetComponent<Item>().folder);

        // Saved state 6 is the value UpdateMenu writes for Symmetry further down, and mode 1 comes
        // back as Easy. After the reload the saved state is reset to 0.
        PlayerPrefs.SetInt("MenuState", 6);
        PlayerPrefs.SetInt("MenuMode", 1);
        Host.LoadScene("Main");
        player.Frames(0.5f);
        Assert.Equal(Game.Mode.Easy, Game.I.mode);
        Assert.True(Game.I.easyGrid.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("MenuState"));
    }

    [Fact]
    public void AnUnlockedPicturePlaysItsTexturesOnBothSidesAndMenuGoesBack()
    {
        Run("click LockItemSimple0");
        Assert.Equal(Game.MenuState.Game, Game.I.menuState);
        // Picture 0 puts hard0a on mat1 and mat2, hard0b on mat3 and grey on mat4.
        Assert.Equal("hard0a", Segmenting.I.mat1.GetTexture("_SecondTex").name);
        Assert.Equal("hard0a", Segmenting.I.mat2.GetTexture("_SecondTex").name);
        Assert.Equal("hard0b", Segmenting.I.mat3.GetTexture("_SecondTex").name);
        Assert.Equal(Game.I.grey, Segmenting.I.mat4.GetColor("_Color"));
        Assert.False(MainScene.pictureMenu.activeSelf);

        // Clearing first makes the check below count only the ad shown on the way back.
        printed.Clear();
        Run("click Menu");
        Assert.Equal(Game.MenuState.Main, Game.I.menuState);
        Assert.True(MainScene.pictureMenu.activeSelf);
        Assert.Contains("Ad: interstitial shown", printed);

        Game.I.menuState = Game.MenuState.Symmetry;
        Game.I.gameObjs[0].GetComponent<MenuButton>().UpdateMenu();
        Assert.Equal(6, PlayerPrefs.GetInt("MenuState"));
    }

    [Fact]
    public void LocksOpenForAVideoOrForCurrencyAndStaySavedAndShown()
    {
        Assert.True(Find("LockItemSimple1/Lock").activeSelf);
        Run("click LockItemSimple1/Lock");
        Assert.True(Find("SimpleLockDialog").activeSelf);
        Run("click SimpleYes");
        Assert.Contains("Ad: rewarded video shown", printed);
        // Each lock key is one above the item's number: LockItemSimple1 saves lockitem_2,
        // LockItemShop2 saves lockitem_3 and LockItemShop3 saves lockitem_4.
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_2"));
        Assert.False(Find("LockItemSimple1").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(MainScene.rvc.simpleLockDialogUI.activeSelf);

        Run("click SpecialPicture/Lock", "click SimpleYes");
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_201"));
        Assert.Equal(0, Find("SpecialPicture").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));

        Assert.Equal(1250, Find("LockItemShop2").GetComponent<LockItem>().price);
        Run("click LockItemShop2/Shop", "click ShopYes");
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_3"));
        // The starting balance of 1500, less the price of 1250, leaves 250.
        Assert.Equal(1500 - 1250, PlayerPrefs.GetInt("shopcurrency"));
        Assert.Equal("+2050", MainScene.rvc.rewardAmountLabel.text);

        printed.Clear();
        Run("click LockItemShop3");
        // A locked shop picture opens the choice dialog instead of starting a game.
        Assert.True(Find("ChoiceLockDialog").activeSelf);
        Assert.Equal(Game.MenuState.Main, Game.I.menuState);
        Run("click ChoiceBuy", "click ShopYes");
        // With only 250 left, the purchase just plays the deny sound: nothing unlocks and the
        // balance stays the same.
        Assert.Equal(new[] { "Sound: deny" }, printed);
        Assert.Equal(0, PlayerPrefs.GetInt("lockitem_4"));
        Assert.True(Find("ShopLockDialog").activeSelf);
        Assert.Equal(250, PlayerPrefs.GetInt("shopcurrency"));

        // Closed, the shop dialog goes back to the choice, which still buys this item.
        Run("click ShopClose");
        Assert.True(Find("ChoiceLockDialog").activeSelf);
        Run("click ChoiceBuy", "click ShopYes");
        Assert.Equal(new[] { "Sound: deny", "Sound: deny" }, printed);
    }

    [Fact]
    public void ALockTappedAfterAGlobalOneIsTheOneBought()
    {
        // Tapping a lock that uses the global lock and then closing its dialog does not hold that
        // item. The shop item tapped next is the one unlocked and charged.
        Run("set LockItemSimple1 LockItem useGlobalLock true", "click LockItemSimple1/Lock", "click SimpleClose");
        Run("click LockItemShop2/Shop", "click ShopYes");
        Assert.Equal(1, PlayerPrefs.GetInt("lockitem_3"));
        Assert.Equal(1500 - 1250, PlayerPrefs.GetInt("shopcurrency"));
    }

    [Fact]
    public void CurrencyTakesTheMultiplierOfItsIndexAndTheLabelCountsToIt()
    {
        var rvc = MainScene.rvc;
        // The multiplier at index 3 doubles 100 to 200. With no index, or an index one past the
        // array, 100 is added unchanged, so 1500 becomes 1900.
        Assert.Equal(200, rvc.AddCurrency(100, 3));
        Assert.Equal(100, rvc.AddCurrency(100));
        Assert.Equal(100, rvc.AddCurrency(100, rvc.itemsRewardMultiplier.Length));
        Assert.Equal(1500 + 200 + 100 + 100, PlayerPrefs.GetInt("shopcurrency"));
        // CanBuy allows a price equal to the balance and refuses one above it.
        Assert.True(rvc.CanBuy(1900));
        Assert.False(rvc.CanBuy(1901));
        // The currency label reaches the new balance once 4.5 seconds of frames have run.
        player.Frames(4.5f);
        Assert.Equal("1900", rvc.currencyLabel.text);
    }
}
