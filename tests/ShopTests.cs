/*
 * Exercises the shop menu: the upgrade tabs of each shop item, the selectable colour levels, the
 * Upgrade model on its own, the timing of opening and closing tabs, and buying a locked item.
 * Tests click through ShopUIController paths, then read back balances, sprite names and saved
 * levels. Upgrade levels are saved per item index and upgrade name, which is why switching items
 * shows different icons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static RewardedVideoController Rvc { get { return RewardedVideoController.Instance; } }
    /// <summary>
    /// Returns the first upgrade of the given shop item; these tests read it as Speed.
    /// </summary>
    static Upgrade Speed(int item) { return ShopCore.Instance.shopItems[item].itemUpgrades[0]; }
    static string Icon(string path) { return Find(path).GetComponent<UI2DSprite>().sprite2D.name; }
    /// <summary>
    /// Gives one flag per category button, telling whether its subitems panel is showing.
    /// </summary>
    static bool[] Open() { return ShopUIController.Instance.categoryButtons.Select(t => t.subitems.activeSelf).ToArray(); }

    [Fact]
    public void ATabShowsItsLevelsTheAvailableOneIsBoughtAndEachItemKeepsItsOwn()
    {
        // There are three category tabs, in the order speed, shine, colour.
        Assert.Equal(new[] { "SpeedIcon", "ShineIcon", "ColorIcon" }, Enumerable.Range(0, 3).Select(i => Icon("CategoryButton[" + i + "]")));
        Run("click CategoryButton[0]", "wait 0.5");
        const string lvl = "CategoryButton[0]/Subitems/UpgradeButton";
        Assert.Equal("400", Find(lvl + "[0]/Price").GetComponent<UILabel>().text);
        Assert.Equal("SpeedOff1", Icon(lvl + "[1]"));

        // Level 0 costs 400, taking 1500 to 1100, and is saved as level 1 under a key built from
        // the item index.
        Run("click " + lvl + "[0]");
        Assert.Contains("categoryIndex: 0 | itemIndex: 0", log);
        Assert.Equal(1100, Rvc.currency);
        string key = "ShopItem" + ShopCore.Instance.shopItems[0].item.itemIndex + "_Speed_LVL";
        Assert.Equal(1, PlayerPrefs.GetInt(key));
        Assert.Equal("SpeedOn0", Icon(lvl + "[0]"));
        Assert.Equal("1000", Find(lvl + "[1]/Price").GetComponent<UILabel>().text);

        // A locked level is not bought; the next one costs 1000, the one after 2000 is too dear.
        Run("click " + lvl + "[2]", "click " + lvl + "[1]", "click " + lvl + "[2]");
        Assert.Equal(2, PlayerPrefs.GetInt(key));
        Assert.Equal(100, Rvc.currency);
        Assert.Equal("2000", Find(lvl + "[2]/Price").GetComponent<UILabel>().text);

        // Moving to another item shows that item's own level 0, not the level just bought.
        Run("click ShopRight", "click CategoryButton[0]", "wait 0.5");
        Assert.Equal(0, Speed(1).lvl);
        Assert.Equal("SpeedOn0", Icon(lvl + "[0]"));
        Assert.Equal("SpeedOff1", Icon(lvl + "[1]"));
        // Moving once more reaches an item whose shop hides the category container.
        Run("click ShopRight");
        Assert.False(ShopUIController.Instance.categoryContainer.activeSelf);
    }

    [Fact]
    public void ASelectableLevelIsSetToTheTappedOneForNothing()
    {
        const string lvl = "CategoryButton[2]/Subitems/UpgradeButtonSelectable";
        // Tapping level 3 and then level 1 ends on level 1. Selectable levels move either way and
        // cost nothing, so the balance stays at 1500.
        Run("click CategoryButton[2]", "wait 0.5", "click " + lvl + "[3]", "click " + lvl + "[1]");
        Assert.Equal(1, ShopCore.Instance.shopItems[0].itemUpgrades[2].lvl);
        Assert.Equal(1500, Rvc.currency);
        // Icons are on up to and including the chosen level.
        Assert.Equal(new[] { "ColorOn0", "ColorOn1", "ColorOff2", "ColorOff3" }, Enumerable.Range(0, 4).Select(i => Icon(lvl + "[" + i + "]")));
    }

    [Fact]
    public void UpgradePricesClampsStatusesAndTheLevelSavedPerItemAndName()
    {
        var u = new Upgrade { name = "Speed", minLvl = 1, maxLvl = 3, basicUpgradePrice = 100, upgradeIcons = new UpgradeIcons[3] };
        // Init raises the unsaved level to minLvl. With a basic price of 100, level 1 costs 500
        // and level 2 costs 1000.
        u.Init(7);
        Assert.Equal(1, u.lvl);
        Assert.Equal(500, u.GetCurrentPrice());
        Assert.Equal(1000, u.GetCurrentPrice(2));
        // With the level at 1, index 0 is Bought, index 1 is AvailableForBuy, and both 2 and -1
        // are Locked.
        Assert.Equal(new[] { UpgradeButtonStatus.Bought, UpgradeButtonStatus.AvailableForBuy, UpgradeButtonStatus.Locked, UpgradeButtonStatus.Locked },
            new[] { 0, 1, 2, -1 }.Select(l => u.UpgradeLvlStatus(l)));

        // LvlDown stops at minLvl. SetLvl(9) followed by LvlUp stops at maxLvl 3, which is saved
        // and priced at 1700.
        u.LvlDown();
        Assert.Equal(1, u.lvl);
        u.SetLvl(9);
        u.LvlUp();
        Assert.Equal(3, u.lvl);
        Assert.Equal(1700, u.GetCurrentPrice());
        Assert.Equal(3, PlayerPrefs.GetInt("ShopItem7_Speed_LVL"));

        // A clone that reads the same item and name gets the saved 3; a different item or a
        // different name falls back to minLvl.
        var again = u.Clone(); again.Init(7);
        var otherItem = u.Clone(); otherItem.Init(8);
        var otherName = u.Clone(); otherName.name = "Shine"; otherName.Init(7);
        Assert.Equal(new[] { 3, 1, 1 }, new[] { again.lvl, otherItem.lvl, otherName.lvl });

        // With minLvl above maxLvl, Init ends with maxLvl equal to the eight icons.
        var inverted = new Upgrade { minLvl = 7, maxLvl = 5, upgradeIcons = new UpgradeIcons[8] };
        inverted.Init(1);
        Assert.Equal(8, inverted.maxLvl);
    }

    [Fact]
    public void OneTabIsOpenAtATime()
    {
        // Opening tab 1 closes tab 0 with an animation, so both show for up to half a second.
        Run("click CategoryButton[0]", "wait 0.5", "click CategoryButton[1]");
        Assert.Contains("Category Submenu Close!", log);
        Assert.Equal(new[] { true, true, false }, Open());
        Run("wait 0.5");
        Assert.Equal(new[] { false, true, false }, Open());

        // Tapping the tab that is already open closes it.
        Run("click CategoryButton[1]", "wait 0.5");
        Assert.Equal(new[] { false, false, false }, Open());

        // Switching items shuts the open tab at once, with no close event.
        Run("click CategoryButton[2]", "wait 0.5");
        log.Clear();
        Run("click ShopRight");
        Assert.Equal(new[] { false, false, false }, Open());
        Assert.Empty(log);
    }

    [Fact]
    public void TheShopHidesForALockedItemAndShowsWhenItIsBought()
    {
        var shop = ShopUIController.Instance;
        var locked = shop.items[2].GetComponent<LockItem>();
        // Item 2 is locked: the categories hide and its price of 4000 shows.
        Run("click ShopLeft");
        Assert.False(shop.categoryContainer.activeSelf);
        Assert.Equal("4000", Find("ShopItem2/Shop/Price").GetComponent<UILabel>().text);

        // With 1500 the purchase fails and the item stays locked.
        Run("click ShopItem2/Shop", "click ShopYes");
        Assert.False(locked.available);
        Assert.False(shop.categoryContainer.activeSelf);

        // With 5000 the purchase goes through and leaves 1000. It hides the item's own shop and
        // shows the categories.
        Run("set RewardedVideoController RewardedVideoController currency 5000", "click ShopYes");
        Assert.True(locked.available);
        Assert.Equal(1000, Rvc.currency);
        Assert.False(locked.localShopUI.activeSelf);
        Assert.True(shop.categoryContainer.activeSelf);

        // Leaving the bought item and coming back keeps its categories visible.
        Run("click ShopRight", "click ShopLeft");
        Assert.True(shop.categoryContainer.activeSelf);
    }
}
