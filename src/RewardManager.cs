/*
 * Routes a reward by type through a singleton set in Awake. Only money is passed on, to
 * RewardedVideoController when one exists; crystals and milk are only logged and customs falls to
 * the default and does nothing.
 */
using UnityEngine;

public class RewardManager : MonoBehaviour
{
    public enum RewardType
    {
        money = 1,
        crystals = 2,
        milk = 3,
        customs = 4
    }

    public static RewardManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void AddCurrency(RewardType type, int val)
    {
        switch (type)
        {
            case RewardType.money:
                Debug.Log("AddMoney+" + val);
                if (RewardedVideoController.Instance)
                    RewardedVideoController.Instance.AddCurrency(val, -1);

                break;
            case RewardType.crystals:
                Debug.Log("AddCrystals+" + val);
                break;
            case RewardType.milk:
                Debug.Log("AddMilk+" + val);
                break;
            default:
                break;
        }
    }
}
