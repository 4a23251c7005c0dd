/*
 * A central singleton that holds the player's currency (persisted under "shopcurrency"), assigns
 * indices and prices to configured lock items, and drives the lock, shop and reward dialogs around
 * AdMob rewarded videos. Awake subscribes sound and dialog-closing handlers to the video shown and
 * not-shown events, then sets up labels, audio, multipliers and lock items before loading the
 * saved currency. One current LockItem and one current TimeBasedItem are tracked. Setting either
 * subscribes its handler to the video-shown event and clearing removes it, so a finished video
 * unlocks or rewards just that item. The displayed currency eases toward the real value each
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TypeOfLock { Simple, Shop }

public enum TypeOfReward { Video, Free, Bonus }

public class RewardedVideoController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; if several controllers exist, the last one to wake wins.
	/// </summary>
	public static RewardedVideoController Instance;
	public delegate void RVLoadedEvent();
	/// <summary>
	/// Raised in Start, after all Awake setup, so listeners can already use Instance.
	/// </summary>
	public static event RVLoadedEvent OnRewardedVideoControllerLoad;
	[Header("Clear All Player Prefs")]
	public bool clearPrefsOnStart = false;
	public bool debug = false;
	[Header("Multipliers")]
	public float[] itemsRewardMultiplier  = {1f,1.25f,1.25f,2f, 3f, 4f, 5f};
	[Header("LockItem Settings")]
	public bool noLockItems = false;
	public LockItem currentLockItem;
	[Header("Reward Amounts")]
	public int videoRewardAmount = 2000;
	public int freeRewardAmount = 500;
	[Header("Shop Settings")]
	public bool autogenerateShopPrices = false;
	public bool useCustomCurrency = false;
	public int currency = 0;
	public bool dontUseMultipliers = false;
	private List<LockItem> shopItems = new List<LockItem>();
	public UILabel multiplierLabel;
	public UILabel currencyLabel;
	public UILabel currencyLabel2;
	public UILabel currentLockItemPriceLabel;
	public UILabel buyPriceLabel;
	[Header("Simple Lock UI")]
	public GameObject simpleLockUI;
	public GameObject simpleLockDialogUI;
	
	[Header("Shop Lock UI")]
	public GameObject shopLockUI;
	public GameObject shopLockDialogUI;
	public GameObject shopChoiceLockDialogUI;
	
	[Header("Reward Settings")]
	public GameObject rewardDialogUI;
	public UILabel rewardAmountLabel;
	public GameObject rewardDialogUIFree;
	public UILabel rewardAmountLabelFree;
	private TimeBasedItem currentTimeBasedItem;
	[Header("Audio Settings")]
	public AudioClip successSound;
	public AudioClip denySound;
	private AudioSource aSource;
	
	[Header("BonusWindow")]
	public GameObject bonusDialogUI;

	public List<ListOfList> lockItems = new List<ListOfList>();

	
	/// <summary>
	/// The video reward as configured, before bonuses for owned shop items; also used to generate
	/// shop prices.
	/// </summary>
	private int startVideoRewardAmount;
	private TypeOfReward currentRewardType;
	private int startCurrency;
	/// <summary>
	/// The float shown on screen, moved toward currency by UpdateCurrencyUI.
	/// </summary>
	private float showedCurrencyValue;
	
	/// <summary>
	/// Overwritten by each AddCurrency call.
	/// </summary>
	public float currencyUpdateSpeed = 100f;
	
	public void FreeReward(){
		AddCurrency(freeRewardAmount);
	}
	
	public void VideoReward(){
		AddCurrency(videoRewardAmount);
	}
	
	void OnDisable(){
		AdMob.OnRewardedVideoShown -= PlaySuccess;
		AdMob.OnRewardedVideoShown -= CloseRewardDialog;
		AdMob.OnRewardedVideoShown -= CloseSimpleLockDialog;
		AdMob.OnRewardedVideoShown -= CloseShopLockDialog;
		AdMob.OnRewardedVideoNotShown -= PlayDeny;
		AdMob.OnRewardedVideoNotShown -= CloseRewardDialog;
		AdMob.OnRewardedVideoNotShown -= CloseSimpleLockDialog;
		AdMob.OnRewardedVideoNotShown -= CloseShopLockDialog;
	}
	
	void Awake(){
		Instance = this;
		AdMob.OnRewardedVideoShown += PlaySuccess;
		AdMob.OnRewardedVideoShown += CloseRewardDialog;
		AdMob.OnRewardedVideoShown += CloseSimpleLockDialog;
		AdMob.OnRewardedVideoShown += CloseShopLockDialog;
		AdMob.OnRewardedVideoNotShown += PlayDeny;
		AdMob.OnRewardedVideoNotShown += CloseRewardDialog;
		AdMob.OnRewardedVideoNotShown += CloseSimpleLockDialog;
		AdMob.OnRewardedVideoNotShown += CloseShopLockDialog;
		// Captured before InitLockItems, whose reward increase rewrites videoRewardAmount.
		startVideoRewardAmount = videoRewardAmount;
		UpdateRewardLabel();
		UpdateRewardLabelFree();
		CheckForVideoAds();
		InitAudioSource();
		// InitListItems must run first, because price generation in InitLockItems reads each
		// entry's multiplier.
		InitListItems();
		InitLockItems();
		// Keeps the inspector value as the starting grant, then replaces currency with the saved
		// amount, which is 0 when nothing is saved.
		startCurrency = currency;
		currency = (PlayerPrefs.GetInt("shopcurrency",0));
		if(debug && currency == 0){
			AddCurrency(9999999);
		}
		// AddCurrency saves the key, so the starting amount is granted only on the first run.
		if(useCustomCurrency && !PlayerPrefs.HasKey("shopcurrency")){
			AddCurrency(startCurrency);
		}
		showedCurrencyValue = currency;
		if(currencyLabel){
			currencyLabel.text = showedCurrencyValue.ToString();
		}
		if(currencyLabel2){
			currencyLabel2.text = showedCurrencyValue.ToString();
		}
		if(dontUseMultipliers){
			if(multiplierLabel){
				multiplierLabel.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	void Start(){
		if ( OnRewardedVideoControllerLoad != null ){
			OnRewardedVideoControllerLoad();
		}
		UpdateCurrencyUI();
	}

	void Update(){
		UpdateCurrencyUI();
	}

	private void CheckForVideoAds(){
		if(AdMob.Instance != null && !AdMob.Instance.useRewardBasedVideo){
			this.gameObject.SetActive(false);
		}
	}

	public string GetLockItemCategoryName(LockItem lItem){
		string categoryName = "NoNameCategory";
		// break leaves only the inner loop, so if an item sits in several categories the last
		// matching category's name is returned.
		for(int i = 0; i<lockItems.Count; i++){
			foreach(ListItem item in lockItems[i].listItems){
				if(item.lockItem == lItem){
					categoryName = lockItems[i].name;
					break;
				}
			}
		}
		return categoryName;
	}

	private void InitListItems(){
		for(int i = 0; i<lockItems.Count; i++){
			// The multiplier position restarts at 0 for every category.
			int multiplierArrayIndex = 0;
			foreach(ListItem item in lockItems[i].listItems){
				item.useMultiplier = !dontUseMultipliers;
				if(multiplierArrayIndex<itemsRewardMultiplier.Length){
					item.multiplier = itemsRewardMultiplier[multiplierArrayIndex];
					multiplierArrayIndex++;
				}else{
					// Entries past the end of the multiplier array keep their previous multiplier.
					Debug.LogError("LockItems array length more than ItemsRewardMultiplier array length!! LockItems array #"+i);
				}
			}
		}
	}

	public void InitLockItems(){
		if(!noLockItems){
			if(lockItems.Count == 0){
				Debug.LogError("Lock items array is empty!");
			}else{
				shopItems.Clear();
				for(int i = 0; i<lockItems.Count; i++){
					// Both counters start at startingIndex; itemIndex advances for every entry,
					// including empty ones, while levelNumber advances only for shop items.
					int levelNumber = lockItems[i].startingIndex;
					int itemIndex = lockItems[i].startingIndex;
					foreach(ListItem item in lockItems[i].listItems){
						LockItem lItem = item.lockItem;
						if(lItem){
							// Categories are offset by 100: in category 1 with startingIndex 1,
							// the third entry gets index 103.
							lItem.itemIndex = (i*100)+itemIndex;
							lItem.InitLockItem();
							if(lItem.typeLock == TypeOfLock.Shop){
								if(autogenerateShopPrices){
									float multiplier = 1f;
									if(item.useMultiplier){
										multiplier = item.multiplier;
									}								
									// The integer halving happens first. With free 500 and video
									// 2000, level 1 at multiplier 1 costs 0+1000=1000, and level 2
									// at 1.25 costs 500+(int)(1000*2.5)=3000.
									item.price = lItem.price = (freeRewardAmount*(levelNumber-1))+(int)((startVideoRewardAmount/2)*(levelNumber*multiplier));
								}
								shopItems.Add(lItem);
								levelNumber++;
							}
						}
						itemIndex++;
					}
				}
			}
			CheckForVideoRewardIncrease();
		}
	}
	
	private void InitAudioSource(){
		// A spatialBlend of 0 makes the sounds play in 2D regardless of camera position.
		aSource = gameObject.AddComponent<AudioSource>();
		aSource.spatialBlend = 0f;
	}

	public void SetLockItem(LockItem item){
		// A global current item is cleared first (its video handler removed), then the new item is
		// set.
		if(currentLockItem != null && currentLockItem.useGlobalLock){
			ClearLockItem();
			// ClearLockItem nulls currentLockItem, so this second call takes the else branch.
			SetLockItem(item);
		}else{
			currentLockItem = item;
			if(currentLockItem.typeLock == TypeOfLock.Simple){
				// A simple lock is paid for with a video, so the video-shown event unlocks this
				// item.
				AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
			}else if(currentLockItem.typeLock == TypeOfLock.Shop){
				currentLockItemPriceLabel.text = currentLockItem.price.ToString();
				buyPriceLabel.text = "-"+currentLockItem.price.ToString();
			}
			if(!dontUseMultipliers){
				// Uses itemIndex-1 as the array position and shows it only when that position is
				// inside the array. For example, itemIndex 3 shows element 2, which is 1.25 by
				// default.
				if(item.itemIndex != 1){
					if(multiplierLabel){
						if(item.itemIndex-1 >0){
							if(item.itemIndex-1 < itemsRewardMultiplier.Length){
								multiplierLabel.text = itemsRewardMultiplier[item.itemIndex-1].ToString();
								multiplierLabel.transform.parent.gameObject.SetActive(true);
							}
						}
					}
				}
			}
		}
	}
	
	public void ClearLockItem(){
		if(currentLockItem != null){
			AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
			currentLockItem = null;
		}
	}
	
	public void SetTimeBasedItem(TimeBasedItem item){
		currentTimeBasedItem = item;
		// Each call adds one more handler; ClearTimeBasedItem removes one.
		AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
	}
	
	private void ClearTimeBasedItem(){
		if(currentTimeBasedItem != null){
			AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
			currentTimeBasedItem = null;
		}
	}
	
	public void ShowVideoBanner(){
		if(AdMob.Instance){
			AdMob.Instance.ShowVideoBanner();
		}else{
			Debug.Log("Video Show");
		}
	}
	
	private void CheckForVideoRewardIncrease(){
		int popularLockItems =0;
		int addValue = 100;
		if(startVideoRewardAmount<addValue){
			addValue/=10;
		}
		// Each owned shop item adds 50: with 2000 and three owned items the reward becomes 2150.
		foreach(LockItem item in shopItems){
			if(item.available){
				popularLockItems+=50;
			}
		}
		videoRewardAmount = startVideoRewardAmount+popularLockItems;
		UpdateRewardLabel();
		UpdateRewardLabelFree();
	}
	
	/// <summary>
	/// -1 means show the current configured amount rather than an explicit value.
	/// </summary>
	private void UpdateRewardLabel(int value = -1){
		if(value == -1){
			rewardAmountLabel.text = "+"+videoRewardAmount;
		}else{
			rewardAmountLabel.text = "+"+value;
		}
	}
	
	private void UpdateRewardLabelFree(int value = -1){
		if(value == -1){
			rewardAmountLabelFree.text = "+"+freeRewardAmount;
		}else{
			rewardAmountLabelFree.text = "+"+value;
		}
	}
	
	/// <summary>
	/// flag is availability, so the shared lock overlay shows only while the item is locked.
	/// </summary>
	public void UpdateLockUI(TypeOfLock typeLock, bool flag){
		if(typeLock == TypeOfLock.Simple){
			simpleLockUI.SetActive(!flag);
		}else if(typeLock == TypeOfLock.Shop){
			shopLockUI.SetActive(!flag);
		}
	}
	
	public void CloseLockUI(TypeOfLock typeLock){
		if(typeLock == TypeOfLock.Simple){
			simpleLockUI.SetActive(false);
		}else if(typeLock == TypeOfLock.Shop){
			shopLockUI.SetActive(false);
		}
		if(multiplierLabel){
			multiplierLabel.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void ShowSimpleLockDialog(){
		simpleLockDialogUI.SetActive(true);
	}
	
	public void CloseSimpleLockDialog(){
		simpleLockDialogUI.SetActive(false);
		// Global items stay current after the dialog closes; only local ones are released here.
		if(currentLockItem != null && !currentLockItem.useGlobalLock){
			ClearLockItem();
		}
	}
	
	public void SimpleLockDialogYes(){
		ClearTimeBasedItem();
		ShowVideoBanner();
	}
	
	public void ShowChoiceLockDialog(){
		shopChoiceLockDialogUI.SetActive(true);
	}

	public void CloseChoiceShopLockDialog(){
		ClearLockItem();
		shopChoiceLockDialogUI.SetActive(false);
	}
	
	public void ShowShopLockDialog(){
		shopLockDialogUI.SetActive(true);
		if(currentLockItem && currentLockItem.useChoice){
			shopChoiceLockDialogUI.SetActive(false);
		}
	}
	
	public void CloseShopLockDialog(){
		shopLockDialogUI.SetActive(false);
		// An item with a choice goes back to its choice dialog and stays current until that closes.
		if(currentLockItem != null && currentLockItem.useChoice){
			shopChoiceLockDialogUI.SetActive(true);
		}else{
			ClearLockItem();
		}
	}
	
	public void ShopLockDialogYes(){
		// Requires a current lock item. Buy checks the price again and deducts it, and the reward
		// bonus is then recomputed to count the new purchase.
		if(CanBuy(currentLockItem.price)){
			shopLockDialogUI.SetActive(false);
			currentLockItem.Buy();
			ClearLockItem();				
			CheckForVideoRewardIncrease();
			PlaySound(successSound);
		}else{
			PlaySound(denySound);
		}
	}
	
	/// <summary>
	/// With changeRewardTypeOnly set, only the type is recorded and no dialog opens.
	/// </summary>
	public void ShowRewardDialog(TypeOfReward rewardType, bool changeRewardTypeOnly = false){
		currentRewardType = rewardType;
		if(!changeRewardTypeOnly){
			if(rewardType == TypeOfReward.Free){
				UpdateRewardLabelFree(freeRewardAmount);
				rewardDialogUIFree.SetActive(true);
			}else if(rewardType == TypeOfReward.Video){
				UpdateRewardLabel(videoRewardAmount);
				rewardDialogUI.SetActive(true);
			}else if(rewardType == TypeOfReward.Bonus){
				bonusDialogUI.SetActive(true);
			}
		}
	}
	
	public void CloseRewardDialog(){
		ClearTimeBasedItem();
		rewardDialogUI.SetActive(false);
		rewardDialogUIFree.SetActive(false);
	}
	
	public void RewardDialogYes(){
		// The lock item is released first so that a shown video does not unlock it. The Free
		// branch grants the reward directly, with no video, through the current time-based item,
		// which must already be set, and then restores the lock item.
		LockItem cacheItem = currentLockItem;
		ClearLockItem();
		if(currentRewardType == TypeOfReward.Video){
			ShowVideoBanner();
		}else if(currentRewardType == TypeOfReward.Free){
			currentTimeBasedItem.OnVideoShown();
			CloseRewardDialog();
			PlaySuccess();
			currentLockItem = cacheItem;
		}else if(currentRewardType == TypeOfReward.Bonus){
			ShowVideoBanner();
		}
	}
	
	public void PlaySound(AudioClip clip){
		aSource.PlayOneShot(clip);
	}
	
	private void PlayDeny(){
		PlaySound(denySound);
	}
	
	private void PlaySuccess(){
		PlaySound(successSound);
	}
	
	/// <summary>
	/// The result and the counters below are static and shared by every caller.
	/// </summary>
	static string result = string.Empty;
	
	/// <summary>
	/// Above one hour it shows hours and minutes, otherwise minutes and seconds: 4000 gives
	/// "1h:06m", 125 gives "2m:05s", and exactly 3600 gives "60m:00s".
	/// </summary>
	public static string SecondsToTime(float seconds){
		microsecs = seconds-(int)seconds;
		if(seconds > 3600f){
			hours = (int)seconds/3600;
			mins = (int)seconds/60-(hours*60);
			result = string.Format("{0:0}h:{1:00}m", hours, mins);
		}else{
			secs = (int)seconds%60;
			mins = (int)seconds/60;
			result = string.Format ("{0:0}m:{1:00}s", mins,secs );
		}
		return result;
	}
	static int secs = 0;
	static int mins = 0;
	static int hours = 0;
	static float microsecs = 0f;
	
	/// <summary>
	/// The multiplier applies only when an item index is given and within the array. value 100 with
	/// index 3 adds 200 and returns 200; without an index it adds and returns value unchanged.
	/// </summary>
	public int AddCurrency(int value, int itemIndex = -1){
		float multiplier = 1f;
		if(!dontUseMultipliers){
			if(itemIndex != -1){
			    if(itemIndex < itemsRewardMultiplier.Length){
			        multiplier = itemsRewardMultiplier[itemIndex];
				}
			}
		}
		// The counter moves at least 100 per second, and at the size of the change when that is
		// larger, so a big change animates in about one second.
		currencyUpdateSpeed = Mathf.Max(100, Mathf.Abs(value));
		currency+=(int)(value * multiplier);
		SaveCurrency();
		if(itemIndex!=-1){
			return (int)(value * multiplier);
		}else{
			return value;
		}
	}
	
	public int GetItemRewardMultiplierByIndex(int itemIndex){
		// Truncates to an integer, so 1.25 returns 1.
		return (int)itemsRewardMultiplier[itemIndex];
	}
	
	public bool CanBuy(int price){
		if(currency >= price){
			return true;
		}else{
			return false;
		}
	}

	private void UpdateCurrencyUI(){
		if(showedCurrencyValue != currency){
			// Moves by currencyUpdateSpeed per second of RealTime frame time; labels show the
			// truncated integer.
			showedCurrencyValue = Mathf.MoveTowards(showedCurrencyValue, currency, RealTime.deltaTime*currencyUpdateSpeed);
			if(currencyLabel){
				currencyLabel.text = ((int)showedCurrencyValue).ToString();
			}
			if(currencyLabel2){
				currencyLabel2.text = ((int)showedCurrencyValue).ToString();
			}
		}
	}
	
	public void SaveCurrency(){
		PlayerPrefs.SetInt("shopcurrency",currency);
	}
}
