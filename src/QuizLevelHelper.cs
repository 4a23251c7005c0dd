using UnityEngine;

/// <summary>
/// Holds only a level state value; nothing shown here reads or writes it.
/// </summary>
public class QuizLevelHelper : MonoBehaviour {

    public QuizLevelItem.LvlType currentLvlType;
}
