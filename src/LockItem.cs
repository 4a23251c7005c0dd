/*
 * Keeps an unlocked flag for an item, persisted under a key built from itemIndex. It shows or
 * hides lock UI either through the shared controller (global lock) or through the item's own local
 * objects. Initialization runs on enable and, for global items, again after each shown rewarded
 * video. Unlocking raises a static event carrying the item index. Buy deducts the price from the
 * controller's currency when it is affordable.
 */
using UnityEngine;

public class LockItem : MonoBehaviour {

	public TypeOfLock typeLock;
	public bool useGlobalLock = true;
	public bool lockOnStart = false;
	public int price = 100;
	public bool available = false;
	public bool useChoice = false;
	public int levelNumber = 0;
	public int itemIndex;
	public GameObject localLockUI;
	public GameObject localShopUI;
	public RewardedVideoController RVC;
	[HideInInspector]
	public bool isInitialized = false;

	public delegate void LockItemUnlock(int index);
	public static event LockItemUnlock OnLockItemUnlock;

	void OnEnable(){
		InitLockItem();
		if(useGlobalLock) AdMob.OnRewardedVideoShown += InitLockItem;
	}
	void OnDisable(){
		RVC.CloseLockUI(typeLock);
		if(useGlobalLock)AdMob.OnRewardedVideoShown -= InitLockItem;
	}
	
	public void InitLockItem(){
		RVC = RewardedVideoController.Instance;
		// A stored 1 means unlocked; a missing key reads 0, so the item starts locked.
		available = (PlayerPrefs.GetInt("lockitem_"+itemIndex,0)==1)?true:false;
		if(localLockUI) localLockUI.SetActive(false);
		if(localShopUI) localShopUI.SetActive(false);
		// The first call only marks the item initialized; registering with the controller and
		// applying lockOnStart happen from the second call on.
		if(isInitialized){
			if(useGlobalLock)RVC.SetLockItem(this);
			if(lockOnStart && !available){
				Lock();
			}else if(lockOnStart){
				Unlock();
			}
		}else{
			isInitialized = true;
		}
	}
	
	private void UpdateLockUI(bool flag){
		if(useGlobalLock){
			if(RVC!=null){
				RVC.UpdateLockUI(typeLock,flag);
			}
		}else{
			if(typeLock == TypeOfLock.Simple){
				if(localLockUI!=null){
					// flag is availability, so the local lock overlay shows only while the item is
					// locked.
					localLockUI.SetActive(!flag);
				}
			}else if(typeLock == TypeOfLock.Shop){
				if(localShopUI!=null){
					localShopUI.SetActive(!flag);
					// Refreshes the price text each time the shop overlay is updated.
					localShopUI.GetComponentInChildren<UILabel>().text = price.ToString();
				}
			}
		}
	}

	public void ShowLockDialog(){
		if(RVC != null){
			RVC.SetLockItem(this);
			PlayerPrefs.SetInt("CurrentLockItem",itemIndex);
			PlayerPrefs.SetInt("LevelNumber",levelNumber);
			if(typeLock == TypeOfLock.Simple){
				RVC.ShowSimpleLockDialog();
			}else if(typeLock == TypeOfLock.Shop && useChoice){
				RVC.ShowChoiceLockDialog();
			}else if(typeLock == TypeOfLock.Shop){
				RVC.ShowShopLockDialog();
			}
		}
	}

	public void Unlock(){
		available = true;
		PlayerPrefs.SetInt("lockitem_"+itemIndex,1);
		UpdateLockUI(available);
		// Drops the handler that the controller's SetLockItem adds for simple items, so a later
		// video does not unlock this item again.
		AdMob.OnRewardedVideoShown -= Unlock;
		if (OnLockItemUnlock != null) {
			OnLockItemUnlock (itemIndex);
		}
	}
	
	public void Lock(){
		available = false;
		PlayerPrefs.SetInt("lockitem_"+itemIndex,0);
		UpdateLockUI(available);
	}

	/// <summary>
	/// Virtual so subclasses can change how purchase works; here it does nothing when currency is
	/// short.
	/// </summary>
	public virtual void Buy(){
		if(RVC.CanBuy(price)){
			RVC.AddCurrency(-price);
			Unlock();
		}
	}
}
