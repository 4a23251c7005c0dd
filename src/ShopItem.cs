/*
 * Per-item shop upgrades: each ShopItem clones the shared Upgrade templates and gives each clone a
 * PlayerPrefs key made from the item index and upgrade name. Levels are clamped to [minLvl,
 * maxLvl], saved on every change, and priced quadratically from basicUpgradePrice. ShopItem only
 * forwards calls by category index to its clones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UpgradeLvlUpType { Simple, CustomLvl }

public enum UpgradeButtonStatus { Bought, AvailableForBuy, Locked }

//Менять и сохранять лвл каждого апгрейда в контексте предмета

[Serializable]
public class ShopItem
{
    public LockItem item;
    
    public List<Upgrade> itemUpgrades = new List<Upgrade>();

    /// <summary>
    /// Must run once before use; each call appends another set of clones, so a second call would
    /// double itemUpgrades.
    /// </summary>
    public void Init(List<Upgrade> upgradeList)
    {
        //создаем детей
        foreach (var u in upgradeList.ToArray())
        {
            var child = u.Clone();
            // Init loads the saved level over the lvl copied by Clone, and sets prefKey and price.
            child.Init(item.itemIndex);
            this.itemUpgrades.Add(child);
        }
    }

    public UpgradeLvlUpType GetLvlUpTypeByIndex(int categoryIndex)
    {
        return this.itemUpgrades[categoryIndex].lvlUpType;
    }

    public UpgradeIcons GetUpgradeIconByIndex(int categoryIndex, int upgradeLvl)
    {
        return itemUpgrades[categoryIndex].upgradeIcons[upgradeLvl];
    }

    public Upgrade GetUpgradeByIndex(int categoryIndex)
    {
        return this.itemUpgrades[categoryIndex];
    }

    public UpgradeButtonStatus UpgradeLvlStatusByIndex(int categoryIndex, int upgradeLvl = -1)
    {
        return this.itemUpgrades[categoryIndex].UpgradeLvlStatus(upgradeLvl);
    }

    public void UpgradeByIndex(int categoryIndex)
    {
        this.itemUpgrades[categoryIndex].LvlUp();
    }

    public void DowngradeByIndex(int categoryIndex)
    {
        this.itemUpgrades[categoryIndex].LvlDown();
    }

    public void SetUpgradeLvlByIndex(int categoryIndex, int newLvl)
    {
        this.itemUpgrades[categoryIndex].SetLvl(newLvl);
    }

    public int GetUpgradeLvlPriceByIndex(int categoryIndex, int upgradeLvl)
    {
        return this.itemUpgrades[categoryIndex].GetCurrentPrice(upgradeLvl);
    }

    public List<int> GetResultIndexes()
    {
        // Result is the item index followed by each upgrade's level in category order, e.g. [3, 2,
        // 0, 5].
        List<int> result = new List<int>(0);

        result.Add(this.item.itemIndex);

        foreach (Upgrade u in itemUpgrades.ToArray())
        {
            result.Add(u.lvl);
        }

        return result;
    }
}

[Serializable]
public class Upgrade
{
    [Header("NAME MUST BE UNIQUE!!!")]
    public string name = "Upgrade";

    public UpgradeLvlUpType lvlUpType; // UpgradeButton.UpgradeLvlUp()

    public Sprite categoryIcon;

    [Header("Upgrade Level Settings")]
    public int lvl;	// current level

    [Range(0, 99)]
    public int minLvl;
    [Range(1, 100)]
    public int maxLvl = 5;

    [Header("Price Settings")]
    public int basicUpgradePrice = 200;
    [Tooltip("currentUpgradePrice = basicUpgradePrice + (lvl + 1)*(lvl + 1)*basicUpgradePrice")]
    public int currentUpgradePrice; //changes in UpdateCurrentPrice()

    public UpgradeIcons[] upgradeIcons;

    public int shopItemIndex;

    public string prefKey = "test";


    /// <summary>
    /// The key joins the item index and the upgrade name, so two upgrades with the same name on one
    /// item would share a saved level.
    /// </summary>
    public void Init(int shopItemIndex)
    {
        this.shopItemIndex = shopItemIndex;
        this.prefKey = "ShopItem" + shopItemIndex + "_" + this.name + "_LVL";

        if (this.minLvl > this.maxLvl)
        {
            // Repairs an inverted range before Clamp and LoadLvl rely on it; e.g. min 7, max 5
            // becomes max 8.
            this.maxLvl = this.minLvl + 1;
        }

        LoadLvl();
        UpdateCurrentPrice();

        // Only logs a mismatch and continues; the icon array is indexed by level elsewhere.
        if (this.upgradeIcons.Length < this.maxLvl)
        {
            Debug.LogError("UpgradeIcons array length must be equal to maxLvl value." +
                           "\nUpgrade " + this.name + " in ShopCore script");
        }


    }


    private void UpdateCurrentPrice()
    {
        // Example with base 200: level 0 costs 200 + 1·1·200 = 400, and level 2 costs 200 +
        // 3·3·200 = 2000.
        this.currentUpgradePrice = this.basicUpgradePrice + (this.lvl + 1 ) * (this.lvl + 1) * this.basicUpgradePrice;
    }

    public int GetCurrentPrice(int index = -1)
    {
        // Prices an arbitrary level with the same formula; -1 returns the cached price for the
        // current level.
        if (index != -1)
        {
            return this.basicUpgradePrice + (index + 1) * (index + 1) * this.basicUpgradePrice;
        }
        else
        {
            return this.currentUpgradePrice;   
        }

    }



    public void SetLvl(int newLvl)
    {
        this.lvl = newLvl;
        this.lvl = Mathf.Clamp(this.lvl, this.minLvl, this.maxLvl);
        this.SaveLvl();

        UpdateCurrentPrice();
    }

    public void LvlUp()
    {
        this.lvl++;
        this.lvl = Mathf.Clamp(this.lvl, this.minLvl, this.maxLvl);
        this.SaveLvl();

        UpdateCurrentPrice();
    }

    public void LvlDown()
    {
        this.lvl--;
        this.lvl = Mathf.Clamp(this.lvl, this.minLvl, this.maxLvl);
        this.SaveLvl();

        UpdateCurrentPrice();
    }

    private void SaveLvl()
    {
        PlayerPrefs.SetInt(this.prefKey, this.lvl);
        // Flushes PlayerPrefs to disk on every level change.
        PlayerPrefs.Save();
    }

    private void LoadLvl()
    {
        // With no saved value the level starts at minLvl.
        this.lvl = PlayerPrefs.GetInt(this.prefKey, this.minLvl);
    }

    public UpgradeButtonStatus UpgradeLvlStatus(int value = -1)
    {
        // Compared to the current level, lower levels are Bought, the current one is
        // AvailableForBuy, higher ones are Locked; e.g. lvl 2 gives 0–1 Bought, 2 AvailableForBuy,
        // 3+ Locked. -1 returns Locked.
        if (value != -1)
        {
            if (value < this.lvl)
            {
                return UpgradeButtonStatus.Bought;
            }

            else if (value == this.lvl)
            {
                return UpgradeButtonStatus.AvailableForBuy;
            }

            else if (value > this.lvl)
            {
                return UpgradeButtonStatus.Locked;
            }
        }
        return UpgradeButtonStatus.Locked;
    }

    public Upgrade Clone()
    {
        // Copies only the template settings; the clone shares the same upgradeIcons array object,
        // and categoryIcon, prefKey and the price are not copied.
        return new Upgrade
        {
            name = this.name,
            lvl = this.lvl,
            minLvl = this.minLvl,
            maxLvl = this.maxLvl,
            basicUpgradePrice = this.basicUpgradePrice,
            upgradeIcons = this.upgradeIcons,
            lvlUpType = this.lvlUpType

        };
    }
}


[Serializable]
public class ListOfUpgradeButtonLists
{
    public List<UpgradeButton> upgradeButtons = new List<UpgradeButton>();
}

[Serializable]
public class UpgradeIcons
{
    public Sprite iconOn;
    public Sprite iconOff;
}
