/*
 * Shows picture sets one picture at a time in questionImage and keeps a drawing texture cleared.
 * The seven inspector arrays are put into results under keys 0 to 6 at Start. SetCurrentPictures
 * picks a set and resets the canvas, then PrevSlide and NextSlide step through it, toggling the
 * previous, next and save buttons at the ends. Awake must fill eraseColors before any clear runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PictureManager : MonoBehaviour
{
    public static PictureManager Instance;

    public Texture2D drawTexture;

    public UITexture questionImage;

    public GameObject saveButton;

    public Texture2D[] pictureSet1;
    public Texture2D[] pictureSet2;
    public Texture2D[] pictureSet3;
    public Texture2D[] pictureSet4;
    public Texture2D[] pictureSet5;
    public Texture2D[] pictureSet6;
    public Texture2D[] pictureSet7;

    public int currentPicture = 0;
    public Texture2D[] currentPictureSet;

    public GameObject prevButton;
    public GameObject nextButton;

    private Color[] eraseColors;

	private Rect screenRect;

    public Dictionary<int, Texture2D[]> results = new Dictionary<int, Texture2D[]>();

    void Awake()
    {
        Instance = this;

        Color transparent = new Color();
        transparent.a = 0f;

        // The array holds one transparent pixel per drawTexture pixel, and ClearTexture reuses it,
        // so a texture passed there needs the same width and height.
        eraseColors = new Color[drawTexture.width * drawTexture.height];
        for (int i = 0; i < eraseColors.Length; ++i)
        {
            eraseColors[i] = transparent;
        }

		screenRect = new Rect(0, 0, drawTexture.width, drawTexture.height);
    }

    // Use this for initialization
    void Start()
    {
        ClearMainTexture();
        // FillResults uses Dictionary.Add, so it must run once; a second call would throw on key
        // 0.
        FillResults();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void SetCurrentSprite()
    {
        questionImage.mainTexture = currentPictureSet[currentPicture];
    }

    public void PrevSlide()
    {
        currentPicture--;
        // Stepping back to the first picture hides the previous button, and any step back shows
        // the next button again.
        if (currentPicture == 0)
        {
            currentPicture = 0;
            prevButton.SetActive(false);
        }
        if (!nextButton.activeSelf)
        {
            nextButton.SetActive(true);
        }
        SetCurrentSprite();
    }

    public void NextSlide()
    {
        currentPicture++;
        // Reaching the last index hides next and shows save; for example, index 4 of a
        // five-picture set.
        if (currentPicture == currentPictureSet.Length - 1)
        {
            currentPicture = currentPictureSet.Length - 1;
            saveButton.SetActive(true);
            nextButton.SetActive(false);
        }
        if (!prevButton.activeSelf)
        {
            prevButton.SetActive(true);
        }
        SetCurrentSprite();
    }

    /// <summary>
    /// Index 0 to 6 selects pictureSet1 to pictureSet7, and any other value throws
    /// KeyNotFoundException. The canvas is cleared and the set restarts at its first picture.
    /// </summary>
    public void SetCurrentPictures(int index)
    {
        ClearMainTexture();

        currentPicture = 0;
        prevButton.SetActive(false);
        nextButton.SetActive(true);
        saveButton.SetActive(false);
        currentPictureSet = results[index];
        SetCurrentSprite();
    }

    private void FillResults()
    {
        results.Add(0, pictureSet1);
        results.Add(1, pictureSet2);
        results.Add(2, pictureSet3);
        results.Add(3, pictureSet4);
        results.Add(4, pictureSet5);
        results.Add(5, pictureSet6);
        results.Add(6, pictureSet7);
    }

    public void ClearMainTexture()
    {
        // Apply uploads the cleared pixels to the GPU; without it the old drawing stays visible.
        drawTexture.SetPixels(0, 0, drawTexture.width, drawTexture.height, eraseColors);
        drawTexture.Apply();
    }

    public void ClearTexture(Texture2D tex)
    {
        tex.SetPixels(0, 0, tex.width, tex.height, eraseColors);
        tex.Apply();
    }
}
