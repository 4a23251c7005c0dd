/*
 * Shows a live camera feed on the attached UITexture. Start asks for camera permission. If it is
 * granted and disableOnStart is off, Start creates and plays a WebCamTexture. OnEnable and
 * OnDisable then resume and stop that feed, and SwitchModeCamera toggles between the first two
 * devices.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WebCamHandler : MonoBehaviour
{
    public static WebCamHandler Instance;
    public bool disableOnStart;
    public bool disableInIOS = true;
    
    public int requestWidth = 320;
    public int requestHeight = 240;
    public bool iosFix;
    public GameObject[] disableObjects; 
    
    private WebCamTexture webcam;
    private UITexture texture;
    private WebCamDevice[] devices;
    private string deviceName;
	WebCamTexture wct;

	// String for output
	string resultString;

    private bool update;

	Color32[]  data;     // Raw image data

    private bool frontCamera = false;

    void OnEnable()
    {
        // OnEnable runs before Start, so on first activation wct is still null and nothing plays
        // here; Start begins the feed.
        if (!disableOnStart)
            StartWebCam();
    }

    void OnDisable()
    {
        if (!disableOnStart)
            StopWebCam();
    }

    void Awake()
    {
        Instance = this;
        texture = GetComponent<UITexture>();
        IOSFix();
        SwitchOffIfWP8();
    }

	// Initialize the object.
	IEnumerator Start ()
    {
        // Waits for the player's answer to the permission prompt; the feed is built only if it
        // was granted.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            if (disableOnStart)
            {
                yield break;
            }

                devices = WebCamTexture.devices;

                // Width, height and 24 frames per second are requests; the device may deliver
                // other values.
                wct = new WebCamTexture(deviceName, requestWidth, requestHeight, 24);
                
                // Input texture
                texture.mainTexture = wct;
                wct.Play();
            
            
            resultString = "no problems";
        }
        else
        {
            resultString = "no permission!";
        }
	}

    public void SwitchModeCamera()
    {
        // With no feed (disableOnStart or no permission at Start) or a single camera nothing
        // switches. Index 1 is treated as the front camera and mirrored horizontally; index 0 is
        // shown unflipped.
        if (devices != null && devices.Length > 1)
        {

            // Stopped before its device name changes, then played again afterwards.
            wct.Stop();

            if (frontCamera)
            {
                wct.deviceName = devices[0].name;
                frontCamera = false;
                texture.flip = UIBasicSprite.Flip.Nothing; 
            }
            else
            {
                wct.deviceName = devices[1].name;
                frontCamera = true;
                texture.flip = UIBasicSprite.Flip.Horizontally; 
            }

            wct.Play();

        }

		IOSFix();
    }

    public void StartWebCam()
    {
		// Both checks make these calls do nothing before the feed exists or when it is already in
		// the requested state.
		if (wct != null && !wct.isPlaying) {
			wct.Play ();			
		}
    }

    public void StopWebCam()
    {
		if (wct != null && wct.isPlaying) {
			wct.Stop ();			
		}
        
    }

    void IOSFix()
    {
    }

    void SwitchOffIfWP8()
    {
    }

    void DisableObjects()
    {

        if (disableObjects.Length > 0)
        {
            foreach (GameObject obj in disableObjects)
            {
                obj.SetActive(false);
            }
        }
        

    }
}
