/*
 * Pays one reward: a Currency item adds its value through RewardedVideoController, and other types
 * pay nothing.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;


namespace PromoCodes
{
public enum PromoRewardItemType { Currency }

[Serializable]
	public class PromoRewardItem
{
	public PromoRewardItemType type;
	public int value;

	public void GetReward ()
	{
		if (type == PromoRewardItemType.Currency) {
			RewardedVideoController.Instance.AddCurrency (value, -1);
		} else {
		}
	}
}
}
