using UnityEngine;

/// <summary>
/// Holds the level set (name and textures) of a quiz category; Quiz reads it from the category prefab.
/// </summary>
public class QuizLevelHelper : MonoBehaviour {

    public LvlType currentLvlType;
}
