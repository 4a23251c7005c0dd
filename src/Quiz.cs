/*
 * Runs one quiz round: a picture is hidden under flippable sequins, the player reveals it in up to
 * three touch rounds and picks its name from shuffled answers. Start reads the mode, level and
 * attempts from PlayerPrefs and builds the level with UpdateLevel. Update counts flipped sequins,
 * runs the reveal sweep after a right answer and ticks the lock timer. Wrong answers spend
 * attempts; at zero, Lose locks the mode for delay seconds unless a rewarded video restores it.
 * Most stored keys are built from the QuizMode string, so each mode keeps its own attempts, timer,
 * ad count and progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Quiz : MonoBehaviour
{
    public static Quiz I;

    /// <summary>
    /// Wrong answers left; Start replaces this with the stored count or 5, and the bar shows one
    /// fifth per attempt.
    /// </summary>
    public int attempts = 3;
    public LvlType currentLvlType;
    public List<LvlType> lvlType;
    public int currentType = 0;
    public int currentLevel = 0;
    public bool available = true;
    /// <summary>
    /// Lock length in seconds after a loss; 3600 is one hour, measured from the stored loss time.
    /// </summary>
    public int delay = 3600;

    public int maxSequins;
    public int counterSequins = 0;
    /// <summary>
    /// Finger lifts in the current level, from 0 to 3; an answer counts only above 0, and the stars
    /// are 4 minus this.
    /// </summary>
    public int counterTouches = 0;

    private GameObject levelPrefab;
    private GameObject currentLevelObject;

    public Image lvlImage;

    public GameObject bg;

    private SequinsController sController;

    public int stars = 0;
    public int numAd = 0;

    private string locationsPath = "QuizPrefabs/";
    private string itemPrefix = "QuizCategory";

    public Sprite[] attemptsSprites;

    [Header("UI")]
    public UILabel[] answers;
    public UILabel levelLable;

    public GameObject winDialog;
    public GameObject[] winStars;
    public TweenAlpha bgTween;
    public TweenScale dialogTween;

    public GameObject congratsDialog;
    public GameObject[] congratsStars;
    public TweenAlpha congratsbgTween;
    public TweenScale congratsdialogTween;

    public GameObject losebg;
    public UIButton attemptsObj;
    public UILabel attemptsLabel;
    public UILabel attemptsTime;
    public UI2DSprite adSprite;

    public int seconds;
    public int day;
    public float timer;

    private DateTime currentDate;
    private DateTime savedDate;
    private TimeSpan difference;

    public GameObject loseGlow;
    public TweenAlpha glowTween;

    public GameObject attemptsDialogAd;

    public Color side1Color;
    public Color side2Color;

    private float sweepHeight;
    private bool rotate;
    /// <summary>
    /// Which dialog the sweep ends with: 1 is the win dialog, 2 the category-finished dialog, 0
    /// none.
    /// </summary>
    private int state;


    private void LoadLevelByIndex(int lvlIndex)
    {
        // Loads QuizPrefabs/QuizCategory plus the index, for example QuizCategory3 for type 3,
        // only to read its level list; a missing resource leaves levelPrefab null and the next
        // line throws.
        levelPrefab = Resources.Load(locationsPath + itemPrefix + lvlIndex, typeof(GameObject)) as GameObject;
        currentLvlType = levelPrefab.GetComponent<QuizLevelHelper>().currentLvlType;
    }

    /// <summary>
    /// Level indexes chosen as wrong answers in UpdateLevel; Same reads them to keep the choices
    /// distinct.
    /// </summary>
    public List<int> lastIndexes = new List<int>();

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        // Switches the shared segmenting to the mini pattern before any texture is set on it.
        Segmenting.I.pattern = Segmenting.Pattern.mini;
        Segmenting.I.Change();
        sController = SequinsController.I;

        // Timer state is only checked when the mode is stored as unavailable or has no record,
        // before the attempts are read, so a finished cooldown's restored attempts count.
        if (PlayerPrefs.GetInt("Available" + PlayerPrefs.GetString("QuizMode")) == 0 || !PlayerPrefs.HasKey("Available" + PlayerPrefs.GetString("QuizMode")))
        {
            CheckLastTimeOnStart();
        }

        if (PlayerPrefs.HasKey("Attempts" + PlayerPrefs.GetString("QuizMode")))
        {
            attempts = PlayerPrefs.GetInt("Attempts" + PlayerPrefs.GetString("QuizMode"));
        }
        else
        {
            attempts = 5;
        }

        attemptsLabel.text = attempts.ToString();
        // Five attempts fill the bar (0.2 × 5 = 1); three fill 0.6.
        attemptsObj.GetComponent<UI2DSprite>().fillAmount = 0.2f * attempts;

        // QuizLevel packs the level number times ten plus the type: 37 gives currentLevel 3 - 1 =
        // 2 and currentType 7, so types are one digit.
        int loadValue = PlayerPrefs.GetInt("QuizLevel");
        currentLevel = loadValue / 10 - 1;
        currentType = loadValue % 10;

        LoadLevelByIndex(currentType);
        // Index 1 gets no texture and side1Color; UpdateLevel later gives index 0 the level
        // picture.
        Segmenting.I.SetTexture(null, 1, side1Color);
        UpdateLevel();

        // numAd is read before CloseLevel, which offers the video while skips are left.
        numAd = PlayerPrefs.GetInt("NumAd" + PlayerPrefs.GetString("QuizMode"));
        // available is false here when CheckLastTimeOnStart found the lock still running, so the
        // level opens locked.
        if (!available)
        {
            CloseLevel();
        }
    }

    void Update()
    {
        // Each sequin is counted once per level when its rotation's z component is non-negative;
        // lastRotate remembers counted ones, and UpdateLevel clears it.
        for (int i = 0; i < sController.objs.Count; i++)
        {
            if (sController.objs[i].transform.rotation.z >= 0 && !ExistInList(sController.objs[i], lastRotate))
            {
                counterSequins++;
                lastRotate.Add(sController.objs[i]);
            }
        }

        // Once maxSequins are flipped while fingers are down, flipping stops; lifting all fingers
        // after any flip stops it too and ends the round.
        if (counterSequins >= maxSequins && sController.fingers.Count > 0)
        {
            sController.canRotate = false;
        }

        if (counterSequins > 0 && sController.fingers.Count == 0)
        {
            sController.canRotate = false;
        }

        // Each lift of the fingers counts as one touch; after the third, flipping stays off, so
        // at most three rounds of flipping happen.
        if (sController.canRotate == false && sController.fingers.Count == 0 && counterTouches <= 2 && available)
        {
            if (counterTouches < 2)
            {
                sController.canRotate = true;
            }
            counterSequins = 0;
            counterTouches++;
        }

        // While locked, the elapsed time since savedDate is recomputed each frame for the
        // countdown.
        if (!available)
        {
            currentDate = DateTime.Now;
            difference = currentDate.Subtract(savedDate);
            UpdateTimer();
        }
        if (rotate == true)
        {
            // sweepHeight eases toward 200 px above the screen top by a tenth of the gap per
            // frame: with a 1000 px camera and a start of 200, the first frame gives 300.
            sweepHeight = Mathf.Lerp(sweepHeight,SequinsController.I.cam.pixelHeight + 200f, 0.1f);

            // For every sequin a look rotation toward the sweep line's world y is built, but only
            // its z is kept, with y set to 1 plus a random ±0.2.
            foreach (GameObject o in SequinsController.I.objs)
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main,
                    new Vector2(SequinsController.I.cam.pixelWidth / 2, sweepHeight),
                    SequinsController.I.cam, out SequinsController.I.mainPos);

                Quaternion rot = Quaternion.LookRotation(new Vector3(o.transform.position.x, SequinsController.I.mainPos.y, o.transform.position.z-0.2f) - o.transform.position, Vector3.up);
                rot = new Quaternion(0f, 1+UnityEngine.Random.Range(-0.2f, 0.2f), rot.z, 0f);
                o.transform.rotation = rot;
            }

            SequinsController.I.CheckActive();

            // The sweep ends at four fifths of the screen height, 800 of 1000 px, before the
            // target is reached, and the chosen dialog opens one second later.
            if (sweepHeight >= SequinsController.I.cam.pixelHeight - (SequinsController.I.cam.pixelHeight / 5))
            {
                rotate = false;
                if (state == 1)
                {
                    Invoke("ShowWinDialog", 1f);
                }
                else if (state == 2)
                {
                    Invoke("ShowCongratsDialog", 1f);
                }
                state = 0;
            }
        }
    }

    private List<GameObject> lastRotate = new List<GameObject>();

    /// <summary>
    /// Resets the board for currentLevel: answer colliders and buttons come back on, finger state
    /// and counted sequins are cleared, answers are refilled, the level picture goes under the
    /// sequins, all sequins turn down, and the win tweens are rewound with their stars hidden.
    /// </summary>
    public void UpdateLevel()
    {
        foreach (UILabel answer in answers)
        {
            answer.transform.parent.GetComponent<BoxCollider>().enabled = true;
        }

        sController.ClearFingers();
        EnableAnswerButtons();
        lastRotate.Clear();

        levelLable.text = "level " + (currentLevel + 1) + "/" +
                          currentLvlType.lvl.Count;
        lastIndexes = new List<int>();
        // The right name goes to a random slot, and the other slots among the first four get
        // distinct names of other levels; answers needs at least four labels and the level list at
        // least four entries, or the do-while never ends.
        int correct = UnityEngine.Random.Range(0, answers.Length);
        answers[correct].text = currentLvlType.lvl[currentLevel].name;
        int randomIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i != correct)
            {
                do
                {
                    randomIndex = UnityEngine.Random.Range(0, currentLvlType.lvl.Count);
                } while ((randomIndex == currentLevel) ||
                        Same(randomIndex));

                lastIndexes.Add(randomIndex);
                answers[i].text = currentLvlType.lvl[randomIndex].name;
            }
        }

        Segmenting.I.SetTexture(currentLvlType.lvl[currentLevel], 0, side2Color);
        counterSequins = 0;
        counterTouches = 0;
        sController.enabled = true;
        sController.canRotate = true;
        sController.RotateAllDown();
        bgTween.ResetToBeginning();
        bgTween.enabled = true;
        dialogTween.ResetToBeginning();
        dialogTween.enabled = true;
        winDialog.SetActive(false);
        for (int i = 0; i < winStars.Length; i++)
        {
            winStars[i].SetActive(false);
        }

        // Records this level and type with the current stars value if no entry exists yet.
        SaveStars();
    }

    public void CheckAnswer(string label, GameObject button)
    {
        // Taps before the first touch round count neither as right nor wrong.
        if (label == currentLvlType.lvl[currentLevel].name && counterTouches > 0)
        {
            // The last level of the type finishes the category instead of moving to the next
            // level.
            if (currentLevel >= currentLvlType.lvl.Count - 1)
            {
                FinnishCategory();
            }
            else
            {
                Win();
            }
            // Win and FinnishCategory have already incremented currentLevel, so the mode's
            // progress key stores levels completed: solving index 2 stores 3, and only a higher
            // value replaces the old one.
            if (PlayerPrefs.HasKey(PlayerPrefs.GetString("QuizMode")) && PlayerPrefs.GetInt(PlayerPrefs.GetString("QuizMode")) < currentLevel)
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetString("QuizMode"), currentLevel);
            }
            else if (!PlayerPrefs.HasKey(PlayerPrefs.GetString("QuizMode")))
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetString("QuizMode"), currentLevel);
            }


            // The tapped button hides whether the answer was right or wrong, so the same name
            // can't be picked twice.
            button.SetActive(false);
        }
        else if (counterTouches > 0)
        {
            // With 2 or more attempts left, a wrong answer costs one and flashes the glow; the
            // last one drops attempts to 0 and locks the mode through Lose.
            if (attempts > 1)
            {
                attempts--;
                PlayerPrefs.SetInt("Attempts" + PlayerPrefs.GetString("QuizMode"),attempts);
                attemptsLabel.text = attempts.ToString();
                attemptsObj.GetComponent<UI2DSprite>().fillAmount = 0.2f * attempts;
                PlayGlowTween();
            }
            else
            {
                attempts--;
                adSprite.gameObject.SetActive(false);
                attemptsLabel.gameObject.SetActive(false);
                Lose();
                PlayerPrefs.SetInt("Attempts" + PlayerPrefs.GetString("QuizMode"), attempts);
            }
            button.SetActive(false);
        }
    }

    /// <summary>
    /// Disables answer taps, starts the sweep that ends in the win dialog, and shows 4 minus
    /// counterTouches stars: one touch round gives 3, three give 1.
    /// </summary>
    private void Win()
    {
        foreach (UILabel answer in answers)
        {
            answer.transform.parent.GetComponent<BoxCollider>().enabled = false;
        }
        state = 1;
        sweepHeight = SequinsController.I.cam.pixelHeight / 5;
        rotate = true;
        stars = 4 - counterTouches;
        for (int i = 0; i < stars; i++)
        {
            winStars[i].SetActive(true);
        }

        // The first SaveStars stores this level's stars; after currentLevel moves on, the second
        // writes a zero-star entry for the next level if it has none.
        SaveStars();
        
        stars = 0;
        sController.canRotate = false;
        currentLevel++;
        SaveStars();
    }

    void ShowWinDialog()
    {
        winDialog.SetActive(true);
    }
    void ShowCongratsDialog()
    {
        congratsDialog.SetActive(true);
    }

    /// <summary>
    /// Like Win, but the sweep ends in the congratulations dialog with its stars, and currentLevel
    /// then points past the last level.
    /// </summary>
    private void FinnishCategory()
    {
        state = 2;
        sweepHeight = SequinsController.I.cam.pixelHeight / 5;
        rotate = true;
        stars = 4 - counterTouches;
        for (int i = 0; i < stars; i++)
        {
            congratsStars[i].SetActive(true);
        }

        SaveStars();

        sController.canRotate = false;
        currentLevel++;
    }

    /// <summary>
    /// Locks the mode. It stores the loss time as the cooldown start, shows the lock screen, and
    /// saves the ad count and an Available flag of 0 that Start and the category tile read.
    /// </summary>
    private void Lose()
    {
        sController.canRotate = false;
        losebg.SetActive(true);
        available = false;
        UpdateLastTime();
        CloseLevel();
        PlayerPrefs.SetInt("NumAd" + PlayerPrefs.GetString("QuizMode"), numAd);
        PlayerPrefs.SetInt("Available" + PlayerPrefs.GetString("QuizMode"), 0);

        attemptsObj.GetComponent<UI2DSprite>().fillAmount = 0f;
    }

    /// <summary>
    /// The time is stored as DateTime.ToBinary text under the mode name plus Time, and savedDate is
    /// set so the running countdown starts at delay.
    /// </summary>
    public void UpdateLastTime()
    {
        currentDate = DateTime.Now;
        PlayerPrefs.SetString(PlayerPrefs.GetString("QuizMode") + "Time", currentDate.ToBinary().ToString());

        savedDate = currentDate;
    }

    private void UpdateTimer()
    {
        if (!available)
        {
            // Remaining lock seconds: with delay 3600 and 600 s elapsed, 3000 are shown; at zero
            // the mode unlocks and ad skips refill to 2.
            float seconds = (delay) - (float)difference.TotalSeconds;
            if (seconds > 0)
            {
                attemptsTime.text = "Free in: " + RewardedVideoController.SecondsToTime(seconds);
            }
            else
            {
                LevelOn();
                numAd = 2;
                PlayerPrefs.SetInt("NumAd" + PlayerPrefs.GetString("QuizMode"), numAd);
            }
        }
    }

    /// <summary>
    /// Unlocks in place: answer buttons and the attempts label come back, the timer and ad icon
    /// hide, five attempts are stored, and UpdateLevel rebuilds the level.
    /// </summary>
    private void LevelOn()
    {
        foreach (UILabel answer in answers)
        {
            answer.transform.parent.gameObject.SetActive(true);
        }
        losebg.SetActive(false);
        attemptsLabel.gameObject.SetActive(true);
        available = true;
        attemptsTime.gameObject.SetActive(false);
        adSprite.gameObject.SetActive(false);

        attempts = 5;
        PlayerPrefs.SetInt("Attempts" + PlayerPrefs.GetString("QuizMode"), attempts);
        attemptsLabel.text = attempts.ToString();
        attemptsObj.GetComponent<UI2DSprite>().fillAmount = 0.2f * attempts;

        UpdateLevel();
    }

    /// <summary>
    /// On scene start, a stored loss time at least delay old unlocks the mode, resets its attempts
    /// to 5 and refills a used-up ad count to 2, while a younger one keeps it locked. Without a
    /// stored time, available keeps its current value.
    /// </summary>
    void CheckLastTimeOnStart()
    {
        currentDate  = DateTime.Now;
        if (PlayerPrefs.HasKey(PlayerPrefs.GetString("QuizMode") + "Time"))
        {
            Int64 temp = Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefs.GetString("QuizMode") + "Time"));

            savedDate = DateTime.FromBinary(temp);

            if (savedDate != currentDate)
            {
                difference = currentDate.Subtract(savedDate);

                if (difference.TotalSeconds >= delay)
                {
                    available = true;
                    PlayerPrefs.SetInt("Available" + PlayerPrefs.GetString("QuizMode"), 1);
                    PlayerPrefs.SetInt("Attempts" + PlayerPrefs.GetString("QuizMode"), 5);

                    if (PlayerPrefs.HasKey("NumAd" + PlayerPrefs.GetString("QuizMode")) && PlayerPrefs.GetInt("NumAd" + PlayerPrefs.GetString("QuizMode")) == 0)
                    {
                        PlayerPrefs.SetInt("NumAd" + PlayerPrefs.GetString("QuizMode"), 2);
                    }
                }
                else
                {
                    available = false;
                }
            }
        }
    }

    /// <summary>
    /// The ad offer opens only while locked with ad skips left.
    /// </summary>
    public void GiveAttempsForAd()
    {
        if (!available && numAd > 0)
        {
            attemptsDialogAd.SetActive(true);
        }
    }

    public void GiveYes()
    {
        // GiveAttemps is subscribed before the video shows and removes itself when it runs, so one
        // finished video unlocks once.
        AdMob.OnRewardedVideoShown += GiveAttemps;
        RewardedVideoController.Instance.ShowVideoBanner();
    }

    public void GiveNo()
    {
        attemptsDialogAd.SetActive(false);
    }


    private void GiveAttemps()
    {
        LevelOn();
        AdMob.OnRewardedVideoShown -= GiveAttemps;
        attemptsDialogAd.SetActive(false);
        // Each rewarded unlock spends one ad skip, stored per mode; at 0, CloseLevel no longer
        // shows the ad icon.
        numAd--;
        PlayerPrefs.SetInt("NumAd" + PlayerPrefs.GetString("QuizMode"), numAd);
        PlayerPrefs.SetInt("Available" + PlayerPrefs.GetString("QuizMode"), 1);

        attemptsObj.GetComponent<UI2DSprite>().fillAmount = 1f;
    }

    /// <summary>
    /// Shows the lock screen and stops flipping; with ad skips left the countdown and ad icon show,
    /// otherwise the countdown and the attempts count.
    /// </summary>
    private void CloseLevel()
    {
        losebg.SetActive(true);
        attemptsLabel.gameObject.SetActive(false);
        if (numAd > 0)
        {
            attemptsTime.gameObject.SetActive(true);
            adSprite.gameObject.SetActive(true);
        }
        else
        {
            attemptsLabel.text = attempts.ToString();
            attemptsLabel.gameObject.SetActive(true);
            attemptsTime.gameObject.SetActive(true);
        }
        sController.canRotate = false;
    }

    private void PlayGlowTween()
    {
        glowTween.ResetToBeginning();
        glowTween.enabled = true;
        loseGlow.SetActive(true);
    }

    private void EnableAnswerButtons()
    {
        foreach (UILabel answer in answers)
        {
            answer.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The key joins the level number and type as text: currentLevel 0 and type 3 give Stars13. It
    /// writes only when no entry exists or stars beats it, and then resets the matching State key
    /// to 0.
    /// </summary>
    public void SaveStars()
    {
        if (!PlayerPrefs.HasKey("Stars" + int.Parse((currentLevel + 1) + "" + (currentType)).ToString()) ||
            PlayerPrefs.GetInt("Stars" + int.Parse((currentLevel + 1) + "" + (currentType)).ToString()) < stars)
        {
            PlayerPrefs.SetInt("Stars" + int.Parse((currentLevel + 1) + "" + (currentType)).ToString(), stars);
            PlayerPrefs.SetInt("State" + int.Parse((currentLevel + 1) + "" + (currentType)).ToString(), 0);
        }
    }



    /// <summary>
    /// Linear check of whether index is already among the chosen wrong answers.
    /// </summary>
    private bool Same(int index)
    {
        foreach (var lastIndex in lastIndexes)
        {
            if (lastIndex == index)
            {
                return true;
            }
        }
        return false;
    }

    private bool ExistInList(GameObject obj, List<GameObject> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == obj)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both exits store the quiz menu state and this level's stars before loading Main; this one
    /// also sets ModeToggle to 1.
    /// </summary>
    public void SaveModeAndGoToMain()
    {
        PlayerPrefs.SetInt("ModeToggle", 1);
        PlayerPrefs.SetInt("MenuState", (int)Game.MenuState.Quiz);
        SaveStars();
        SceneManager.LoadScene("Main");
    }

    public void SaveModeAndGoToMainCategories()
    {
        PlayerPrefs.SetInt("MenuState", (int)Game.MenuState.Quiz);
        SaveStars();
        SceneManager.LoadScene("Main");
    }
}
