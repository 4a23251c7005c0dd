using UnityEngine;

/// <summary>
/// Sample listener that logs whenever any category submenu closes.
/// </summary>
public class Example_CategoryButtonSubmenuClose : MonoBehaviour
{
    void OnEnable()
    {
        CategoryButton.OnSubmenuClose += SomeFunction;
    }

    void OnDisable()
    {
        CategoryButton.OnSubmenuClose -= SomeFunction;
    }

    void SomeFunction()
    {
        Debug.Log("Category Submenu Close!");
    }
}
