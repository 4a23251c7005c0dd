/*
 * Static handlers that a claimed reward calls by its type. Money is credited through the
 * rewarded-video controller when that exists; crystals, game items and custom rewards are only
 * logged.
 */
using UnityEngine;

namespace Pet
{
    public class DailyRewardClaimController : MonoBehaviour
    {
        public static void ClaimMoney(int value)
        {
            Debug.Log("Money Added +" + value);
			
			if(RewardedVideoController.Instance) 
				RewardedVideoController.Instance.AddCurrency (value, -1);
        }

        public static void ClaimCrystals(int value)
        {
            Debug.Log("Crystals Added +" + value);
			
        }

        public static void ClaimGameItem(string rewardValue)
        {
			Debug.Log("ClaimGameItem +" + rewardValue);
        }

        public static void ClaimCustom(string rewardValue)
        {
			Debug.Log("ClaimCustom +" + rewardValue);
        }
    }
}
