/*
 * Serializable inspector data: a named category with a starting index and its entries. Each entry
 * links a LockItem with the multiplier, multiplier switch and price that the controller fills in.
 */
using System.Collections.Generic;

[System.Serializable]
public class ListOfList{
	public string name;
	public int startingIndex;
	public List<ListItem> listItems = new List<ListItem>();
}

[System.Serializable]
public class ListItem{	
	public TypeOfLock typeLock;
	public bool lockOnStart = false;
	public bool useChoice = false;
	public LockItem lockItem;
	public int levelNumber = 10;
	public float multiplier = 1f;
	public bool useMultiplier = true;
	public int price = 100;
}
