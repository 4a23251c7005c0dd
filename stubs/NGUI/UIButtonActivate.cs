// Stand-in for NGUI's UIButtonActivate: a tap turns its target on (or off, with state false); the
// scenes open and close panels with it where no script of the game does.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick() { if (target != null) target.SetActive(state); }
}
