using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Shop screen on top of the carousel: the selected item's levelIndex also picks
/// shopCore.shopItems[levelIndex], so items and shopItems must line up. Start builds one category
/// tab per upgrade template and one button per level, then repaints them for the selected item.
/// Switching items, or an unlock event, hides or shows the categories and re-binds every button to
/// the new item's upgrades.
/// </summary>
public class ShopUIController : SelectScript
{
    public static ShopUIController Instance;

    public GameObject categoryContainer;

    public GameObject categoryButtonPrefab;
    public GameObject upgradeButtonSimplePrefab;
    public GameObject upgradeButtonSelectablePrefab;
  
    LockItem currentLockItem;

    [Header("Shop settings")]
    public bool useShopItemsGenerator = true;

    public List<CategoryButton> categoryButtons = new List<CategoryButton>(0);
    public List<ListOfUpgradeButtonLists> upgradeButtons = new List<ListOfUpgradeButtonLists>();

    ShopCore shopCore;



    // for OnLockItemUnlock event
    void OnEnable()
    {
        LockItem.OnLockItemUnlock += ShowShop;
    }

    void OnDisable()
    {
        LockItem.OnLockItemUnlock -= ShowShop;
    }



    public override void Awake()
    {
        // base.Awake sets maxIndex and activates the first item before Instance is published.
        base.Awake();

        Instance = this;
    }

    public override void Start()
    {
        base.Start();

        shopCore = ShopCore.Instance;

        // Building needs ShopCore, whose Awake has already cloned the upgrades.
        BuildShopUI();
        UpdateUpgradeButtons();
    }

    private void BuildShopUI()
    {
        int categoryIndex = 0;

        foreach (var category in shopCore.upgradeList.ToArray())
        {
            UIGrid categoryContent;

            if (useShopItemsGenerator)
            {
                //build category button
                GameObject categoryTab = NGUITools.AddChild(categoryContainer, categoryButtonPrefab);
                categoryContent = categoryTab.GetComponentInChildren<UIGrid>();

                CategoryButton categoryScript = categoryTab.GetComponent<CategoryButton>();
                categoryScript.SetIcon(shopCore.upgradeList[categoryIndex].categoryIcon);

                categoryButtons.Add(categoryScript);
                upgradeButtons.Add(new ListOfUpgradeButtonLists());
            }
            else
            {
                categoryContent = categoryButtons[categoryIndex].GetComponentInChildren<UIGrid>();
                categoryButtons[categoryIndex].SetIcon(shopCore.upgradeList[categoryIndex].categoryIcon);
            }


            // One button per level 0..maxLvl-1, using the template's maxLvl.
            for (int j = 0; j < shopCore.upgradeList[categoryIndex].maxLvl; j++)
            {
                UpgradeButton upgradeScript;

                if (useShopItemsGenerator)
                {
                    GameObject prefabToUse = upgradeButtonSimplePrefab;

                    // CustomLvl categories use the selectable prefab; all others use the simple
                    // one.
                    if (shopCore.upgradeList[categoryIndex].lvlUpType == UpgradeLvlUpType.CustomLvl)
                    {
                        prefabToUse = upgradeButtonSelectablePrefab;
                    }

                    GameObject upgradeButton = NGUITools.AddChild(categoryContent.gameObject, prefabToUse);                             
                    upgradeScript = upgradeButton.GetComponent<UpgradeButton>();
                }
                else
                {
                    upgradeScript = upgradeButtons[categoryIndex].upgradeButtons[j];
                }

                // Binds the button to the currently selected shop item, which is levelIndex 0 at
                // start.
                upgradeScript.InitLockItem(categoryIndex, j, shopCore.shopItems[levelIndex]);

                if (useShopItemsGenerator)
                {
                    upgradeButtons[categoryIndex].upgradeButtons.Add(upgradeScript);
                }
            }

            categoryContent.Reposition();

            categoryIndex++;
        }

        //!!! .Reposition() не работает на первой категории
        categoryContainer.GetComponent<UIGrid>().Reposition();
    }

    private void UpdateShopVisibility()
    {
        if (currentLockItem != null)
        {
            // Categories stay hidden for an unavailable lock item and are shown when there is no
            // LockItem or it is available.
            if (currentLockItem.available)
            {
                categoryContainer.SetActive(currentLockItem.available);
            }
            else
            {
                categoryContainer.SetActive(false);
            }

        }
        else
        {
            categoryContainer.SetActive(true);
        }
    }

    private void ShowShop(int i)
    {
        // The event's int is ignored; the current item's shop is shown and its buttons are
        // repainted.
        categoryContainer.SetActive(true);
        RepaintUpgradeButtons(true);
    }

    // switch to the item on the left.
    public override void SwitchLeft()
    {
        base.SwitchLeft();
        UpdateUpgradeButtons();
    }

    // switch to the item on the right.
    public override void SwitchRight()
    {
        base.SwitchRight();
        UpdateUpgradeButtons();
    }
   
    void SelectCurrentLockItem()
    {
        currentLockItem = items[levelIndex].GetComponent<LockItem>();
    }


    private void UpdateUpgradeButtons()
    {
        SelectCurrentLockItem();

        //обновить видимость магазина
        UpdateShopVisibility();  
   
        RepaintUpgradeButtons(true);
    }


    public void RepaintUpgradeButtons(bool closeSubmenu = false)
    {
        // A hidden shop is not repainted; ShowShop and UpdateShopVisibility make it active first.
        if (categoryContainer.activeSelf)
        {
            for (int cat = 0; cat < categoryButtons.Count; cat++)
            {
                if (closeSubmenu)
                {
                    categoryButtons[cat].ResetSubmenu();
                }

                foreach (var upgradeButton in upgradeButtons[cat].upgradeButtons.ToArray())
                {
                    // Rebinds each button with its own level index to the current item, which
                    // updates its price and status.
                    upgradeButton.InitLockItem(cat, upgradeButton.itemIndex, shopCore.shopItems[levelIndex]);
                }
            }
        }
    }
}
