/*
 * Builds a pool of level buttons under a grid a few per frame, then fills and shows them for a
 * chosen category. Start runs SpawnItems, which hands the list to gridScript once maxItems exist.
 * UpdateItemsAndShow grows the pool at once through Spawn when needed, numbers the first itemsCnt
 * items and hides the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class QuizCategorySelect : MonoBehaviour
{
    public static QuizCategorySelect Instance;

    public GridResizer gridScript;
    public GameObject selectPrefab;

    private int currentItemCnt;
    public int maxItems = 40;
    public int itemsPerFrame = 2;
    public List<QuizLevelItem> levelItems = new List<QuizLevelItem>();

    WaitForEndOfFrame wfeof = new WaitForEndOfFrame();

    private void Awake()
    {
        Instance = this;
    }

    void Start () {
        StartCoroutine(SpawnItems());
    }

    /// <summary>
    /// Spreads creation over frames: with itemsPerFrame 2 and maxItems 40 the grid is set up after
    /// 20 frames. The count is checked only after a whole batch, so a maxItems of 41 ends with 42
    /// items.
    /// </summary>
    IEnumerator SpawnItems()
    {
        for (int i = 0; i < itemsPerFrame; i++)
        {
            levelItems.Add(NGUITools.AddChild(gridScript.gameObject, selectPrefab).GetComponent<QuizLevelItem>());
            currentItemCnt++;
        }
        yield return wfeof;
        if (currentItemCnt >= maxItems)
        {
            gridScript.SetQuizWidgets(levelItems);
            gridScript.UpdateGrid();
        }
        else
        {
            StartCoroutine(SpawnItems());
        }
    }

    void Spawn()
    {
        // Creates every missing item in the same frame, then passes the whole list to the grid
        // again.
        while (currentItemCnt < maxItems)
        {
            levelItems.Add(NGUITools.AddChild(gridScript.gameObject, selectPrefab).GetComponent<QuizLevelItem>());
            currentItemCnt++;
        }
        gridScript.SetQuizWidgets(levelItems);
        gridScript.UpdateGrid();

    }

    public void UpdateItemsAndShow(int catIndex, int itemsCnt)
    {
        if (itemsCnt > maxItems)
        {
            maxItems = itemsCnt;
            Spawn();
        }

        // With the grid hidden, the items' OnEnable runs only when it is shown again at the end,
        // so saved state loaded there overrides the Closed and Zero defaults written below.
        gridScript.gameObject.SetActive(false);


        for (int i = 0; i < levelItems.Count; i++)
        {
            if (i > itemsCnt-1)
            {
                levelItems[i].gameObject.SetActive(false);
                continue;
            }

            // The third item (i 2) of category 4 gets 3*10+4 = 34, which QuizLevelItem uses as the
            // suffix of its State and Stars keys.
            levelItems[i].index = (i + 1) * 10 + catIndex;
            levelItems[i].number.text = (i + 1).ToString();
            levelItems[i].lvlType = QuizLevelItem.LvlType.Closed;
            levelItems[i].stars = QuizLevelItem.Stars.Zero;
            levelItems[i].gameObject.SetActive(true);
        }
        if (levelItems[0].lvlType == QuizLevelItem.LvlType.Closed)
        {
            levelItems[0].lvlType = QuizLevelItem.LvlType.Opened;
            levelItems[0].stars = QuizLevelItem.Stars.Zero;
            levelItems[0].UpdateLvl();
        }
        gridScript.gameObject.SetActive(true);
    }
}
