/*
 * Runs in edit mode as an inspector-driven tool. Ticking a bool field makes the next Update run
 * the matching action once and clear the flag. Levels are instantiated from levelPrefab under
 * parent and tracked in symmetry.lvl, with lastLevel holding the newest one. Creating a level
 * first finalises the previous one. The counters advance on create and roll back on delete or
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EditorController : MonoBehaviour {
    public bool setAnchor;
    public bool disabledChild;
    public GameObject[] objects;
    [Header("Create level menu")]
    public bool createLvl;
    [Space(10)]
    public GameObject levelPrefab;
    public Transform parent;
    /// <summary>
    /// Number used in the newest level's name; it is pre-incremented, so the default 1 names the
    /// first level "#2".
    /// </summary>
    public int createdCounter = 1;
    /// <summary>
    /// Index of the last sprite taken from lvlSprites; each level consumes two.
    /// </summary>
    public int spriteCounter = 1;
    public int category;
    public Symmetry symmetry;
    public Sprite[] lvlSprites;
    [Space(20)]
    public bool deleteLast;
    [Space(20)]
    public bool reset;
    /// <summary>
    /// Newest level, which is finalised when the next level is created.
    /// </summary>
    GameObject lastLevel;
    [Space(20)]
    public Sprite dot;
    public Symmetry symScr;
    [Space(20)]
    public bool setNames;
    public GameObject[] mas1;
    public GameObject[] mas2;
    public List<LockItem> list1;
    public List<LockItem> list2;
    public RewardedVideoController rwc;
    public int number=1;

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {        

        // Each flag is cleared after its action, so it fires once per tick. Within one tick,
        // create runs before reset and deleteLast.
        if (setAnchor)
        {
            foreach (GameObject o in objects)
                SetAnchors(o.GetComponent<UIWidget>());
            setAnchor = false;
            Debug.Log("set");
        }
        if (disabledChild)
        {
            foreach (GameObject o in objects)
                DisabledChilds(o);
            disabledChild = false;
            Debug.Log("set");
        }

        // Creates the next level, then reskins every level's child sprites to the dot; child 0 is
        // skipped in each level. The else branch just clears a flag that is already false.
        if (createLvl)
        {
            CreateSymmetryLevel();
            foreach (GameObject g in symScr.lvl)
            {
                for (int i = 1; i < g.transform.childCount; i++)
                {
                    UI2DSprite sprite = g.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>();
                    sprite.sprite2D = dot;
                }
            }
            createLvl = false;
            Debug.Log("Level was created");
        }
        else
        {
            createLvl = false;
        }
        
        if (reset)
        {
            ResetEditor();
            reset = false;
            Debug.Log("Reset");
        }

        if (deleteLast)
        {
            DeleteLast();
            deleteLast = false;
            Debug.Log("Reset");
        }
    }

    /// <summary>
    /// Converts the widget's current sides into fractions of the parent's size. With a parent width
    /// of 200 and a left side at -50, rectLeft is (100 - 50) / 200 = 0.25.
    /// </summary>
    void SetAnchors(UIWidget widget)
    {
        UIWidget parentWidget = widget.transform.parent.GetComponent<UIWidget>();
        int widthParent = parentWidget.width;
        int heightParent = parentWidget.height;

        // Sides are taken in the parent's local space; adding half the parent size treats its
        // origin as its centre.
        Vector3[] corners = widget.GetSides(parentWidget.transform);

        float left = corners[0].x;
        float right = corners[2].x;

        float up = corners[1].y;
        float down = corners[3].y;

        
        float rectLeft = (widthParent * 0.5f + left) / widthParent;
        float rectRight = (widthParent * 0.5f +right) / widthParent;
        
        float rectDown = (heightParent * 0.5f + down) / heightParent;
        float rectUp = (heightParent * 0.5f + up) / heightParent;


        widget.SetAnchor(parentWidget.gameObject, rectLeft, rectDown, rectRight, rectUp);
    }

    /// <summary>
    /// Only direct children with no children of their own get their UI2DSprite disabled.
    /// </summary>
    void DisabledChilds(GameObject obj)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            if (child.transform.childCount==0)
                child.GetComponent<UI2DSprite>().enabled = false;
        }
    }

    /// <summary>
    /// The previous level is finalised before the new one replaces lastLevel. Its sprites from
    /// child 1 onward are anchored, stored as points and made transparent, and then the level is
    /// disabled.
    /// </summary>
    void CreateSymmetryLevel()
    {
        if (lastLevel!=null)
        {
            for (int i = 1; i < lastLevel.transform.childCount; i++)
            {
                UI2DSprite sprite = lastLevel.transform.GetChild(i).gameObject.GetComponent<UI2DSprite>();
                SetAnchors(sprite);
                lastLevel.GetComponent<SymmetryLevel>().points.Add(sprite.gameObject.transform);
                Color a = sprite.color;
                a.a = 0;
                sprite.color = a;
            }
            lastLevel.GetComponent<SymmetryLevel>().DisableLevel();
        }       

        lastLevel = Instantiate(levelPrefab,parent);
        lastLevel.name = levelPrefab.name + " #" + ++createdCounter;
        
        SymmetryLevel sym = lastLevel.GetComponent<SymmetryLevel>();
        // C# evaluates arguments left to right, so after a reset (spriteCounter -1) the indices
        // are 0 and 1, and the next level uses 2 and 3.
        sym.SetSprites(lvlSprites[++spriteCounter], lvlSprites[++spriteCounter]);
        SetAnchors(sym.mainWidget);
        SetAnchors(sym.flipWidget);

        symmetry.lvl.Add(lastLevel);
    }

    /// <summary>
    /// Sets the counters so the next created level is named "#1" and uses sprites 0 and 1.
    /// </summary>
    void ResetEditor()
    {
        for (int i = 0; i < symmetry.lvl.Count; i++)
        {
            DestroyImmediate(symmetry.lvl[i]);
        }
        symmetry.lvl = new List<GameObject>();
        createdCounter = 0;
        spriteCounter = -1;
    }

    /// <summary>
    /// Needs at least one tracked level, since an empty list gives index -1. Clearing lastLevel
    /// stops the next create from finalising a level that remains.
    /// </summary>
    void DeleteLast()
    {
        GameObject g = symmetry.lvl[symmetry.lvl.Count - 1];
        DestroyImmediate(symmetry.lvl[symmetry.lvl.Count - 1]);
        symmetry.lvl.Remove(g);
        createdCounter--;
        spriteCounter -= 2;
        lastLevel = null;
    }

    void CreateQuizLevel()
    {
        lastLevel = Instantiate(levelPrefab, parent);
        lastLevel.name = levelPrefab.name + " #" + number;

        QuizLevelItem quiz = lastLevel.GetComponent<QuizLevelItem>();
        quiz.number.text = number.ToString();
        number++;

        // Concatenates the level number and category, so number 3 and category 2 give index 32.
        quiz.index = System.Convert.ToInt32(string.Empty + (number -1) + category);
        quiz.stars = QuizLevelItem.Stars.Zero;
        quiz.lvlType = QuizLevelItem.LvlType.Closed;
        quiz.UpdateLvl();
    }
}
