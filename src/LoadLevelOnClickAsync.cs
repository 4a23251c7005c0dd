/*
 * Starts an asynchronous scene load on click and, when a loading screen exists, starts its dot
 * animation and waits for the load.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Load Level On Click Async")]
public class LoadLevelOnClickAsync : MonoBehaviour
{
    public string levelName;

    void OnClick()
    {
        if (!string.IsNullOrEmpty(levelName))
        {
            StartCoroutine(LoadNewLevel());
        }
    }

    IEnumerator LoadNewLevel()
    {
        var async = Application.LoadLevelAsync(levelName);

        if (LoadingScreen.Instance)
        {
            StartCoroutine(LoadingScreen.Instance.LabelUpdate());
            yield return async;
        }
    }
}
