using UnityEngine;

/// <summary>
/// Sample listener that logs the category and item index of every upgrade button press.
/// </summary>
public class Example_UpgradeButtonOnPress : MonoBehaviour {

    void OnEnable()
    {
        UpgradeButton.OnUpgradeButtonPress += LogUpgradeButtonPress;
    }

    void OnDisable()
    {
        UpgradeButton.OnUpgradeButtonPress -= LogUpgradeButtonPress;
    }

    void LogUpgradeButtonPress(int categoryIndex, int itemIndex)
    {
        Debug.Log("categoryIndex: " + categoryIndex + " | itemIndex: " + itemIndex);
    }
}
