using System;
using UnityEngine;

/// <summary>
/// Main item for clothes selection
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// Color for item
    /// </summary>
    public Color color;
    /// <summary>
    /// Color index for make non-squared items
    /// </summary>
    public int indexColor;
    /// <summary>
    /// Side for item
    /// </summary>
    public int side;
    /// <summary>
    /// Maked num for maked preset
    /// </summary>
    public int makedNum;
    /// <summary>
    /// Glow for item
    /// </summary>
    public GameObject[] lght;
    /// <summary>
    /// Settings for item in resources
    /// </summary>
    [Space(20)]
    [Header("Resources settings")]
    public string folder;
    public string firstSide;
    public string secondSide;

    [Space(20)]
    [Header("For make item")]
    public UITexture side1;
    public UITexture side2;
    /// <summary>
    /// Loads both pictures from folder, applies them with a grey tint and starts the game.
    /// </summary>
    public void setTexturesFromResources(string firstSide, string secondSide)
    {
        Texture2D firstTexture = Resources.Load(folder + "/" + firstSide) as Texture2D;
        Texture2D secondTexture = Resources.Load(folder + "/" + secondSide) as Texture2D;
        Segmenting.I.SetTexture(firstTexture, 1, Game.I.grey);
        Segmenting.I.SetTexture(secondTexture, 0, Game.I.grey);
        Game.I.ShowGame();
    }

    /// <summary>
    /// Set texture from resources. Texture name for one side
    /// </summary>
    /// <param name="texName">Name of texture in resources</param>
    public void SetTextureFromResources(string texName)
    {
        Texture2D tex = null;
        // With a null name, tex stays null and the side shows only the flat color.
        if (texName != null) tex = Resources.Load(folder + "/" + texName) as Texture2D;
        Segmenting.I.SetTexture(tex, side, Game.I.colors[indexColor]);
        // Writes into the arrays that Game.ShowMake creates, so Game.ShowMake must run before
        // this.
        Game.I.currentTextures[side] = tex;
        // Records the side and color for SaveMakedColor, which writes this index to the preset
        // string.
        Game.I.currentColors[side] = indexColor;
        UpdateLight();
    }

    /// <summary>
    /// Setting texture from resources
    /// </summary>
    public void SetTextures()
    {
        setTexturesFromResources(firstSide, secondSide);
    }

    public void OpenMakeMenu()
    {
        // Resets both sides to colors[0] with no texture, so an unchanged preset saves as
        // "-1,-1,0,0".
        for (int i = 0; i < 2; i++)
        {
            Segmenting.I.SetTexture(null, i, Game.I.colors[0]);
            Game.I.currentTextures[i] = null;
            Game.I.currentColors[i] = 0;
        }
    }

    /// <summary>
    /// Texture setting just bye name
    /// </summary>
    public void SetTexture()
    {
        SetTextureFromResources(firstSide);
    }

    /// <summary>
    /// Set textures from makemode
    /// </summary>
    public void SetMakedTextures()
    {
        // Indexed with makedNum - 1, matching how SaveMakedColor numbers its keys.
        string texFrom = PlayerPrefs.GetString(Game.I.presetName + (makedNum - 1));
        string[] texFromArr = texFrom.Split(',');
        for (int i = 0; i < texFromArr.Length; i++)
        {
            Debug.Log(texFromArr[i]);
        }
        for (int i = 0; i < 2; i++)
        {
            // A "-1" entry loads folder/-1, which yields null, so that side shows only its color.
            Texture2D tex = Resources.Load(folder + "/" + texFromArr[i]) as Texture2D;
            // Color index -1 falls back to grey; any other value must be a valid index into
            // colors.
            Color color = Convert.ToInt32(texFromArr[i + 2]) == -1 ? Game.I.grey : Game.I.colors[Convert.ToInt32(texFromArr[i + 2])];
            Segmenting.I.SetTexture(tex, i, color);
        }
        Game.I.ShowGame();
    }

    public void SetMakedPreview()
    {
        string texFrom = PlayerPrefs.GetString(Game.I.presetName + (makedNum - 1));
        string[] texFromArr = texFrom.Split(',');
        for (int i = 0; i < 2; i++)
        {
            Texture2D tex;
            if (texFromArr[i] != "-1")
            {
                // The preview always loads from this folder, not from folder, so preset pictures
                // must exist there.
                tex = Resources.Load("EasyTexturesNew/" + texFromArr[i]) as Texture2D;
            }
            else
            {
                tex = Resources.Load("default") as Texture2D;
            }
            int colorIndex = Convert.ToInt32(texFromArr[i + 2]);
            // Index 7 shows as white in the preview; other indices go through colors2, which must
            // cover every saved index.
            Color color = colorIndex == 7 ? Color.white : Game.I.colors2[colorIndex];
            if (i == 0)
            {
                side1.mainTexture = tex;
                side1.color = color;
            }
            else
            {
                side2.mainTexture = tex;
                side2.color = color;
            }
        }
    }

    public void SetBrushColor()
    {
        SetPainterSettings.I.SetColor(color);
    }

    /// <summary>
    /// Update light on changing select item
    /// </summary>
    public void UpdateLight()
    {
        // Turns off the glow on every button for this item's side, then turns on this item's own
        // glow, so only one stays lit per side.
        if (side == 0)
        {
            foreach (GameObject btn in Game.I.selectColorBtns1)
            {
                btn.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject btn in Game.I.selectColorBtns)
            {
                btn.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        foreach (var obj in lght)
        {
            obj.SetActive(true);
        }
    }
}
