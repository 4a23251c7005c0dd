/*
 * Runs one symmetry round set: it loads level prefabs from Resources under the container, sorts
 * the board's sequins into those that must be flipped (near the level's marker points) and those
 * that must stay, and checks the flips about once a second until the pattern matches. Start and
 * NextLevel share one timed sequence: UpdateSequins runs after one second to fill the two lists,
 * and the CheckWin loop starts after two seconds and reads them. Progress through the set is
 * counted in levelCounter against levelNumber. Hints are limited by HintNumber and by HintWasUsed
 * per level, and the last few are granted through a rewarded video.
 */
using UnityEngine;
using System.Collections.Generic;

public class Symmetry : MonoBehaviour
{
    /// <summary>
    /// Static access point; Awake assigns it, so only the most recently awakened instance is
    /// reachable.
    /// </summary>
    public static Symmetry I;
    public List<GameObject> lvl;
    [Space(10)]
    public int currentLevel;
    public int levelNumber;
    public bool HintWasUsed;

    [Space(10)]
    public List<Transform> points;

    [Space(10)]
    [Header("UI")]
    public GameObject winDialog;
    public GameObject congratsDialog;
    public TweenAlpha bgTween;
    public TweenScale dialogTween;
    public UILabel levelLable;
    public GameObject hintDialog;
    public UILabel hintLabel;
    public GameObject trainingLevel;

    [Space(20)]
    [Header("Debug")]
    public GameObject sphere;
    public GameObject pivot;
    public float z;
    private int pointIndex;
    public bool play;
    public int fallibility;
    public UILabel debugLable;
    public UILabel debugLable1;


    [Space(20)]
    public UI2DSprite sprite;
    public UIWidget widget;
    public Color side1Color;
    public Color side2Color;

    [Header("Cameras")]
    public Camera mainCam;
    public GameObject UICam;

    public GameObject lvlContainer;
    private GameObject levelPrefab;
    private GameObject currentLevelObject;

    private SequinsController sController;

    /// <summary>
    /// Pool of level prefab numbers 0..maxLvlCount-1, built in Start; the random draws read from
    /// it.
    /// </summary>
    public List<int> lvlIndexes = new List<int>();
    public int maxLvlCount = 100;
    /// <summary>
    /// One-based position of the current level within the set of levelNumber levels; reaching
    /// levelNumber ends the set.
    /// </summary>
    public int levelCounter = 1;
    /// <summary>
    /// Remaining hints: three or more are spent directly, while one or two need the rewarded video.
    /// </summary>
    public int HintNumber = 5;


    [Space(10)]
    public List<GameObject> sequinsRotate = new List<GameObject>();
    [Space(10)]
    public List<GameObject> sequinsNoRotate = new List<GameObject>();

    /// <summary>
    /// Filled with played levels until it holds levelNumber - 1 entries, then cleared on the next
    /// advance.
    /// </summary>
    public List<int> lastLevels = new List<int>();

    private string locationsPath = "SymmetryPrefabs/";
    private string itemPrefix = "Lvl (2х2) #";


    /// <summary>
    /// Instantiates the prefab at locationsPath + itemPrefix + index under lvlContainer and
    /// overwrites currentLevelObject, so the most recent call decides which level the later steps
    /// read.
    /// </summary>
    private GameObject LoadLevelByIndex(int lvlIndex)
    {
        levelPrefab = Resources.Load(locationsPath + itemPrefix + lvlIndex, typeof(GameObject)) as GameObject;
        currentLevelObject = NGUITools.AddChild(lvlContainer, levelPrefab);

        return currentLevelObject;
    }

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        sController = SequinsController.I;
        for (int i = 0; i < maxLvlCount; i++)
        {
            lvlIndexes.Add(i);
        }

        Segmenting.I.SetTexture(null, 1, side1Color);
        Segmenting.I.SetTexture(null, 0, side2Color);
        // Number of levels in this set, read from PlayerPrefs; with no stored key it is 0.
        levelNumber = PlayerPrefs.GetInt("LevelNumber");
        if (PlayerPrefs.HasKey("Training"))
        {
            // Random.Range with ints excludes its upper bound, so r runs from 1 to Count - 1 and
            // the first entry, which holds 0, is never drawn. The drawn entry leaves the pool, so
            // no level comes twice in a set.
            int r = Random.Range(1, lvlIndexes.Count);
            currentLevel = lvlIndexes[r];
            lvlIndexes.RemoveAt(r);
        }
        else
        {
            // No "Training" key yet: the training prefab 0 is loaded and kept in trainingLevel,
            // level 1 follows and leaves the pool, and HintWasUsed starts true, so no hint is
            // allowed on the first level.
            HintWasUsed = true;
            currentLevel = 1;
            lvlIndexes.RemoveAt(1);
            trainingLevel = LoadLevelByIndex(0);
        }

        // Loaded after the training prefab, so currentLevelObject refers to this level and not the
        // training one.
        LoadLevelByIndex(currentLevel);
        levelLable.text = "level " + levelCounter + "/" + levelNumber;

        // UpdateSequins fills the lists at one second and CheckWin reads them at two; if the check
        // ran first, it would see empty lists.
        Invoke("UpdateSequins", 1);
        sController.RotateAllDown();

        Invoke("CheckWin", 2);

        Segmenting.I.pattern = Segmenting.Pattern.mini;
        Segmenting.I.Change();
    }

    public void UpdateSequins()
    {
        // Builds the flip and keep lists: every sequin starts in sequinsNoRotate (CheckExist skips
        // duplicates), then each sequin near a marker point is moved to sequinsRotate.
        points = currentLevelObject.GetComponent<SymmetryLevel>().points;
        for (int i = 0; i < sController.objs.Count; i++)
        {
            if (!CheckExist(sController.objs[i], sequinsNoRotate))
            {
                sequinsNoRotate.Add(sController.objs[i]);
            }
        }

        for (int j = 0; j < points.Count; j++)
        {
            // Marker points live in the NGUI camera's space, so each is projected to screen
            // coordinates and then back into the main camera's world, with z forced to the
            // sequins' plane.
            Vector3 pointPos = mainCam.ScreenToWorldPoint(UICam.GetComponent<Camera>().WorldToScreenPoint(points[j].position));
            pointPos.z = z;
            for (int k = 0; k < sController.objs.Count; k++)
            {
                // Matching radius of 0.3 world units; a sequin near two points is added to
                // sequinsRotate once per point.
                if (Vector3.Distance(sController.objs[k].transform.position, pointPos) < 0.3f)
                {
                    sequinsRotate.Add(sController.objs[k]);
                    sequinsNoRotate.Remove(sController.objs[k]);
                }
            }
        }


        winDialog.SetActive(false);
    }

    /// <summary>
    /// Debug helper that moves the sphere onto points[pointIndex], steps pointIndex through the
    /// level's child count with wrap-around, and re-invokes itself every second.
    /// </summary>
    private void UpdateSpherePosition()
    {
        Debug.Log("num: " + pointIndex);
        Vector3 pointPos = mainCam.ScreenToWorldPoint(UICam.GetComponent<Camera>().WorldToScreenPoint(points[pointIndex].transform.position));
        pointPos.z = z;
        sphere.transform.position = pointPos;
        if (pointIndex < currentLevelObject.transform.childCount - 1)
        {
            pointIndex++;
        }
        else
        {
            pointIndex = 0;
        }

        Invoke("UpdateSpherePosition", 1);
    }

    private bool CheckSymmetry()
    {
        // Counts a sequin as flipped when the z component of its rotation quaternion is above 0.1.
        int flipped = 0;
        int rotateCount = sequinsRotate.Count;
        int noRotateCount = sequinsNoRotate.Count;
        foreach (GameObject obj in sequinsRotate)
        {
            if (obj.transform.rotation.z > 0.1f)
            {
                flipped++;
            }
        }

        int wronglyFlipped = 0;
        foreach (GameObject obj in sequinsNoRotate)
        {
            if (obj.transform.rotation.z > 0.1f)
            {
                wronglyFlipped++;
            }
        }

        // Win needs at least 90% of targets flipped and at most 30% of the rest, both floored; for
        // example 20 targets and 50 others need flipped >= 18 and wronglyFlipped <= 15. With empty
        // lists both bounds are 0.
        if (flipped >= Mathf.FloorToInt(rotateCount / 100f * 90f) && wronglyFlipped <= Mathf.FloorToInt(noRotateCount / 100f * 30f))
        {
            return true;
        }

        return false;
    }

    private bool CheckExist(GameObject obj, List<GameObject> list)
    {
        foreach(GameObject o in list)
        {
            if(o == obj)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Self-rescheduling poll: it only acts while play is true and then clears play, so one win is
    /// handled once; the set's last level shows congratsDialog, any other shows winDialog.
    /// </summary>
    private void CheckWin()
    {
        if (CheckSymmetry() && play)
        {
            play = false;
            if (levelCounter == levelNumber)
            {
                congratsDialog.SetActive(true);
            }
            else
            {
                if (!PlayerPrefs.HasKey("Training"))
                {
                    // The first win stores the "Training" key and hides the training prefab, so
                    // later Start calls skip training.
                    PlayerPrefs.SetInt("Training", 1);
                    trainingLevel.SetActive(false);
                }
                winDialog.SetActive(true);
            }
            // Stops sequin input until NextLevel enables it again.
            SequinsController.I.enabled = false;
        }
        // Re-invoked every time, so the loop never ends by itself; NextLevel cancels it before
        // starting a new one.
        Invoke("CheckWin", 1);
    }

    public void NextLevel()
    {
        if(levelCounter == levelNumber)
        {
            // At the end of the set, marks the item named by "CurrentLockItem" as unlocked and
            // stores the Symmetry menu state; no new level is loaded here.
            PlayerPrefs.SetInt("lockitem_" + PlayerPrefs.GetInt("CurrentLockItem"), 1);
            PlayerPrefs.SetInt("MenuState", (int)Game.MenuState.Symmetry);
            
        }
        else
        {
            if (lastLevels.Count < levelNumber - 1)
            {
                lastLevels.Add(currentLevel);
            }
            else
            {
                lastLevels.Clear();
            }
            // Same draw as in Start; the old level object is destroyed before the new one replaces
            // currentLevelObject.
            int r = Random.Range(1, lvlIndexes.Count);
            currentLevel = lvlIndexes[r];
            lvlIndexes.RemoveAt(r);
            Object.Destroy(currentLevelObject);
            LoadLevelByIndex(currentLevel);
            HintWasUsed = false;
            levelCounter++;
            levelLable.text = "level " + levelCounter + "/" + levelNumber;
            bgTween.ResetToBeginning();
            bgTween.enabled = true;
            dialogTween.ResetToBeginning();
            dialogTween.enabled = true;
            winDialog.SetActive(false);
            sequinsRotate.Clear();
            sequinsNoRotate.Clear();
            // Cancels the running CheckWin loop so that only one loop runs after the restart
            // below.
            CancelInvoke("CheckWin");
            Invoke("UpdateSequins", 1);
            Invoke("CheckWin", 2);
            SequinsController.I.RotateAllDown();
            SequinsController.I.enabled = true;
            play = true;
        }
        SequinsController.I.ClearFingers();
    }

    private bool AlreadyWas(int level)
    {
        foreach(int l in lastLevels)
        {
            if(l == level)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowHint()
    {
        if (HintNumber > 0)
        {
            // With HintNumber 5, direct hints take it 5→4→3→2; at 2 and 1 the ad dialog opens
            // instead, and at 0 nothing happens.
            if(HintNumber >= 3)
            {
                if (!HintWasUsed)
                {
                    HintWasUsed = true;
                    HintNumber--;
                    hintLabel.text = HintNumber.ToString();

                    // Index 0 is skipped; every other child sprite of the level is made fully
                    // opaque to reveal the pattern.
                    for (int i = 1; i < currentLevelObject.transform.childCount; i++)
                    {
                        UI2DSprite s = currentLevelObject.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>();
                        Color c = s.color;
                        c.a = 1f;
                        s.color = c;
                    }
                }
            }
            else if (!HintWasUsed)
            {
                hintDialog.SetActive(true);
            }
        }
    }

    public void ShowHintWithAd()
    {
        if(HintNumber > 0 && HintNumber < 3 && !HintWasUsed)
        {     
            // Subscribed once however often the ad is asked for; GiveHints removes itself from the
            // event, so each shown video grants one hint.
            AdMob.OnRewardedVideoShown -= GiveHints;
            AdMob.OnRewardedVideoShown += GiveHints;
            RewardedVideoController.Instance.ShowVideoBanner();        
        }
    }

    private void GiveHints()
    {
        for (int i = 1; i < currentLevelObject.transform.childCount; i++)
        {
            UI2DSprite s = currentLevelObject.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>();
            Color c = s.color;
            c.a = 1f;
            s.color = c;
        }
        hintDialog.SetActive(false);
        // The rewarded path also spends a hint, so the count can reach 0.
        HintNumber--;
        hintLabel.text = HintNumber.ToString();
        HintWasUsed = true;
        AdMob.OnRewardedVideoShown -= GiveHints;
    }

    public void CloseHintDialog()
    {
        hintDialog.SetActive(false);
    }

    void OnDestroy()
    {
        // A video asked for but never shown leaves GiveHints on the static event.
        AdMob.OnRewardedVideoShown -= GiveHints;
    }
}
