/*
 * Builds a pool of level-select buttons under a grid and fills them with one category's data at a
 * time. At start a coroutine adds itemsPerFrame children each frame until maxItems exist. It then
 * hands the pool to gridScript and calls Game.I.UpdateSelectMode. UpdateItemsAndShow points
 * currentItems at that category's list from RewardedVideoController and grows the pool at once if
 * the list is larger. It loads the category's sprites, copies lock and settings data into each
 * used button and hides the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class SelectGenerator : MonoBehaviour
{
	public static SelectGenerator Instance;
	
	public bool useGenerator;
	public	int maxItems = 40, itemsPerFrame = 2;
	int currentItemCnt;
	public GameObject lockItemPrefab;
	GameObject selectSpritesPrefab;
	public Sprite[]itemsSprites;
	public List<SelectItem> levelItems = new List<SelectItem>();
	public GridResizer gridScript;
	public SelectItemsSettings itemsSettings;
	WaitForEndOfFrame wfeof = new WaitForEndOfFrame();
	RewardedVideoController rvc;


	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		rvc = RewardedVideoController.Instance;
		StartCoroutine(SpawnItems());
	}

	/// <summary>
	/// The count is checked only after a whole batch, so the pool can pass maxItems: with maxItems
	/// 40 and itemsPerFrame 3, frame 14 takes it from 39 to 42.
	/// </summary>
	IEnumerator SpawnItems()
	{
		for(int i=0;i<itemsPerFrame;i++)
		{	
			SelectItem si = new SelectItem();
			GameObject go = NGUITools.AddChild(gridScript.gameObject, lockItemPrefab);
			si.lockItem = go.GetComponent<LockItem>();
			si.settingsItem = go.GetComponent<Item>();
			levelItems.Add(si);
			
			currentItemCnt+=1;
		}
		// Each batch ends at end of frame and the next runs in a new coroutine, which spreads
		// instantiation over frames.
		yield return wfeof;
		if(currentItemCnt>=maxItems)
		{
			gridScript.SetSelectWidgets(levelItems);
			gridScript.UpdateGrid();
			
			Game.I.UpdateSelectMode();
		}
		else
		{
			StartCoroutine(SpawnItems());
		}
	}

	void Spawn()
	{
		while(currentItemCnt < maxItems)
		{
			
			SelectItem si = new SelectItem();

			GameObject go = NGUITools.AddChild(gridScript.gameObject, lockItemPrefab);
			si.lockItem = go.GetComponent<LockItem>();
			si.settingsItem = go.GetComponent<Item>();
			levelItems.Add(si);
			currentItemCnt+=1;
		}
		gridScript.SetSelectWidgets(levelItems);
		gridScript.UpdateGrid();
			
		Game.I.UpdateSelectMode();
	}

	List<ListItem> currentItems = new List<ListItem>();
	public void UpdateItemsAndShow(int catIndex)
	{
		// Clears the back-references that the previous category's entries got in
		// SetLockItemValues, so they stop pointing at reused buttons.
		foreach(ListItem li in currentItems)
		{
			li.lockItem = null;
		}
		currentItems = rvc.lockItems[catIndex].listItems;
		int currentItemsCnt = currentItems.Count;

		if(currentItemsCnt>maxItems)
		{
			maxItems = currentItemsCnt;
			Spawn();
		}
		gridScript.gameObject.SetActive(false);
		
		LoadSpritesByCatIndex(catIndex);
		
		
		for(int i =0;i<levelItems.Count;i++)
		{
			// Buttons past the category's count stay pooled but hidden: with 40 pooled and 25
			// entries, indices 25 to 39 are deactivated.
			if(i>(currentItemsCnt-1))
			{
				levelItems[i].lockItem.gameObject.SetActive(false);
			}
			else
			{
				SetLockItemValues(i);

				//Settings
				SetSettingsValues(i, catIndex);


				//Init
				levelItems[i].lockItem.InitLockItem();
				levelItems[i].lockItem.name = "LockItem"+levelItems[i].lockItem.typeLock+i;
				levelItems[i].lockItem.gameObject.SetActive(true);
			}
		}
		rvc.InitLockItems();
		
		gridScript.gameObject.SetActive(true);
	}

	/// <summary>
	/// Copies one ListItem's lock data onto its pooled button and links the ListItem back to it.
	/// itemsSprites needs at least as many entries as the category, or the index throws.
	/// </summary>
	void SetLockItemValues(int index)
	{
		levelItems[index].lockItem.lockOnStart = currentItems[index].lockOnStart;
		levelItems[index].lockItem.price =currentItems[index].price;
		levelItems[index].lockItem.typeLock = currentItems[index].typeLock;
		levelItems[index].lockItem.useChoice = currentItems[index].useChoice;
		levelItems[index].lockItem.levelNumber = currentItems[index].levelNumber;
		currentItems[index].lockItem = levelItems[index].lockItem;

		//Sprite
		levelItems[index].lockItem.GetComponent<UIButton>().normalSprite2D = itemsSprites[index];
	}

	void SetSettingsValues(int itemIndex, int catIndex)
	{
		levelItems[itemIndex].settingsItem.folder = itemsSettings.selectItems[catIndex].name;
		levelItems[itemIndex].settingsItem.firstSide = itemsSettings.selectItems[catIndex].settingsList[itemIndex].firstSide;
		levelItems[itemIndex].settingsItem.secondSide = itemsSettings.selectItems[catIndex].settingsList[itemIndex].secondSide;
	}

	void LoadSpritesByCatIndex(int catIndex)
	{
		// Loads the resource named SelectTextures plus the index, e.g. SelectTextures2 for
		// category 2. If none exists the cast yields null and GetComponent throws.
		selectSpritesPrefab = Resources.Load("SelectTextures"+catIndex,typeof(GameObject))as GameObject;

		itemsSprites = selectSpritesPrefab.GetComponent<SelectSpritesHelper>().itemsSprites;
	}
}

[Serializable]
public class SelectItem
{

	public LockItem lockItem;
	public Item settingsItem;
}
