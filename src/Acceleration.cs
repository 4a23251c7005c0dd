using UnityEngine;

public class Acceleration : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Adds tilt each frame, so rotation accumulates about x while the device is tilted rather
		// than following the tilt angle.
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x+Input.acceleration.x*10, transform.eulerAngles.y, transform.eulerAngles.z);
	}
}
