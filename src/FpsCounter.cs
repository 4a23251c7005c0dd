using UnityEngine;
using UnityEngine.UI;

public class FpsCounter : MonoBehaviour {
    public Text lable;

    /// <summary>
    /// Seconds between label updates.
    /// </summary>
    float updateInterval = 0.5F;

    float accum = 0; // FPS accumulated over the interval
    float frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    // Use this for initialization
    void Start () {
        timeleft = updateInterval;
    }
	
	// Update is called once per frame
	void Update () {
        timeleft -= Time.deltaTime;
        // Adds the instant scaled frame rate each frame. The label shows the mean of these values
        // over the interval, not frames divided by elapsed time.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {            
            lable.text = (accum / frames).ToString();
            
            // Intervall ended - update GUI text and start new interval
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
