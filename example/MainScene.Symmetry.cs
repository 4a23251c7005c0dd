using UnityEngine;
using static Build;

/// <summary>
/// The way from Main into the symmetry levels: the choice lock item asks for a set of five
/// levels, and its choice dialog gets a button that loads "Symmetry".
/// </summary>
public static partial class MainScene
{
    public const int SymmetrySetLength = 5;

    static partial void BuildSymmetryWay()
    {
        foreach (var list in rvc.lockItems)
            foreach (var item in list.listItems)
                if (item.useChoice) item.levelNumber = SymmetrySetLength;
        var go = Button("ChoiceSymmetry", rvc.shopChoiceLockDialogUI.transform, null, null);
        go.AddComponent<LoadLevelOnClickAsync>().levelName = "Symmetry";
        Label("Text", go.transform, "Play the symmetry levels");
    }
}
