/*
 * On click, opens or closes the bonus panel according to active. Opening also opens daily rewards,
 * the currency and the UI camera, and ShowMain always gets the opposite flag.
 */
using UnityEngine;

public class OpenBonusPanel : MonoBehaviour
{
    public GameObject bonusPanel;
    public GameObject currency;
    public bool active;

    void OnClick()
    {
        bonusPanel.SetActive(active);
        if(Pet.DailyRewardsController.Instance && active) Pet.DailyRewardsController.Instance.OpenRewardsWindow();
        Game.I.ShowMain(!active);
        if(currency != null) currency.SetActive(active);
        if (active) Game.I.UICam.SetActive(active);
    }
}
