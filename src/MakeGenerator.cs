/*
 * Builds the saved preset tiles in the make grid. Start reads how many presets exist.
 * UpdateMakeItems starts a coroutine that adds one tile every 0.2 real seconds, numbers it, loads
 * its preview, hooks its click to apply its textures and resizes the grid. Awake publishes the
 * instance for other scripts.
 */
using UnityEngine;
using System.Collections;

public class MakeGenerator : MonoBehaviour
{
    public static MakeGenerator Instance;

    [Header("Preset settings")]
    public string presetName;
    public int presetCounter;
    public GameObject presetUIPrefab;
    [Space(20), Header("Parent")]
    public GameObject makeGrid;
    public GridResizer makeGridResizer;

    private GameObject makedPreset;
    private WaitForEndOfFrame wfeof = new WaitForEndOfFrame();

    public bool generated;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // A missing PresetCounter gives -1, so the loop adds no tiles; a stored 2 adds three tiles
        // numbered 1 to 3.
        presetCounter = PlayerPrefs.HasKey("PresetCounter") ? PlayerPrefs.GetInt("PresetCounter") : -1;
    }

    IEnumerator SpawnMakeItems()
    {
        // Realtime waits keep spawning going even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.2f);
        for (int i = 0; i < presetCounter + 1; i++)
        {
            makedPreset = Instantiate(presetUIPrefab, makeGrid.transform);
            makedPreset.GetComponent<Item>().makedNum = i + 1;
            makedPreset.GetComponent<Item>().SetMakedPreview();
            makedPreset.GetComponent<UIButton>().onClick.Add(new EventDelegate(makedPreset.GetComponent<Item>().SetMakedTextures));
            makeGrid.GetComponent<UIGrid>().Reposition();
            makeGridResizer.items.Add(makedPreset.GetComponent<UI2DSprite>());
            makeGridResizer.UpdateGrid();
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    public void UpdateMakeItems()
    {
        StartCoroutine("SpawnMakeItems");
    }
}
