/*
 * Ties a cooldown reward to a roulette. While the item is available, the free button shows and the
 * roulette's coins reset to their maximum. Otherwise the video button shows only while the stored
 * coin count lies strictly between zero and the maximum. Each roulette stop re-runs UpdateEffect
 * through the event subscribed in OnEnable. OnVideoShown applies the roulette rotation and stores
 * its coins under a per-item key, and the free reward also restarts the cooldown.
 */
using UnityEngine;

public class CustomTimeBasedItem : TimeBasedItem {
	public Roulette rouletteScript;
	public GameObject freeButton;
	public GameObject videoButton;
	public int rouletteVideoShown;
	
	void OnEnable(){
		Roulette.OnRouletteStopped += UpdateEffect;
	}
	void OnDisable(){
		Roulette.OnRouletteStopped -= UpdateEffect;
	}

	void Awake(){
	}

	public override void OnVideoShown(){
		if(rewardType ==TypeOfReward.Video){
			rouletteScript.ApplyRotation();
			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);
		}else if(rewardType == TypeOfReward.Free){
			rouletteScript.ApplyRotation();
			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);
			available = false;
			UpdateLastTime();
		}
		// Removes the handler that the controller's SetTimeBasedItem added, so a later video does
		// not spin this roulette again.
		AdMob.OnRewardedVideoShown -= OnVideoShown;
	}

	public override void UpdateEffect(){
		// A missing key reads as maxCoins, which fails the range check below, so the video button
		// stays hidden.
		rouletteVideoShown = PlayerPrefs.GetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.maxCoins);
		if(available){
			rewardType = TypeOfReward.Free;
			timerLabel.gameObject.SetActive(false);
			rouletteScript.coins = rouletteScript.maxCoins;
			freeButton.SetActive(true);
			videoButton.SetActive(false);
			rouletteScript.theButton.enabled = true;

			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);

		}else if(!available){
			rewardType = TypeOfReward.Video;
			timerLabel.gameObject.SetActive(true);
			freeButton.SetActive(false);
			// With maxCoins 3, a stored 1 or 2 shows the video button; a stored 0 or 3 hides it
			// and disables the roulette button.
			if(rouletteVideoShown > 0 && rouletteVideoShown < rouletteScript.maxCoins){
				videoButton.SetActive(true);
				rouletteScript.theButton.enabled = true;
			}else{
				videoButton.SetActive(false);
				rouletteScript.theButton.enabled = false;
			}
		}
	}
	
	public override void CreateAnalitycsEvent(){
	}

	void OnClick(){
		if(RewardedVideoController.Instance){
			RewardedVideoController.Instance.SetTimeBasedItem(this);
			// Passing true only records the reward type without opening a dialog, so
			// RewardDialogYes acts on it at once.
			RewardedVideoController.Instance.ShowRewardDialog(rewardType,true);
			RewardedVideoController.Instance.RewardDialogYes();
		}
	}
}
