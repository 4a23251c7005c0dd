/*
 * Holds a sequin's two visible sides and their shadows, paired by index.
 */
using UnityEngine;

public class Sequin : MonoBehaviour
{
	public GameObject[]sides;
	public GameObject[]shadows;
}
