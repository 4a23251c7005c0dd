/*
 * Level prefab data: it holds the marker points read by Symmetry and, on training levels, moves a
 * pointer along them in a loop.
 */
using UnityEngine;
using System.Collections.Generic;


public class SymmetryLevel : MonoBehaviour
{
    public List<Transform> points;
    [Space(20)]
    public UI2DSprite mainSprite;

    [Space(20)]
    public UI2DSprite flipSprite;
    public UIWidget mainWidget;
    public UIWidget flipWidget;
    public bool isTrainingLevel;
    public GameObject trainingPoint;
    public int counter;

    void Update()
    {
        if (isTrainingLevel)
        {
            // The pointer is hidden while heading to point 0 or 3 and shown on the other legs.
            if (counter == 0 || counter == 3)
            {
                trainingPoint.GetComponent<UI2DSprite>().enabled = false;
            }
            else
            {
                trainingPoint.GetComponent<UI2DSprite>().enabled = true;
            }
            // Moves 0.01 units per frame; MoveTowards returns the target exactly once it is within
            // one step, so the equality check below is reached and counter advances, wrapping
            // after the last point.
            trainingPoint.transform.position = Vector3.MoveTowards(trainingPoint.transform.position, points[counter].transform.position, 0.01f);
            if (trainingPoint.transform.position == points[counter].transform.position)
            {
                if (counter == points.Count - 1)
                {
                    counter = 0;
                }
                else
                {
                    counter++;
                }
            }
        }
    }

    public void SetSprites(Sprite main, Sprite flip)
    {
        mainSprite.sprite2D = main;
        flipSprite.sprite2D = flip;
    }

    public void DisableLevel()
    {
        // Hides the flip sprite's object separately, since it may sit outside this object's
        // hierarchy.
        flipSprite.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
