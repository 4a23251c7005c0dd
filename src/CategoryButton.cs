using UnityEngine;
using System.Collections;

/// <summary>
/// Category tab whose submenu opens with a forward tween and closes with a reversed one. The static
/// OnSubmenuOpen event links every enabled tab, so opening one tab closes all others.
/// </summary>
public class CategoryButton : MonoBehaviour
{
    public delegate void SubmenuOpen();
    public static event SubmenuOpen OnSubmenuOpen;

    public delegate void SubmenuClose();
    public static event SubmenuClose OnSubmenuClose;

    public bool active;

    public UI2DSprite icon;

    public GameObject subitems;

    public TweenPosition tween;

    //для подписки на события
    void OnEnable()
    {
        // Every enabled tab listens, so any tab opening closes the others.
        OnSubmenuOpen += CloseSubmenu;
    }

    void OnDisable()
    {
        OnSubmenuOpen -= CloseSubmenu;
    }

    void Awake()
    {
        if (icon == null)
        {
            icon = GetComponent<UI2DSprite>();
        }
    }

    void Start()
    {
        ResetSubmenu();
    }

    // open buttons
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // NGUI calls OnPress on press and release; only the press down toggles.
            ChangeSubmenuState();
        }
    }

    public void ChangeSubmenuState()
    {
        if (!active)
        {
            ShowSubmenu();
        }
        else
        {
            CloseSubmenu();
        }
    }

    public void CloseSubmenu()
    {
        if (active)
        {
            // Only an open tab starts the close tween, so repeated close events do nothing.
            StartCoroutine(CloseTween());
        }
    }

    IEnumerator CloseTween()
    {
        if (OnSubmenuClose != null)
        {
            OnSubmenuClose();
        }

        tween.PlayReverse();

        // Waits in unscaled time, so the submenu also closes when timeScale is 0; it is hidden
        // only after the reverse tween.
        yield return new WaitForSecondsRealtime(tween.duration);

        active = false;
        subitems.SetActive(false);
    }


    public void ShowSubmenu()
    {

        // Unsubscribes itself before raising the event so this tab does not close the submenu it
        // is opening, then subscribes again.
        OnSubmenuOpen -= CloseSubmenu;

        if (OnSubmenuOpen != null)
        {
            OnSubmenuOpen();
        }

        active = true;
        subitems.SetActive(true);
        tween.PlayForward();


        OnSubmenuOpen += CloseSubmenu;
    }

    /// <summary>
    /// Closes instantly with no tween and no OnSubmenuClose event.
    /// </summary>
    public void ResetSubmenu()
    {
        active = false;
        tween.ResetToBeginning();
        subitems.SetActive(false);
    }

    public void SetIcon(Sprite newIcon)
    {
        if (newIcon != null)
        {
            icon.sprite2D = newIcon;
        }
    }
}
