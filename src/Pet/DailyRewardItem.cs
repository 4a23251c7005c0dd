/*
 * Serializable data for one day's reward. Claiming it clears the active flag, sets the claimed
 * flag, and passes the value by type to the static claim handlers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pet
{
    [System.Serializable]
    public class DailyRewardItem
    {
        public string name;
        public bool rewardClaimed = false;
        public bool rewardActive = false;

        // Reward type and value
        public DailyRewardType rewardType;
        public string rewardValue;

        public List<Sprite> rewardIcon = new List<Sprite>();

        public void ClaimReward()
        {
            rewardActive = false;
            rewardClaimed = true;

            switch (rewardType)
            {
                case DailyRewardType.Money:
                    // Money and crystal values are stored as text and converted here. For example,
                    // "150" credits 150 and a null value converts to 0.
                    DailyRewardClaimController.ClaimMoney(System.Convert.ToInt32(rewardValue));
                    break;
                case DailyRewardType.Crystals:
                    DailyRewardClaimController.ClaimCrystals(System.Convert.ToInt32(rewardValue));
                    break;
                case DailyRewardType.GameItem:
                    // Game item and custom values are passed on as the raw string without
                    // conversion.
                    DailyRewardClaimController.ClaimGameItem(rewardValue);
                    break;
                case DailyRewardType.Custom:
                    DailyRewardClaimController.ClaimCustom(rewardValue);
                    break;
                default:
                    break;
            }
        }
    }
}
