using UnityEngine;

/// <summary>
/// Carousel that keeps one of items active and wraps at both ends, and switches among the select,
/// game and optional help containers.
/// </summary>
public class SelectScript : MonoBehaviour
{
    [Header("Select settings")]
    public bool openHelpOnStart;
    public GameObject selectContainer;
    public GameObject gameContainer;
    public GameObject helpContainer;

    // Contains the list of selectable items.
    public GameObject[] items;

    // The index of the item shown at a given time.
    [HideInInspector]
    public int levelIndex;
    // The maximum index.
    [HideInInspector]
    public int maxIndex;
    // The previous active item.
    [HideInInspector]
    public int prevIndex;

    public virtual void Awake()
    {
        // Expects at least one item; Awake only turns items[0] on, so the other items must start
        // inactive.
        maxIndex = (items.Length - 1);
        items[0].SetActive(true);
    }

    public virtual void Start()
    {
        if (openHelpOnStart)
        {
            OpenHelp();
        }
    }

    public virtual void SwitchLeft()
    {
        prevIndex = levelIndex;
        if (levelIndex == 0)
        {
            // Wraps around; with three items, maxIndex is 2 and going left from 0 lands on 2.
            levelIndex = maxIndex;
        }
        else
        {
            levelIndex--;
        }

        // Turns off the previous item before turning on the new one; with a single item both are
        // the same object and it ends up active.
        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }

    public virtual void SwitchRight()
    {
        prevIndex = levelIndex;
        if (levelIndex == maxIndex)
        {
            levelIndex = 0;
        }
        else
        {
            levelIndex++;
        }

        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }

    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        if (helpContainer != null)
        {
            helpContainer.SetActive(false);
        }
    }

    public void ShowGame()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
        if (helpContainer != null)
        {
            helpContainer.SetActive(false);
        }
    }

    public void OpenHelp()
    {
        // Does nothing without a help container, so the current screen stays.
        if (helpContainer != null)
        {
            selectContainer.SetActive(false);
            helpContainer.SetActive(true);
            gameContainer.SetActive(false);
        }
    }

    public void Load()
    {
        ShowGame();
    }

    public void Close()
    {
        ShowSelect();
    }
}
