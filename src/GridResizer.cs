/*
 * Sizes a grid's items and cells as fractions of one reference widget's width, so the layout
 * scales with that widget. Start may first detach inactive items, then calls UpdateGrid, which can
 * be called again at any time. Widgets added through SetQuizWidgets or SetSelectWidgets are
 * resized only on the next UpdateGrid call.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridResizer : MonoBehaviour
{
    public UIGrid grid;
    /// <summary>
    /// Widget to set items width
    /// </summary>
    public UIWidget widget;
    /// <summary>
    /// Item for resize
    /// </summary>
    public List<UI2DSprite> items;
    public List<UIWidget> itemsWidgets;
    /// <summary>
    /// Width and height for resize
    /// </summary>
    public float SizeMultiplier;
    /// <summary>
    /// Grid Width
    /// </summary>
    public float WidthMultiplier;
    /// <summary>
    /// Grid Height
    /// </summary>
    public float HeightMultiplier;

    public float coliderSizeMultiplier;

    public bool disableInactive;
    public bool coliders;


    // Use this for initialization
    void Start()
    {
        //For better performance
        foreach (var item in items)
        {
            if (disableInactive && !item.gameObject.activeInHierarchy)
            {
                // Unparenting takes the item out of the grid's children, so Reposition no longer
                // lays it out, but it stays in items and is still resized.
                item.gameObject.transform.parent = null;
            }
        }
        UpdateGrid();
    }

    public void UpdateGrid()
    {
        foreach (var item in items)
        {
            // The cast truncates: a 301-wide widget with SizeMultiplier 0.3 gives 90. Colliders
            // stay square, with zero depth.
            item.width = (int)(widget.width * SizeMultiplier);
            if (coliders)
                item.GetComponent<BoxCollider>().size = new Vector3(item.width * coliderSizeMultiplier, item.width * coliderSizeMultiplier, 0);
        }
        if (itemsWidgets.Count > 0)
        {
            foreach (var widget in itemsWidgets)
            {
                // this is needed here because the loop variable hides the widget field.
                widget.width = (int)(this.widget.width * SizeMultiplier);
            }
        }
        // Both arrangements set the same cell sizes; any other arrangement leaves the cells
        // unchanged and skips Reposition.
        switch (grid.arrangement)
        {
            case UIGrid.Arrangement.Horizontal:
                grid.cellWidth = (int)(widget.width * WidthMultiplier);
                grid.cellHeight = (int)(widget.width * HeightMultiplier);
                grid.Reposition();
                break;
            case UIGrid.Arrangement.Vertical:
                grid.cellWidth = (int)(widget.width * WidthMultiplier);
                grid.cellHeight = (int)(widget.width * HeightMultiplier);
                grid.Reposition();
                break;
        }
    }

    /// <summary>
    /// Set quiz widgets in grid
    /// </summary>
    public void SetQuizWidgets(List<QuizLevelItem> levelItems)
    {
        foreach (var item in levelItems)
        {
            // Appends without checking for duplicates, so repeat calls add the same widgets again.
            itemsWidgets.Add(item.GetComponent<UIWidget>());
        }
    }

    /// <summary>
    /// Set select widgets in grid
    /// </summary>
    public void SetSelectWidgets(List<SelectItem> levelItems)
    {
        foreach (var item in levelItems)
        {
            itemsWidgets.Add(item.lockItem.GetComponent<UIWidget>());
        }
    }
}
