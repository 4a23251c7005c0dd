/*
 * Serializable select-screen data: per category a folder name and a list of first/second side
 * string pairs, indexed by item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class SelectItemsSettings : MonoBehaviour
{
	public List<SelectItemSettings> selectItems = new List<SelectItemSettings>();
}
[Serializable]
public class SelectItemSettings
{
	public string name;
	public List<_Settings>settingsList = new List<_Settings>();
}
[Serializable]
public class _Settings
{
	public string firstSide;
	public string secondSide;
}
