/*
 * Handles the menu button. It shows an interstitial ad when AdMob exists, then acts on
 * Game.I.menuState: Game, Photo and Painter return to the main screen, Main and Make do nothing,
 * and Symmetry and Quiz store the state, with Quiz also saving its stars.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    public void UpdateMenu()
    {
        if (AdMob.Instance) AdMob.Instance.ShowInterstitialBanner();
        switch (Game.I.menuState)
        {
            case Game.MenuState.Game:
                Game.I.ShowMain();
                break;
            case Game.MenuState.Main:
                break;
            case Game.MenuState.Make:
                break;
            case Game.MenuState.Photo:
                Game.I.ShowMain();
                break;
            case Game.MenuState.Painter:
                Game.I.ShowMain();
                break;
            case Game.MenuState.Symmetry:
                // For Symmetry and Quiz only the menu state is stored for a later load; no screen
                // changes here.
                PlayerPrefs.SetInt("MenuState", (int)Game.MenuState.Symmetry);
                break;
            case Game.MenuState.Quiz:
                PlayerPrefs.SetInt("MenuState", (int)Game.MenuState.Quiz);
                Quiz.I.SaveStars();
                break;
            default:
                return;
        }
    }
}
