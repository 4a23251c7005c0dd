/*
 * Declares a component with no members or behaviour of its own.
 */
using UnityEngine;

public class DisableOnIOS : MonoBehaviour {
}
