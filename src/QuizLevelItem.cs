/*
 * Shows one quiz level button and starts its level. OnEnable restores the saved open state and
 * star count from PlayerPrefs keys built from index, and UpdateLvl shows the matching lock and
 * star objects. StartLevel stores index under QuizLevel before loading the Quiz scene.
 */
using System;
using UnityEngine;
using TalleTix;
using UnityEngine.SceneManagement;

public class QuizLevelItem : MonoBehaviour {

    public enum LvlType { Opened, Closed};
    public LvlType lvlType;

    public enum Stars { Zero, One, Two, Three};
    public Stars stars;

    public GameObject[] lvlTypeObjs;

    public GameObject[] starsObjs;

    public UILabel number;

    public int index;

    void OnEnable()
    {
        if (PlayerPrefs.HasKey("State" + index))
        {
            // The stored int is turned into the enum member's name and parsed back, so 0 gives
            // Opened and 1 Closed.
            lvlType = EnumOperations.ParseEnum<LvlType>(Enum.GetName(typeof(LvlType), PlayerPrefs.GetInt("State" + index)));
        }

        if (PlayerPrefs.HasKey("Stars" + index))
        {
            stars = EnumOperations.ParseEnum<Stars>(Enum.GetName(typeof(Stars), PlayerPrefs.GetInt("Stars" + index)));
        }
        UpdateLvl();
    }

    public void UpdateLvl()
    {
        DisableObjs(lvlTypeObjs);
        lvlTypeObjs[(int)lvlType].SetActive(true);

        DisableObjs(starsObjs);
        if (stars != Stars.Zero)
        {
            // Stars One to Three map to starsObjs 0 to 2; Zero leaves every star object hidden.
            starsObjs[(int)stars - 1].SetActive(true);
        }
    }

    void DisableObjs(GameObject[] objs)
    {
        foreach (var obj in objs)
        {
            obj.SetActive(false);
        }
    }

    public void StartLevel()
    {
        Game.I.SaveMode();
        PlayerPrefs.SetInt("QuizLevel", index);
        SceneManager.LoadScene("Quiz");
    }

}
