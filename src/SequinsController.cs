/*
 * Turns multi-finger drags over a field of sequins into flips. Pointer down registers a Finger
 * with its world point on the main rect, up to maxFingers. Each drag event finds that finger and
 * converts the new touch point. It decides from vertical movement whether the stroke goes up, then
 * sphere-casts from the touch's camera point toward the previous position and turns hit sequins
 * toward an up or down target. ChechActiveSides then shows the matching side and shadow.
 * canRotate, canDown and mini choose which cast pattern runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Currency earned by flipping: UPS units for every `time` seconds of dragging.
/// </summary>
public static class SequinCurrency
{
	public const int UPS = 1;
}

public class SequinsController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
	public static SequinsController I;

	public RectTransform main;
	public Camera cam;
	public List<GameObject>objs;
	public List<Vector3>lastPos;
	public float check;

	public List<PointerEventData> dataList = new List<PointerEventData>();
	public List<Finger>fingers = new List<Finger>();

	public Text text;
	public int fingerCount;
	public float angleX;
	public float angleY;
	public float angleZ;
	public List<GameObject> ignoreObjs;
	public GameObject test;

	public bool drag;
	public bool up;

	Finger currFinger;
	public Vector3 mainPos = new Vector3();

	public GameObject sequinsParent;
	public int maxFingers;
	public float distance;
	public float z;
	public float z1;

	[HideInInspector]
	public List<GameObject> UpSideSequins = new List<GameObject>();
	public List<GameObject> DownSideSequins = new List<GameObject>();

	public List<GameObject> UpSideSequinsShadows = new List<GameObject>();
	public List<GameObject> DownSideSequinsShadows = new List<GameObject>();


	public float time = 0.5f;
	float timer;

	public bool mini;

	Quaternion q = new Quaternion();

	public bool canRotate = true;

	public bool canDown = true;

	void Awake(){
		I = this;
	}

	void Start(){
		timer = time;
	}

	public virtual void OnDrag(PointerEventData data)
	{

		// The countdown drops by Time.deltaTime on each drag event, not each frame, so several
		// fingers dragging at once make the currency call come sooner.
		if(timer > 0)
			timer -= Time.deltaTime;
		else
		{

			if(RewardedVideoController.Instance != null)
				RewardedVideoController.Instance.AddCurrency(SequinCurrency.UPS, -1);
			timer = time;
		}
				// If no registered finger matches, for example a touch refused because maxFingers
				// was reached, currFinger keeps the last matched finger and is null before any
				// match.
				foreach (Finger finger in fingers)
		{
			if(finger.data == data)
			{
				currFinger = finger;
				break;
			}
		}

		RectTransformUtility.ScreenPointToWorldPointInRectangle(main, currFinger.data.position, cam, out mainPos);

		// Equal heights count as a downward stroke.
		if(mainPos.y-currFinger.lastPos.y>0)
		{
			up = true;
		}
		else
		{
			up = false;
		}

		if(!mini)
		{
			if(canRotate)
			{
				// Fast strokes, over 0.3 world units since the last event, are split into five
				// sub-steps, so sequins along the whole path are hit and not just those near the
				// endpoints.
				if(Vector3.Distance(currFinger.lastPos, mainPos)>0.3f)
				{
					Vector3 tempLastPos = mainPos;
					for (int i = 5; i>0; i--) 
					{

						// After each addition tempLastPos lies 20%, 40%, 60%, 80% and finally 100%
						// of the way from mainPos back to lastPos.
						tempLastPos+=(currFinger.lastPos-mainPos)/5;

						if(up)
						{
							// Three casts of shrinking radius (1.5x, 1x and 0.5x distance) run in
							// order. A sequin near the touch can therefore be set last by the
							// innermost cast, whose target height is the top screen edge rather
							// than the touch.
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance*1.5f,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;

								q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z1*10)-pos, Vector3.up);
								// Only the z component of the look rotation is kept. x, y and w
								// are forced to 0, 1 and 0, so the applied rotation depends on q.z
								// alone.
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								// An upward stroke only raises rotation.z and a downward one only
								// lowers it, so a sequin already turned further is not pulled back
								// by the same stroke.
								if(rh.transform.rotation.z <=q.z)
								{
									rh.transform.rotation = q;
								}
								ChechActiveSides(rh.transform);
							}
							
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;
								q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z1*2)-pos, Vector3.up);
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								if(rh.transform.rotation.z <=q.z)
								{
									rh.transform.rotation = q;
								}
								ChechActiveSides(rh.transform);
							}
							
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance/2,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;
								Vector3 edgePos;

								// World point 10 pixels above the top edge at screen center; only
								// its y is used as the look target height.
								RectTransformUtility.ScreenPointToWorldPointInRectangle(main, new Vector2 (cam.pixelWidth/2, cam.pixelHeight+10), cam, out edgePos);
								
								q = Quaternion.LookRotation(new Vector3(pos.x, edgePos.y, pos.z-z)-pos, Vector3.up);
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								if(rh.transform.rotation.z <=q.z)
								{
									rh.transform.rotation = q;
								}
								
								ChechActiveSides(rh.transform);
							}
						}
						else if(!up && canDown)
						{
							// Mirrors the upward branch with the same radii and offsets, but the
							// comparisons are reversed and the inner target is 10 pixels below the
							// bottom edge.
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance*1.5f,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;
								
								q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z1*10)-pos, Vector3.up);
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								if(rh.transform.rotation.z >=q.z)
								{
									rh.transform.rotation = q;
								}
								ChechActiveSides(rh.transform);
							}
							
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;
								
								q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z1*2)-pos, Vector3.up);
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								if(rh.transform.rotation.z >=q.z)
								{
									rh.transform.rotation = q;
								}
								ChechActiveSides(rh.transform);
							}
							
							foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance/2,tempLastPos-cam.ScreenToWorldPoint(currFinger.data.position)))
							{
								Vector3 pos = rh.transform.position;
								Vector3 edgePos;
								
								RectTransformUtility.ScreenPointToWorldPointInRectangle(main, new Vector2 (cam.pixelWidth/2, -10), cam, out edgePos);
								q = Quaternion.LookRotation(new Vector3(pos.x, edgePos.y, pos.z-z)-pos, Vector3.up);
								q.x = 0;
								q.y = 1;
								q.w = 0;
								
								if(rh.transform.rotation.z >=q.z)
								{
									rh.transform.rotation = q;
								}
								ChechActiveSides(rh.transform);
							}
						}
					}
				}
				else
				{
					// Short moves use one pass aimed straight at mainPos, with no sub-steps.
					foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance/2,mainPos-cam.ScreenToWorldPoint(currFinger.data.position)))
					{
						Vector3 pos = rh.transform.position;
						
						q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z)-pos, Vector3.up);
						q.x = 0;
						q.y = 1;
						q.w = 0;
						
						if(rh.transform.rotation.z <=q.z && up)
						{
							rh.transform.rotation = q;
						}

						if(rh.transform.rotation.z >=q.z && !up && canDown)
						{
							rh.transform.rotation = q;
						}
						ChechActiveSides(rh.transform);
					}
					foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance,mainPos-cam.ScreenToWorldPoint(currFinger.data.position)))
					{
						Vector3 pos = rh.transform.position;
						

						q = Quaternion.LookRotation(new Vector3(pos.x, mainPos.y, pos.z-z1)-pos, Vector3.up);
						q.x = 0;
						q.y = 1;
						q.w = 0;
						
						if(rh.transform.rotation.z <=q.z && up)
						{
							rh.transform.rotation = q;
						}
						if(rh.transform.rotation.z >=q.z && !up && canDown)
						{
							rh.transform.rotation = q;
						}
						ChechActiveSides(rh.transform);
					}

					// The widest ring only tilts sequins whose z trails this controller's own
					// rotation by more than 0.4. They turn 5 degrees about forward, signed by
					// which side of the touch they lie on, plus 3 degrees about right. A sequin
					// exactly at mainPos.x gets only the 3-degree tilt.
					foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance*1.5f,mainPos-cam.ScreenToWorldPoint(currFinger.data.position)))
					{
					
						if(up)
						{
							if(transform.rotation.z-0.4f>rh.transform.rotation.z)
							{
								
								if(rh.transform.position.x<mainPos.x)
								{
									rh.transform.Rotate(-Vector3.forward,5);
								}
								if(rh.transform.position.x>mainPos.x)
								{
									rh.transform.Rotate(Vector3.forward,5);
								}
								rh.transform.Rotate(-Vector3.right,3);
								
							}
						}
						if(!up)
						{
							if(transform.rotation.z+0.4f<rh.transform.rotation.z && canDown)
							{
								
								if(rh.transform.position.x<mainPos.x)
								{
									rh.transform.Rotate(Vector3.forward,5);
								}
								if(rh.transform.position.x>mainPos.x)
								{
									rh.transform.Rotate(-Vector3.forward,5);
								}
								rh.transform.Rotate(Vector3.right,3);
								
							}
						}

					
					}
				}


			}
		}
		else
		{
			// Mini mode ignores canRotate and runs one cast of radius distance, aimed at the
			// screen edge in the stroke's direction.
			if(up)
			{
				foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance,mainPos-cam.ScreenToWorldPoint(currFinger.data.position)))
				{
					Vector3 pos = rh.transform.position;
					Vector3 edgePos;
					
					RectTransformUtility.ScreenPointToWorldPointInRectangle(main, new Vector2 (cam.pixelWidth/2, cam.pixelHeight+10), cam, out edgePos);
					q = Quaternion.LookRotation(new Vector3(pos.x, edgePos.y, pos.z-z)-pos, Vector3.up);
					q.x = 0;
					q.y = 1;
					q.w = 0;
					
					if(rh.transform.rotation.z <=q.z)
					{
						rh.transform.rotation = q;
					}

					ChechActiveSides(rh.transform);
				}
			}
			else if(canDown)
			{
				foreach (RaycastHit rh in Physics.SphereCastAll(cam.ScreenToWorldPoint(currFinger.data.position),distance,mainPos-cam.ScreenToWorldPoint(currFinger.data.position)))
				{
					Vector3 pos = rh.transform.position;
					Vector3 edgePos;
					
					RectTransformUtility.ScreenPointToWorldPointInRectangle(main, new Vector2 (cam.pixelWidth/2, -10), cam, out edgePos);
					q = Quaternion.LookRotation(new Vector3(pos.x, edgePos.y, pos.z-z)-pos, Vector3.up);
					q.x = 0;
					q.y = 1;
					q.w = 0;
					
					if(rh.transform.rotation.z >=q.z)
					{
						rh.transform.rotation = q;
					}

					ChechActiveSides(rh.transform);
				}
			}
		}

		// Stored after every branch so the next event measures direction and distance from this
		// point.
		currFinger.lastPos = mainPos;
	}

	/// <summary>
	/// Every hit object needs a Sequin with at least two sides and two shadows. A z at or below 0
	/// shows index 1; above 0 shows index 0.
	/// </summary>
	void ChechActiveSides(Transform t)
	{
		Sequin seq = t.GetComponent<Sequin>();
		if(t.rotation.z<=0)
		{
			seq.sides[0].SetActive(false);
			seq.sides[1].SetActive(true);
			
			seq.shadows[0].SetActive(false);
			seq.shadows[1].SetActive(true);
			
		}
		else
		{
			seq.sides[0].SetActive(true);
			seq.sides[1].SetActive(false);
			
			seq.shadows[0].SetActive(true);
			seq.shadows[1].SetActive(false);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Touches beyond maxFingers are not registered.
		if(fingers.Count<maxFingers)
		{
			Vector3 lastPos;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(main, eventData.position, cam, out lastPos);
			fingers.Add(new Finger(eventData, lastPos));
			drag = true;
		}
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		foreach(Finger finger in fingers)
		{
			if(finger.data == eventData)
			{
				// The break is required: continuing a foreach after removing from its list throws
				// InvalidOperationException.
				fingers.Remove(finger);
				break;
			}
		}
		// Cleared even if other fingers are still down.
		drag = false;
	}

	public void ClearFingers()
	{
		fingers.Clear();
	}

	/// <summary>
	/// Walks four parallel lists by index, so the Down and shadow lists must be at least as long as
	/// UpSideSequins. A parent z at or below 0 shows the up side.
	/// </summary>
	public void CheckActive()
	{
		for (int i = 0; i < UpSideSequins.Count; i++) {

			if(UpSideSequins[i].transform.parent.transform.rotation.z<=0)
			{
				DownSideSequins[i].SetActive(false);
				UpSideSequins[i].SetActive(true);

				DownSideSequinsShadows[i].SetActive(false);
				UpSideSequinsShadows[i].SetActive(true);
			}
			else
			{
				DownSideSequins[i].SetActive(true);
				UpSideSequins[i].SetActive(false);

				DownSideSequinsShadows[i].SetActive(true);
				UpSideSequinsShadows[i].SetActive(false);
			}
		}
	}

	public void Randomize()
	{
		foreach (GameObject go in objs) {
			// Adds up to ±0.1 directly to the quaternion's raw y component, not to an Euler angle.
			go.transform.rotation = new Quaternion(go.transform.rotation.x,go.transform.rotation.y+Random.Range(-0.1f,0.1f),go.transform.rotation.z,go.transform.rotation.w);
		}
	}

	public void RotateAllDown()
	{
		foreach (GameObject go in objs) {
			// Targets 300 pixels below the bottom edge and writes into the shared mainPos field,
			// which OnDrag reassigns before reading.
			RectTransformUtility.ScreenPointToWorldPointInRectangle(main, new Vector2 (cam.pixelWidth/2, -300), cam, out mainPos);
			Quaternion searchRotation = Quaternion.LookRotation(new Vector3(go.transform.position.x, mainPos.y, go.transform.position.z-0.2f)-go.transform.position, Vector3.up);
			searchRotation = new Quaternion(0,1,searchRotation.z,0);
			go.transform.rotation = searchRotation;
		}
		CheckActive();
		Randomize();
	}
}

/// <summary>
/// Pairs a pointer's event data, matched by reference in OnDrag and OnPointerUp, with the last
/// world point seen for it.
/// </summary>
public class Finger
{
	public PointerEventData data;
	public Vector3 lastPos;

	public Finger(PointerEventData _data, Vector3 _lastPos){
		data = _data;
		lastPos = _lastPos;
	}
}
