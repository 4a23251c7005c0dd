/*
 * Runs a cooldown reward. The time of the last claim is saved per item as a DateTime binary
 * string, and the item becomes available once timeBetweenOperations seconds have passed. Each
 * frame the indicator fill and the countdown label follow the elapsed wall-clock time.
 * ShowUserDialog opens the controller's reward dialog and registers the item, so a shown video
 * calls OnVideoShown. That grants the video or free reward, restarts the cooldown and unsubscribes
 * the item. UpdateEffect is virtual so subclasses can redraw their own state.
 */
using System;
using UnityEngine;

public class TimeBasedItem : MonoBehaviour {
	public int itemIndex;
	public float timeBetweenOperations = 3600f;
	public bool available = false;
	public TypeOfReward rewardType = TypeOfReward.Video;
	public UI2DSprite timeIndicator;
	public GameObject availableEffect;
	public bool useAnalitycs = true;
	public UILabel timerLabel;	
	
	private DateTime currentDate;
	private DateTime oldDate;
	private TimeSpan difference;
	
	private RewardedVideoController vc;

	void Awake(){
		// Runs before the saved time is read in Start, so it shows the inspector's availability at
		// first.
		UpdateEffect();
	}

	// Use this for initialization
	void Start () {
		vc = RewardedVideoController.Instance;
		if(vc == null){
			Debug.LogError("RewardedVideoController not found!");
		}
		CheckLastTimeOnStart();
		CreateAnalitycsEvent();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateIndicator();
	}

	public virtual void CreateAnalitycsEvent(){
	}
	
	private void UpdateIndicator(){
		// Refreshed every frame; UpdateLastTime saves this value as the claim time.
		currentDate = DateTime.Now;
		if(!available){
			difference = currentDate.Subtract(oldDate);
			// With 1800 of 3600 seconds elapsed, the fill is 0.5; reaching 1 makes the item
			// available.
			timeIndicator.fillAmount = ((float)difference.TotalSeconds/timeBetweenOperations);
			if(timeIndicator.fillAmount>=1){
				available = true;
				UpdateEffect();
			}
		}
		UpdateTimer();
	}
	
	public void ShowUserDialog(){
		if(available){		
			vc.ShowRewardDialog(rewardType);
			vc.SetTimeBasedItem(this);
		}else{
			vc.PlaySound(vc.denySound);
		}
	}
	
	public virtual void OnVideoShown(){
		// Calls while on cooldown are ignored, so the reward is granted at most once per cooldown.
		if(available){
			if(rewardType == TypeOfReward.Video){
				if(RewardedVideoController.Instance != null){
					RewardedVideoController.Instance.VideoReward();
				}
			}else if(rewardType == TypeOfReward.Free){
				if(RewardedVideoController.Instance != null){
					RewardedVideoController.Instance.FreeReward();
				}
			}
			UpdateLastTime();
			available = false;
			UpdateEffect();
			AdMob.OnRewardedVideoShown -= OnVideoShown;
		}
	}
	
	public void UpdateLastTime(){
		// ToBinary keeps the DateTime kind; CheckLastTimeOnStart reads the value back with
		// FromBinary.
		PlayerPrefs.SetString("timebaseditem_"+itemIndex,currentDate.ToBinary().ToString());
		oldDate = currentDate; 
	}
	
	private void CheckLastTimeOnStart(){
		currentDate = DateTime.Now;
		// A missing key defaults to now, so the dates match, the block is skipped, and the
		// inspector's availability stands.
		long temp = Convert.ToInt64(PlayerPrefs.GetString("timebaseditem_"+itemIndex, currentDate.ToBinary().ToString()));
		oldDate = DateTime.FromBinary(temp);	
		if(oldDate != currentDate){
			difference = currentDate.Subtract(oldDate);
			if(difference.TotalSeconds >= timeBetweenOperations){
				available = true;
				timeIndicator.fillAmount = 1;
			}else{
				available = false;
				timeIndicator.fillAmount = 0;
			}
		}
		UpdateEffect();
	}
	
	public virtual void UpdateEffect(){
		availableEffect.SetActive(available);
		if(rewardType == TypeOfReward.Video){
			timerLabel.gameObject.SetActive(!available);
		}else if(rewardType == TypeOfReward.Free){
			if(available){
				timerLabel.text = "FREE!";
			}
		}
	}
	
	private void UpdateTimer(){
		if(timerLabel != null && !available){
			// Uses the difference last computed in UpdateIndicator: 3600-600 leaves 3000 seconds,
			// shown as "50m:00s".
			float remainingTime = timeBetweenOperations-(float)difference.TotalSeconds;
			timerLabel.text = RewardedVideoController.SecondsToTime(remainingTime);
		}
	}
}
