/*
 * Button that opens andoidURL on click; Start hides the object when the android flag is cleared.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{

    public string andoidURL;
    public string iosURL;
    public string wp8URL;
    public bool android = true;
    public bool IOS = true;
    public bool WP8 = true;
    
	void Start ()
	{
        if (!android)
        {
            gameObject.SetActive(false);
        }
	}
	
	void OnClick ()
	{
        Application.OpenURL(andoidURL);
    }

}
