/*
 * Shows a loading overlay while Unity reports a scene load in progress, hides it afterwards, and
 * animates its label by adding dots. Other scripts start the dot animation through the static
 * Instance. With dontDestroy set, the first instance survives scene changes and later copies
 * destroy themselves.
 */
using UnityEngine;
using System.Collections;

// Attach to LoadingScreen NGUI widget
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;

    public bool dontDestroy;
    public GameObject loadingScreen;
    public UILabel loadingLabel;
    public string labelPerfix = "Loading";

    public float labelUpdateTime = 1;
    public bool isShown = false;

    private float labelUpdateTimer = 0;
    private int currentPoints = 0;
    private int maxPoints = 3;

    void Awake()
    {
        if (dontDestroy)
        {
            DontDestroyOnLoad(gameObject);

            if (Instance != null)
            {
                // A second copy is destroyed and the existing Instance kept; Destroy waits until
                // the end of the frame, so the lines below still run on this copy.
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
        }
        else
        {
            Instance = this;
        }

        loadingScreen.SetActive(false);
        loadingLabel.text = labelPerfix;
    }

    void Start()
    {
    }

    void Update()
    {
        // The isShown checks make Show and Hide run only when the loading state changes, not on
        // every frame.
        if (Application.isLoadingLevel && !isShown)
        {
            this.Show();
        }
        else if (!Application.isLoadingLevel && isShown)
        {
            this.Hide();
        }
    }

    public void Show()
    {
        loadingScreen.SetActive(true);
        isShown = true;

        loadingLabel.text = labelPerfix;
    }

    public void Hide()
    {
        loadingScreen.SetActive(false);
        isShown = false;
        labelUpdateTimer = 0;

        loadingLabel.text = labelPerfix;
        currentPoints = 0;

        StopCoroutine("LabelUpdate");
    }   

    /// <summary>
    /// Each tick waits labelUpdateTime in real time, unaffected by timeScale. With 1 and "Loading",
    /// one dot is added per second up to "Loading...", and the fourth tick returns to "Loading".
    /// </summary>
    public IEnumerator LabelUpdate()
    {
        yield return new WaitForSecondsRealtime(labelUpdateTime);

        currentPoints++;
        if (currentPoints > maxPoints)
        {
            currentPoints = 0;

            loadingLabel.text = labelPerfix;
        }
        else
        {
            loadingLabel.text += ".";
        }

        // The next tick is started by name on this component, so Hide's StopCoroutine with the
        // same name can end the chain.
        StartCoroutine("LabelUpdate");
    }
}
