/*
 * Hides a second lock object once its linked LockItem is available, both on enable and when the
 * unlock event reports that item's index.
 */
using UnityEngine;

public class DoubleLockItem : MonoBehaviour {

	public LockItem lockItem;
	public GameObject lockObj;

	void OnEnable(){
		if(lockItem.available){
			lockObj.SetActive(false);
		}
		LockItem.OnLockItemUnlock += CheckUnlock;
	}
	void OnDisable(){
		LockItem.OnLockItemUnlock -= CheckUnlock;
	}

	public void CheckUnlock(int index){
		if(index == lockItem.itemIndex){
			lockObj.SetActive(false);
		}
	}
}
