/*
 * Holds the upgrade templates and the shop items, and in Awake gives each item its own upgrade
 * clones, so they exist before ShopUIController.Start reads them through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopCore : MonoBehaviour
{
    public static ShopCore Instance;

    public List<Upgrade> upgradeList = new List<Upgrade>(); //все возможные апгрейды

    public List<ShopItem> shopItems = new List<ShopItem>(); //предметы, каждый предмет имеет апгрейды

    void Awake()
    {
        Instance = this;

        InitUpgrades();
    }
        
    
    void Start()
    {
        
    }

    private void InitUpgrades()
    {
        foreach (ShopItem s in shopItems.ToArray())
        {
            s.Init(this.upgradeList);
        }

    }

    public List<int> GetResultIndexesByIndex(int index)
    {
        return shopItems[index].GetResultIndexes();
    }

    public ShopItem GetShopItemByIndex(int index)
    {
        return shopItems[index];
    }
}
