using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The shop of "Main": a carousel of three items (the third locked, bought through the
/// shop lock dialog), ShopCore with three upgrades (one CustomLvl) for each item, the category tab
/// and upgrade button prefabs ShopUIController builds from, and the two example listeners.
/// </summary>
public static partial class MainScene
{
    static GameObject categoryButtonPrefab, upgradeSimplePrefab, upgradeSelectablePrefab;

    static partial void RegisterShopAssets()
    {
        // A tab: its icon and collider; its levels in "Subitems", slid open by the tween.
        categoryButtonPrefab = Host.Prefab("CategoryButton", typeof(UI2DSprite), typeof(BoxCollider), typeof(CategoryButton));
        var subitems = Obj("Subitems", categoryButtonPrefab.transform, new Vector3(0, -100, 0), typeof(UIGrid), typeof(TweenPosition));
        var grid = subitems.GetComponent<UIGrid>();
        grid.arrangement = UIGrid.Arrangement.Vertical;
        grid.cellHeight = 90;
        var tween = subitems.GetComponent<TweenPosition>();
        tween.from = new Vector3(0, -40, 0); tween.to = new Vector3(0, -100, 0);
        tween.duration = 0.25f;
        tween.enabled = false;
        var cb = categoryButtonPrefab.GetComponent<CategoryButton>();
        cb.icon = categoryButtonPrefab.GetComponent<UI2DSprite>();
        cb.subitems = subitems;
        cb.tween = tween;

        // A level to buy: icon, price and lock; a level to pick: its icon alone.
        upgradeSimplePrefab = Host.Prefab("UpgradeButton", typeof(UI2DSprite), typeof(BoxCollider), typeof(UpgradeButton));
        var ub = upgradeSimplePrefab.GetComponent<UpgradeButton>();
        ub.icon = upgradeSimplePrefab.GetComponent<UI2DSprite>();
        ub.priceLabel = Label("Price", upgradeSimplePrefab.transform, "", new Vector3(0, -30, 0));
        ub.lockUI = Sprite("Lock", upgradeSimplePrefab.transform, UnityEngine.Sprite.Blank("levelLock")).gameObject;
        upgradeSelectablePrefab = Host.Prefab("UpgradeButtonSelectable", typeof(UI2DSprite), typeof(BoxCollider), typeof(UpgradeButton));
        upgradeSelectablePrefab.GetComponent<UpgradeButton>().icon = upgradeSelectablePrefab.GetComponent<UI2DSprite>();
    }

    static Upgrade ShopUpgrade(string name, UpgradeLvlUpType type, int maxLvl, int price)
    {
        var icons = new UpgradeIcons[maxLvl];
        for (int i = 0; i < maxLvl; i++)
            icons[i] = new UpgradeIcons { iconOn = UnityEngine.Sprite.Blank(name + "On" + i), iconOff = UnityEngine.Sprite.Blank(name + "Off" + i) };
        return new Upgrade { name = name, lvlUpType = type, maxLvl = maxLvl, basicUpgradePrice = price,
            categoryIcon = UnityEngine.Sprite.Blank(name + "Icon"), upgradeIcons = icons };
    }

    static partial void BuildShop()
    {
        var panel = Obj("ShopPanel", ui, new Vector3(0, -300, 0));
        var core = Add<ShopCore>(Obj("ShopCore", panel.transform));
        core.upgradeList = new List<Upgrade>
        {
            ShopUpgrade("Speed", UpgradeLvlUpType.Simple, 4, 200),
            ShopUpgrade("Shine", UpgradeLvlUpType.Simple, 3, 300),
            ShopUpgrade("Color", UpgradeLvlUpType.CustomLvl, 4, 100),
        };

        // The carousel: the first two items are free (their LockItem off, available); the third is
        // a shop lock the controller numbers and prices, shown when it is first selected.
        var shopList = new ListOfList { name = "ShopItems", startingIndex = 3 };
        int baseIndex = rvc.lockItems.Count * 100;
        var itemsRoot = Obj("ShopItems", panel.transform, new Vector3(0, 150, 0));
        var items = new GameObject[3];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Sprite("ShopItem" + i, itemsRoot.transform, UnityEngine.Sprite.Blank("shopItem" + i)).gameObject;
            var lockItem = items[i].AddComponent<LockItem>();
            lockItem.useGlobalLock = false;
            lockItem.typeLock = TypeOfLock.Shop;
            if (i < 2)
            {
                lockItem.itemIndex = baseIndex + 1 + i;
                lockItem.available = true;
                lockItem.enabled = false;
            }
            else
            {
                lockItem.lockOnStart = true;
                lockItem.localShopUI = Inactive(Button("Shop", items[i].transform, lockItem, "ShowLockDialog"));
                Label("Price", lockItem.localShopUI.transform, "");
                shopList.listItems.Add(new ListItem { typeLock = TypeOfLock.Shop, lockOnStart = true, lockItem = lockItem });
            }
            if (i > 0) items[i].SetActive(false);
            core.shopItems.Add(new ShopItem { item = lockItem });
        }
        rvc.lockItems.Add(shopList);

        var shop = Add<ShopUIController>(panel);
        shop.items = items;
        shop.categoryContainer = Obj("Categories", panel.transform, typeof(UIGrid));
        shop.categoryContainer.GetComponent<UIGrid>().cellWidth = 150;
        shop.categoryButtonPrefab = categoryButtonPrefab;
        shop.upgradeButtonSimplePrefab = upgradeSimplePrefab;
        shop.upgradeButtonSelectablePrefab = upgradeSelectablePrefab;
        Button("ShopLeft", panel.transform, shop, "SwitchLeft").transform.localPosition = new Vector3(-250, 150, 0);
        Button("ShopRight", panel.transform, shop, "SwitchRight").transform.localPosition = new Vector3(250, 150, 0);

        Obj("UpgradeButtonLog", panel.transform, typeof(Example_UpgradeButtonOnPress));
        Obj("SubmenuCloseLog", panel.transform, typeof(Example_CategoryButtonSubmenuClose));
    }
}
