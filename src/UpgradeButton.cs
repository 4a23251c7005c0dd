using UnityEngine;

/// <summary>
/// One level button of one upgrade category in the shop.
/// </summary>
public class UpgradeButton : MonoBehaviour
{
    public delegate void UpgradeButtonPress(int categoryIndex, int itemIndex);
    public static event UpgradeButtonPress OnUpgradeButtonPress;

    public int itemIndex;

    public void InitLockItem(int categoryIndex, int itemIndex, ShopItem shopItem)
    {
    }
}
