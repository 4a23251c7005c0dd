using TalleTix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main game script
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Main game state
    /// </summary>
    public enum MenuState
    {
        Menu, Main, Make, Game, Photo, Painter, Symmetry, Quiz
    }

    /// <summary>
    /// Menu game state
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Values are saved as ints under "MenuMode", so reordering these members changes which
        /// menu a saved value reopens.
        /// </summary>
        Hard, Easy, Make, Quiz
    }

    /// <summary>
    /// Painter state
    /// </summary>
    public enum PaintSide { First, Second }

    /// <summary>
    /// Photo state
    /// </summary>
    public enum PhotoMode
    {
        Camera,
        ViewPhoto
    }


    /// <summary>
    /// Game mode for quiz
    /// </summary>
    public enum QuizMode
    {
        /// <summary>
        /// Values are saved by name under "QuizMode" and parsed back by name, so renaming a member
        /// makes older saved values fail to parse.
        /// </summary>
        Auto = 0,
        FootballClub = 1,
        Footwear = 2,
        App = 3,
        FastFood = 4,
        Drinks = 5,
        Clothes = 6,
        Computers = 7,
        Appilances = 8,
        Products =9
    }

    /// <summary>
    /// Set in Awake, so other scripts can use it from their own Start but not from their Awake.
    /// </summary>
    public static Game I;
    [Header("Main menu objects")]
    /// <summary>
    /// Main menu only objects
    /// </summary>
    public GameObject[] mainMenuObjs;
    public GameObject[] rateAndMore;
    /// <summary>
    /// Game objects
    /// </summary>
    [Header("Game objects")]
    public GameObject[] gameObjs;
    /// <summary>
    /// Menu objects
    /// </summary>
    [Header("Menu objects")]
    public GameObject[] menuObjs;
    /// <summary>
    /// Make menu objects
    /// </summary>
    [Header("Make menu objects")]
    public GameObject[] makeMenuObjs;
    /// <summary>
    /// Photo menu objects
    /// </summary>
    [Header("Photo menu objects")]
    public GameObject[] photoMenuObjs;
    /// <summary>
    /// Painter menu objects
    /// </summary>
    [Header("Paint menu objects")]
    public GameObject[] paintMenuObjs;
    /// <summary>
    /// Symmetry item objects
    /// </summary>
    [Header("Symmetry objects")]
    public GameObject[] symmetryObjs;
    [Header("Cameras")]
    public Camera[] cams;
    public GameObject UICam;
    [Header("Hard menu")]
    /// <summary>
    /// Rubric on hard menu
    /// </summary>
    public UI2DSprite hardButton;
    /// <summary>
    /// Sprites for hard menu rubric
    /// </summary>
    public Sprite[] hardButtonStrites;
    /// <summary>
    /// Grid of hard mode
    /// </summary>
    public GameObject hardGrid;
    [Header("Easy menu")]
    /// <summary>
    /// Rubric on easy menu
    /// </summary>
    public UI2DSprite easyButton;
    /// <summary>
    /// Sprites for easy menu rubric
    /// </summary>
    public Sprite[] easyButtonStrites;
    /// <summary>
    /// Grid for easy mode
    /// </summary>
    public GameObject easyGrid;
    [Header("Make menu")]
    /// <summary>
    /// Ruric on make menu
    /// </summary>
    public UI2DSprite makeButton;
    /// <summary>
    /// Sprites for make menu rubric
    /// </summary>
    public Sprite[] makeButtonStrites;
    /// <summary>
    /// Grid for makemode
    /// </summary>
    public GameObject makeGrid;
    /// <summary>
    /// Select color buttons
    /// </summary>
    public GameObject[] selectColorBtns;
    /// <summary>
    /// Color buttons for side 0; selectColorBtns serves side 1 (see Item.UpdateLight).
    /// </summary>
    public GameObject[] selectColorBtns1;
    /// <summary>
    /// Grid resize script for make menu
    /// </summary>
    public GridResizer makeGridResizer;
    [Header("Photo menu")]
    /// <summary>
    /// Texture widget for viewing photo
    /// </summary>
    public GameObject photoTexture;
    /// <summary>
    /// Capture photo button
    /// </summary>
    public GameObject captureButton;
    /// <summary>
    /// Done button for photo
    /// </summary>
    public GameObject captureDoneButton;
    /// <summary>
    /// Cam texture
    /// </summary>
    public GameObject photocamTexture;
    [Header("Paint menu")]
    /// <summary>
    /// Texutre for paint view
    /// </summary>
    public Texture2D paintTexture;
    /// <summary>
    /// Texture for the second painted side; paintTexture holds the first.
    /// </summary>
    public Texture2D paintTexture1;
    /// <summary>
    /// Paint script parent
    /// </summary>
    public GameObject painterScr;
    /// <summary>
    /// Texutre for painting
    /// </summary>
    public GameObject paintView;
    [Header("Quiz menu")]
    /// <summary>
    /// Rubric on quiz menu
    /// </summary>
    public UI2DSprite quizButton;
    /// <summary>
    /// Sprites for quiz menu rubric
    /// </summary>
    public Sprite[] quizButtonStrites;
    /// <summary>
    /// Grid for quiz mode on main menu
    /// </summary>
    public GameObject quizCategoriesGrid;
    /// <summary>
    /// Grids for quiz mode game
    /// </summary>
    public GameObject[] quizLevelsGrids;
    /// <summary>
    /// Regualr game sprites
    /// </summary>
    public Sprite[] regularSprites;
    [Header("Scroll")]
    /// <summary>
    /// Scroll of items in menu
    /// </summary>
    public GameObject scroll;
    public GameObject[] colorScrolls;
    /// <summary>
    /// Offset for scroll after offses
    /// </summary>
    public float scrollOffset;
    [Header("Width slider")]
    /// <summary>
    /// Slider of brush width
    /// </summary>
    public GameObject widthSlider;
    [Header("Menu state")]
    /// <summary>
    /// State of game
    /// </summary>
    public MenuState menuState;
    [Header("Mode")]
    /// <summary>
    /// State of menu
    /// </summary>
    public Mode mode;
    [Header("PhotoMode")]
    public PhotoMode photoMode;
    [Header("PaintSide")]
    public PaintSide paintSide;
    [Header("Quiz mode")]
    /// <summary>
    /// State of quiz mode
    /// </summary>
    public QuizMode quizMode;
    [Header("Texture and color arrays")]
    public Texture2D[] currentTextures;
    /// <summary>
    /// Colors for game
    /// </summary>
    public Color[] colors;
    /// <summary>
    /// Color for second side
    /// </summary>
    public Color[] colors2;
    /// <summary>
    /// Current makemode colors
    /// </summary>
    public int[] currentColors;
    /// <summary>
    /// Grey color
    /// </summary>
    public Color grey;
    [Header("Preset settings")]
    /// <summary>
    /// Settimgs name in preset
    /// </summary>
    public string presetName;
    /// <summary>
    /// Number of presets
    /// </summary>
    public int presetCounter;
    /// <summary>
    /// Prefab of preset item
    /// </summary>
    public GameObject presetUIPrefab;
    /// <summary>
    /// Check if capturing
    /// </summary>
    private bool capturing;
    /// <summary>
    /// Capred screenshot
    /// </summary>
    public Texture2D screenshot;
    /// <summary>
    /// Maked preset
    /// </summary>
    private GameObject makedPreset;
    /// <summary>
    /// Set once the preset screenshot file has been written.
    /// </summary>
    private bool created;
    private bool takeScreenshot;
    private Texture2D photo;
    /// <summary>
    /// Screen height the sequins turn toward while the painter sweep runs
    /// </summary>
    private float sweepHeight;

    /// <summary>
    /// While true, Update sweeps the sequins up during the second painter pass.
    /// </summary>
    public bool rotate;
    /// <summary>
    /// check for processing process
    /// </summary>
    private bool isProcessing;

    private void Awake()
    {
        I = this;
    }

    void Start()
    {
        // Restores the last chosen quiz category; SaveMode writes this key.
        if (PlayerPrefs.HasKey("QuizMode"))
        {
            quizMode = PlayerPrefs.GetString("QuizMode").ParseEnum<QuizMode>();
        }

        // The start menu always shows colors[1] on side 1 and colors[6] on side 0, and switches
        // the pattern away from pat 1.
        if (menuState == MenuState.Menu)
        {
            Segmenting.I.SetTexture(null, 1, colors[1]);
            Segmenting.I.SetTexture(null, 0, colors[6]);
            if (Segmenting.I.pat == 1)
                Segmenting.I.ChangePattern();
        }

        if (menuState == MenuState.Main)
        {
            if (Segmenting.I)
            {
                Segmenting.I.ChangePattern();
            }
        }

        if (menuState == MenuState.Make)
        {
            ShowMake();
        }

        if (menuState == MenuState.Painter)
        {
            ShowPainter();
        }

        // -1 means no preset saved yet, so the first save goes to key presetName + "0".
        presetCounter = PlayerPrefs.HasKey("PresetCounter") ? PlayerPrefs.GetInt("PresetCounter") : -1;
    }

    /// <summary>
    /// Update game mode from playerprefs
    /// </summary>
    public void UpdateSelectMode()
    {
        // A nonzero "MenuState" means another scene asked to reopen a menu; it is reset to 0 below
        // so it is used only once. The start menu is left first, as Play does, so that menu shows.
        if (PlayerPrefs.HasKey("MenuState") && PlayerPrefs.GetInt("MenuState") != 0)
        {
            ShowMenu(false);
            ShowMain();
            switch (PlayerPrefs.GetInt("MenuState"))
            {
                // Coming back from Symmetry reopens the picture menus, from Quiz the quiz menu.
                case (int)MenuState.Symmetry:
                    if (PlayerPrefs.HasKey("MenuMode"))
                    {
                        // Mode.Quiz has no case here, so no menu opens for it.
                        switch (PlayerPrefs.GetInt("MenuMode"))
                        {
                            case (int)Mode.Hard:
                                OpenHardMenu();
                                break;
                            case (int)Mode.Easy:
                                OpenEasyMenu();
                                break;
                            case (int)Mode.Make:
                                OpenMakeMenu();
                                break;
                        }
                    }
                    else
                    {
                        OpenHardMenu();
                    }
                    break;
                case (int)MenuState.Quiz:
                    OpenQuizMenu();
                    // "ModeToggle" set to 1 also reopens the last quiz category; it is cleared
                    // first so this happens only once.
                    if (PlayerPrefs.HasKey("ModeToggle") && PlayerPrefs.GetInt("ModeToggle") == 1)
                    {
                        PlayerPrefs.SetInt("ModeToggle", 0);
                        OpenQuizCategory(quizMode.ToString());
                    }
                    break;
            }
            PlayerPrefs.SetInt("MenuState", 0);
        }
        else
        {
            OpenHardMenu();
        }
    }


    private void Update()
    {
        if (rotate)
            if (paintSide == PaintSide.Second)
                if (menuState == MenuState.Painter)
                {
                    // Runs each frame until sweepHeight passes the screen height plus 100. With a
                    // 0.05 lerp toward height + 200 the value closes 5% of the gap per frame, so
                    // it passes +100 in about 14 frames after starting at -100 (gap 300 → 100
                    // needs 0.95^n ≤ 1/3).
                    if (sweepHeight < SequinsController.I.cam.pixelHeight + 100)
                    {
                        // Touch flipping stays off while the sweep runs.
                        SequinsController.I.enabled = false;
                        sweepHeight = Mathf.Lerp(sweepHeight, SequinsController.I.cam.pixelHeight + 200, 0.05f);
                        foreach (var obj in SequinsController.I.objs)
                        {
                            // Convert angle to world point and rotate item
                            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, sweepHeight), SequinsController.I.cam, out SequinsController.I.mainPos);
                            Quaternion head = Quaternion.LookRotation(new Vector3(obj.transform.position.x, SequinsController.I.mainPos.y, obj.transform.position.z - 0.2f) - obj.transform.position, Vector3.up);
                            // Only y and z are kept, with y randomized by ±0.2 and w = 0, which
                            // gives each sequin a slightly different tilt; the result is not
                            // normalized.
                            head = new Quaternion(0, 1 + Random.Range(-0.2f, 0.2f), head.z, 0);
                            obj.transform.rotation = head;
                        }
                        CheckActive();
                    }
                }
    }

    /// <summary>
    /// OffAll resets every rubric and grid before the chosen one is shown, so exactly one picture
    /// grid stays active.
    /// </summary>
    public void OpenHardMenu()
    {
        OffAll();
        hardButton.sprite2D = hardButtonStrites[1];
        hardGrid.SetActive(true);
        mode = Mode.Hard;
        if(SelectGenerator.Instance)
            SelectGenerator.Instance.UpdateItemsAndShow((int)mode);
    }
    public void OpenEasyMenu()
    {
        OffAll();
        easyButton.sprite2D = easyButtonStrites[1];
        easyGrid.SetActive(true);
        mode = Mode.Easy;
        if (SelectGenerator.Instance)
            SelectGenerator.Instance.UpdateItemsAndShow((int)mode);
    }

    public void OpenMakeMenu()
    {
        OffAll();
        makeButton.sprite2D = makeButtonStrites[1];
        makeGrid.SetActive(true);
        mode = Mode.Make;
        // Make mode needs the board primed and the preset items built; ShowMake handles both.
        ShowMake();
    }

    public void OpenPhotoMenu()
    {
        // The webcam starts before the photo objects are shown, so the camera texture has a feed
        // when it appears.
        WebCamHandler.Instance.StartWebCam();
        ShowPhoto();
        menuState = MenuState.Photo;
    }

    public void OpenPainterMenu()
    {
        ShowPainter();
        SetPainterSettings.I.SetColor(colors[8]);
        menuState = MenuState.Painter;
    }

    public void OpenQuizMenu()
    {
        OffAll();
        CloseQuizCategories();
        quizButton.sprite2D = regularSprites[1];
        quizCategoriesGrid.SetActive(true);
        mode = Mode.Quiz;
    }

    public void OpenQuizCategory(string categoryName)
    {
        ResetScroll();
        quizButton.sprite2D = regularSprites[1];
        quizCategoriesGrid.SetActive(false);
        // Throws if categoryName does not parse as a QuizMode, so grid child names must match the
        // enum names.
        quizMode = categoryName.ParseEnum<QuizMode>();
        // Persisted right away so the category survives a scene change (see UpdateSelectMode).
        SaveMode();

        // Used when no category item has a matching name.
        int levelCount = 30;

        for (int i = 0; i < quizCategoriesGrid.transform.childCount; i++)
        {
            var item = quizCategoriesGrid.transform.GetChild(i).GetComponent<QuizCategoryItem>();
            // Matched by GameObject name, so each category child must be named exactly like its
            // QuizMode member.
            if (item.name == quizMode.ToString())
            {
                levelCount = item.numberLevels;
            }
        }

        if (QuizCategorySelect.Instance)
            QuizCategorySelect.Instance.UpdateItemsAndShow((int)quizMode, levelCount);
    }

    public void CloseQuizCategories()
    {
        foreach (var grid in quizLevelsGrids)
        {
            grid.SetActive(false);
        }
    }

    void ResetScroll()
    {
        //Reset Scroll
        scroll.GetComponent<UIScrollView>().ResetPosition();
        //To  fix bug when scroll deformating and becomes uneven
        scroll.GetComponent<UIScrollView>().DisableSpring();
        // Clearing momentum stops a fling from carrying the reset scroll onward.
        scroll.GetComponent<UIScrollView>().currentMomentum = Vector3.zero;
    }

    void OffAll()
    {
        ResetScroll();
        //Just off all grids and revert rubrics
        easyButton.sprite2D = easyButtonStrites[0];
        makeButton.sprite2D = makeButtonStrites[0];
        hardButton.sprite2D = hardButtonStrites[0];
        quizButton.sprite2D = regularSprites[0];

        easyGrid.SetActive(false);
        makeGrid.SetActive(false);
        hardGrid.SetActive(false);
        CloseQuizCategories();
        quizCategoriesGrid.SetActive(false);
    }

    public void ShowGame(bool show = true)
    {
        // Show game objects and hide menu objects
        if (show)
        {
            // menuState is set before the other views are hidden; ShowMake(false) and
            // ShowMain(false) do not change it.
            menuState = MenuState.Game;
            ShowMake(false);
            ShowMain(false);
            Segmenting.I.ChangePattern();
        }
        foreach (var obj in gameObjs)
        {
            obj.SetActive(show);
        }

        // Screen point y = -10 lies just below the screen, so every sequin turns to face downward
        // before the first touch.
        foreach (var obj in SequinsController.I.objs)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, -10), SequinsController.I.cam, out SequinsController.I.mainPos);
            Quaternion head = Quaternion.LookRotation(new Vector3(obj.transform.position.x, SequinsController.I.mainPos.y, obj.transform.position.z - 0.2f) - obj.transform.position, Vector3.up);
            head = new Quaternion(0, 1 + Random.Range(-0.2f, 0.2f), head.z, 0);
            obj.transform.rotation = head;
        }
        CheckActive();
    }

    public void ShowMake(bool show = true)
    {
        // Show Maked items
        if (show)
        {
            // Fresh two-element arrays, index 0 and 1 for the two sides; Item writes into them and
            // SaveMakedColor reads them.
            currentTextures = new Texture2D[2];
            currentColors = new int[2];
            Segmenting.I.ChangePattern();
            // Preset items are built only once per MakeGenerator lifetime.
            if (!MakeGenerator.Instance.generated)
            {
                MakeGenerator.Instance.generated = true;
                MakeGenerator.Instance.UpdateMakeItems();
            }
            foreach (var obj in SequinsController.I.objs)
            {
                // Aims at the screen centre, and the -0.4 z offset gives a steeper tilt than the
                // -0.2 used elsewhere.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, SequinsController.I.cam.pixelHeight / 2), SequinsController.I.cam, out SequinsController.I.mainPos);
                Quaternion head = Quaternion.LookRotation(new Vector3(obj.transform.position.x, SequinsController.I.mainPos.y, obj.transform.position.z - 0.4f) - obj.transform.position, Vector3.up);
                head = new Quaternion(0, 1 + Random.Range(-0.2f, 0.2f), head.z, 0);
                obj.transform.rotation = head;
            }
            CheckActive();
        }
    }

    public void SMain()
    {
        // Opening make, then easy, then hard primes all three grids and leaves hard selected,
        // since each call runs OffAll.
        ShowMain(true);
        OpenMakeMenu();
        OpenEasyMenu();
        OpenHardMenu();
        if (AdMob.Instance)
            AdMob.Instance.ShowInterstitialBanner();
    }

    public void ShowMain(bool show = true)
    {
        if (show)
        {
            menuState = MenuState.Main;
            // Hides the game and make views without switching the mode grid; the switch below then
            // reopens the grid for the current mode.
            ShowGame(false);
            ShowMake(false);
            SequinsController.I.ClearFingers();
            Segmenting.I.ChangePattern();
        }
        foreach (var obj in menuObjs)
        {
            obj.SetActive(show);
        }
        // Mode.Quiz has no case, so the quiz grid is not reopened here.
        switch (mode)
        {
            case Mode.Hard:
                OpenHardMenu();
                break;
            case Mode.Easy:
                OpenEasyMenu();
                break;
            case Mode.Make:
                OpenMakeMenu();
                break;
        }
    }

    public void ShowMenu(bool show = true)
    {
        // The menu board shows colors[1] on side 1 and colors[2] on side 0, unlike Start, which
        // uses colors[6].
        Segmenting.I.SetTexture(null, 1, colors[1]);
        Segmenting.I.SetTexture(null, 0, colors[2]);
        foreach (var obj in SequinsController.I.objs)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, -100), SequinsController.I.cam, out SequinsController.I.mainPos);
            Quaternion head = Quaternion.LookRotation(new Vector3(obj.transform.position.x, SequinsController.I.mainPos.y, obj.transform.position.z - 0.2f) - obj.transform.position, Vector3.up);
            // w = 0 and y = 1 with no random term; the jitter is added in the second loop below.
            head = new Quaternion(0, 1, head.z, 0);
            obj.transform.rotation = head;
        }
        if (show)
        {
            menuState = MenuState.Menu;
            ShowMain(false);
            Segmenting.I.ChangePattern();
        }
        foreach (var obj in mainMenuObjs)
        {
            obj.SetActive(show);
        }
        foreach (var obj in SequinsController.I.objs)
        {
            // Adds ±0.1 to the raw quaternion y component, so the sequins no longer all look the
            // same.
            obj.transform.rotation = new Quaternion(obj.transform.rotation.x, obj.transform.rotation.y + Random.Range(-0.1f, 0.1f), obj.transform.rotation.z, obj.transform.rotation.w);
        }
        CheckActive();
    }

    public void ShowPhoto(bool show = true)
    {
        // Show photo objects
        if (show)
        {
            ShowMain(false);
            if (photocamTexture != null)
                photocamTexture.SetActive(show);
            Segmenting.I.ChangePattern();
        }
        else
        {
            // photoTexture is hidden only when leaving photo mode; opening it shows only the live
            // camera texture.
            photoTexture.SetActive(show);
            if (photocamTexture != null)
                photocamTexture.SetActive(show);
        }

        foreach (var obj in photoMenuObjs)
        {
            obj.SetActive(show);
        }
        // Every open or close returns to camera mode with the done button hidden.
        captureDoneButton.SetActive(false);
        photoMode = PhotoMode.Camera;
    }

    public void ShowPainter(bool show = true)
    {
        if (show)
        {
            PainterOn();
            menuState = MenuState.Painter;
            SetPainterSettings.I.SetColor(colors[8]);
            Segmenting.I.SetTexture(null, 1, colors[7]);
            Segmenting.I.SetTexture(null, 0, colors[7]);
            // Touch flipping is disabled while painting, and re-enabled only on close or after the
            // second side.
            SequinsController.I.enabled = false;
            // Sent as a message, so the receiver needs a method named SetBaseTex; a missing one
            // only logs an error.
            SetPainterSettings.I.SendMessage("SetBaseTex", paintTexture);
            paintView.GetComponent<UITexture>().mainTexture = paintTexture;
            Segmenting.I.ChangePattern();
        }
        else
        {
            SequinsController.I.enabled = true;
            SequinsController.I.RotateAllDown();
        }
    }

    // Switch status of photo button

    public void SwitchButton()
    {
        switch (photoMode)
        {
            case PhotoMode.Camera:
                // In camera mode the button is handed to the webcam handler; in view mode it
                // leaves the captured photo and returns to the live camera.
                WebCamHandler.Instance.SwitchModeCamera();
                break;
            case PhotoMode.ViewPhoto:
                photoTexture.SetActive(false);
                photoMode = PhotoMode.Camera;
                captureButton.SetActive(true);
                if (photocamTexture != null)
                    photocamTexture.SetActive(true);
                captureDoneButton.SetActive(false);
                break;
        }
    }

    public void CapturePhoto()
    {
        // UI objects are hidden before the end-of-frame grab so they do not show up in the photo.
        foreach (var obj in photoMenuObjs)
        {
            obj.SetActive(false);
        }
        UICam.SetActive(true);
        // A tap during a capture does not start a second coroutine, but the mode still switches to
        // ViewPhoto.
        if (!isProcessing)
            StartCoroutine("Capturephoto");
        photoMode = PhotoMode.ViewPhoto;
    }

    public void SetPhoto()
    {
        Segmenting.I.ChangePattern();
        foreach (var obj in photoMenuObjs)
        {
            obj.SetActive(false);
        }
        foreach (var obj in gameObjs)
        {
            obj.SetActive(true);
        }
        Segmenting.I.SetTexture(null, 1, colors[0]);
        // The captured photo goes on side 0 and side 1 stays plain colors[0]; photo stays null
        // until a capture finishes.
        Segmenting.I.SetTexture(photo, 0, colors[7]);
    }

    public void SaveMakedColor()
    {
        int first = currentColors[0];
        int second = currentColors[1];
        // Stored as "tex0,tex1,color0,color1" with "-1" for no texture, under key presetName +
        // (presetCounter + 1). With counter -1 the first preset goes to presetName + "0"; Item
        // reads it back with makedNum - 1, so makedNum 1 is that key.
        PlayerPrefs.SetString(
            presetName + (presetCounter + 1).ToString(), ((currentTextures[0] != null) ? currentTextures[0].name : "-1") + "," +
                ((currentTextures[1] != null) ? currentTextures[1].name : "-1") + "," + first + "," + second);
        Debug.Log("Saved string: " + ((currentTextures[0] != null) ? currentTextures[0].name : "-1") + "," +
                ((currentTextures[1] != null) ? currentTextures[1].name : "-1") + "," + first + "," + second);
        foreach (var obj in SequinsController.I.objs)
        {
            RectTransformUtility.ScreenPointToWorldPointInRectangle(SequinsController.I.main, new Vector2(SequinsController.I.cam.pixelWidth / 2, SequinsController.I.cam.pixelHeight / 2), SequinsController.I.cam, out SequinsController.I.mainPos);
            Quaternion head = Quaternion.LookRotation(new Vector3(obj.transform.position.x, SequinsController.I.mainPos.y, obj.transform.position.z - 0.2f) - obj.transform.position, Vector3.up);
            head = new Quaternion(0, 1 + Random.Range(-0.3f, 0.3f), head.z, 0);
            obj.transform.rotation = head;
        }
        UICam.SetActive(false);
        CheckActive();
        // The counter is bumped after the key was built from counter + 1, so the counter now
        // equals the index just saved.
        presetCounter++;
        foreach (var obj in makeMenuObjs)
        {
            obj.SetActive(false);
        }
        PlayerPrefs.SetInt("PresetCounter", presetCounter);
        // The screenshot path reads presetCounter + 1 after the increment, so the image for preset
        // key N is saved as N + 1 on disk.
        StartCoroutine("Capturescreenshot");
        // Both coroutines wait for end of frame; the capture is started first and hides nothing,
        // while AfterCapture brings back the UI camera and game objects.
        StartCoroutine("AfterCapture");
    }

    /// <summary>
    /// Find index of color in colors array
    /// </summary>
    /// <param name="color">Color for find</param>
    /// <returns>Index of color</returns>
    public int FindIndex(Color color)
    {
        for (int i = 0; i < colors.Length; i++)
        {
            // Exact Color equality, so a color that differs only slightly is not found and -1
            // comes back.
            if (colors[i] == color)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Screenshot capture coroutine
    /// </summary>
    /// <returns></returns>
    private IEnumerator Capturescreenshot()
    {
        // ReadPixels needs the frame to be fully rendered, hence the wait for end of frame.
        yield return new WaitForEndOfFrame();
        string path = Application.persistentDataPath + "/" + presetName + (presetCounter + 1).ToString() + ".png";
        Texture2D screenImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        screenImage.Apply();
        //Encode to a JPG
        byte[] imageBytes = screenImage.EncodeToJPG(100);
        System.IO.File.WriteAllBytes(path, imageBytes);
        Destroy(screenImage);
        created = true;
    }

    private IEnumerator Capturephoto()
    {
        isProcessing = true;
        yield return new WaitForEndOfFrame();
        string path = Application.persistentDataPath + "/photo.png";
        photo = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        photo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        photo.Apply();
        photoTexture.GetComponent<UITexture>().mainTexture = photo;
        photoTexture.SetActive(true);
        // Hides the live feed so the frozen frame stays visible.
        if (photocamTexture != null)
            photocamTexture.SetActive(false);
        foreach (var obj in photoMenuObjs)
        {
            obj.SetActive(true);
        }
        captureButton.SetActive(false);
        isProcessing = false;
    }

    private IEnumerator AfterCapture()
    {
        yield return new WaitForEndOfFrame();
        UICam.SetActive(true);
        foreach (var obj in makeMenuObjs)
        {
            obj.SetActive(false);
        }
        foreach (var obj in gameObjs)
        {
            obj.SetActive(true);
        }
        SequinsController.I.RotateAllDown();
    }

    public void CheckActive()
    {
        SequinsController.I.CheckActive();
    }

    public void SetPaintTexture()
    {
        switch (paintSide)
        {
            case PaintSide.First:
                Segmenting.I.SetTexture(paintTexture, 1, colors[7]);
                paintSide = PaintSide.Second;
                // -100 starts the sweep below the screen; Update raises it until it passes the
                // screen height plus 100.
                sweepHeight = -100;
                // The second side starts from a cleared texture, then becomes the painter's base.
                PictureManager.Instance.ClearTexture(paintTexture1);
                SetPainterSettings.I.SendMessage("SetBaseTex", paintTexture1);
                paintView.GetComponent<UITexture>().mainTexture = paintTexture1;
                rotate = true;
                break;
            case PaintSide.Second:
                // Side 1 holds the first painting and side 0 the second, as the board is flipped
                // between passes.
                Segmenting.I.SetTexture(paintTexture1, 0, colors[7]);
                foreach (var obj in paintMenuObjs)
                {
                    obj.SetActive(false);
                }
                foreach (var obj in gameObjs)
                {
                    obj.SetActive(true);
                }
                painterScr.SetActive(false);
                ShowPainter(false);
                rotate = false;
                // The next painter visit starts again from the first side.
                paintSide = PaintSide.First;
                SequinsController.I.enabled = true;
                SequinsController.I.RotateAllDown();
                break;
        }
    }

    public void PainterOff()
    {
        if (painterScr)
            painterScr.SetActive(false);
    }

    public void PainterOn()
    {
        if (painterScr)
            painterScr.SetActive(true);
    }

    public void SetBrushSize()
    {
        // Maps the slider value 0..1 to a brush size of 5..45; for example 0.5 gives 5 + 20 = 25.
        int brushSize = 5 + (int)(widthSlider.GetComponent<UISlider>().value * 40);
        SetPainterSettings.I.SendMessage("SetBrushSize", brushSize);
    }

    /// <summary>
    /// Save mode in prefs
    /// </summary>
    public void SaveMode()
    {
        // Stores the Mode ordinal, which UpdateSelectMode reads back.
        PlayerPrefs.SetInt("MenuMode", (int)mode);
        PlayerPrefs.SetString("QuizMode", quizMode.ToString());
    }
}
