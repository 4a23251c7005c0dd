/*
 * Starts an async load of levelName on Start when the name is set; with a LoadingScreen present,
 * its label updater runs while the load is awaited.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelOnStartAsync : MonoBehaviour
{
	public string levelName;

	// Use this for initialization
	void Start () {
		if (!string.IsNullOrEmpty(levelName))
			StartCoroutine(LoadNewLevel());	
	}
	
	IEnumerator LoadNewLevel()
	{
		AsyncOperation async = Application.LoadLevelAsync(levelName);
	    if (LoadingScreen.Instance)
	    {
	        StartCoroutine(LoadingScreen.Instance.LabelUpdate());
	        yield return async;
	    }
	}
}
