using UnityEngine;

/// <summary>
/// Sample listener that logs whenever any category submenu closes.
/// </summary>
public class Example_CategoryButtonSubmenuClose : MonoBehaviour
{
    void OnEnable()
    {
        CategoryButton.OnSubmenuClose += LogSubmenuClose;
    }

    void OnDisable()
    {
        CategoryButton.OnSubmenuClose -= LogSubmenuClose;
    }

    void LogSubmenuClose()
    {
        Debug.Log("Category Submenu Close!");
    }
}
