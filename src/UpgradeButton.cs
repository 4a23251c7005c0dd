using UnityEngine;

/// <summary>
/// One level button of one upgrade category in the shop. InitLockItem binds it to a level of the
/// selected shop item and shows that level's status, price and icon; a tap raises
/// OnUpgradeButtonPress and runs UpgradeLvlUp, after which the shop repaints.
/// </summary>
public class UpgradeButton : MonoBehaviour
{
    public delegate void UpgradeButtonPress(int categoryIndex, int itemIndex);
    public static event UpgradeButtonPress OnUpgradeButtonPress;

    public int categoryIndex;
    public int itemIndex;

    public UI2DSprite icon;
    public UILabel priceLabel;
    public GameObject lockUI;

    ShopItem shopItem;

    public void InitLockItem(int categoryIndex, int itemIndex, ShopItem shopItem)
    {
        this.categoryIndex = categoryIndex;
        this.itemIndex = itemIndex;
        this.shopItem = shopItem;

        UpgradeButtonStatus status = shopItem.UpgradeLvlStatusByIndex(categoryIndex, itemIndex);
        UpgradeIcons icons = shopItem.GetUpgradeIconByIndex(categoryIndex, itemIndex);

        // Bought and available levels light up; locked ones stay off.
        icon.sprite2D = (status == UpgradeButtonStatus.Locked) ? icons.iconOff : icons.iconOn;

        if (priceLabel != null)
        {
            // The price shows only on the level that can be bought now.
            priceLabel.text = shopItem.GetUpgradeLvlPriceByIndex(categoryIndex, itemIndex).ToString();
            priceLabel.gameObject.SetActive(status == UpgradeButtonStatus.AvailableForBuy);
        }

        if (lockUI != null)
        {
            lockUI.SetActive(status == UpgradeButtonStatus.Locked);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if (OnUpgradeButtonPress != null)
            {
                OnUpgradeButtonPress(categoryIndex, itemIndex);
            }

            UpgradeLvlUp();
        }
    }

    /// <summary>
    /// CustomLvl sets the level to this button's one; the plain kind buys this level with the
    /// controller's currency only while it is the one available for buy.
    /// </summary>
    public void UpgradeLvlUp()
    {
        if (shopItem.GetLvlUpTypeByIndex(categoryIndex) == UpgradeLvlUpType.CustomLvl)
        {
            shopItem.SetUpgradeLvlByIndex(categoryIndex, itemIndex);
        }
        else if (shopItem.UpgradeLvlStatusByIndex(categoryIndex, itemIndex) == UpgradeButtonStatus.AvailableForBuy)
        {
            RewardedVideoController rvc = RewardedVideoController.Instance;
            int price = shopItem.GetUpgradeLvlPriceByIndex(categoryIndex, itemIndex);

            if (rvc.CanBuy(price))
            {
                rvc.AddCurrency(-price);
                shopItem.UpgradeByIndex(categoryIndex);
            }
        }

        ShopUIController.Instance.RepaintUpgradeButtons();
    }
}
