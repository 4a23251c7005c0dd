using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The quiz in "Main": one category tile a Game.QuizMode member in the "QuizCategories" grid, the
/// level buttons' grid with QuizCategorySelect; and the assets: the level button prefab and the
/// categories' level sets under "QuizPrefabs/QuizCategory&lt;n&gt;".
/// </summary>
public static partial class MainScene
{
    /// <summary>The pictures of each category, in Game.QuizMode order; a picture's name is its answer.</summary>
    public static readonly string[] QuizPictures =
    {
        "Sedan Coupe Pickup Van Jeep", "Lions Eagles Rovers Rangers United", "Boot Sneaker Sandal Slipper Loafer",
        "Mail Maps Camera Music Notes", "Burger Pizza Taco Fries Hotdog", "Tea Coffee Juice Milk Cocoa",
        "Shirt Jacket Dress Scarf Jeans", "Laptop Tablet Desktop Server Netbook", "Fridge Kettle Toaster Oven Blender",
        "Bread Cheese Butter Eggs Rice",
    };

    public const int QuizDelay = 3600;

    static partial void RegisterQuizAssets()
    {
        for (int cat = 0; cat < QuizPictures.Length; cat++)
        {
            var set = Host.Prefab("QuizCategory" + cat, typeof(QuizLevelHelper));
            var names = QuizPictures[cat].Split(' ');
            set.GetComponent<QuizLevelHelper>().currentLvlType = new LvlType
            {
                name = ((Game.QuizMode)cat).ToString(),
                lvl = new List<Texture2D>(Array.ConvertAll(names, n => Texture2D.Blank(n))),
            };
            Host.RegisterAsset("QuizPrefabs/QuizCategory" + cat, set);
        }

        // A level button: its number, the open state (the button that starts it) and the closed
        // state (a lock), and one picture each for one, two and three stars.
        var item = Host.Prefab("QuizLevel", typeof(UI2DSprite), typeof(QuizLevelItem));
        var level = item.GetComponent<QuizLevelItem>();
        level.number = Label("Number", item.transform, "");
        level.lvlTypeObjs = new[] { Button("Open", item.transform, level, "StartLevel"),
            Sprite("Closed", item.transform, UnityEngine.Sprite.Blank("levelLock")).gameObject };
        level.starsObjs = new GameObject[3];
        for (int i = 0; i < 3; i++)
            level.starsObjs[i] = Inactive(Sprite("Stars" + (i + 1), item.transform, UnityEngine.Sprite.Blank("stars" + (i + 1))).gameObject);
        Host.RegisterAsset("QuizLevel", item);
    }

    static partial void BuildQuiz()
    {
        var tiles = game.quizCategoriesGrid.transform;
        tiles.GetComponent<UIGrid>().maxPerLine = 2;
        for (int cat = 0; cat < QuizPictures.Length; cat++)
        {
            string name = ((Game.QuizMode)cat).ToString();
            var tile = Button(name, tiles, game, "OpenQuizCategory", name);
            tile.GetComponent<UI2DSprite>().sprite2D = UnityEngine.Sprite.Blank("quiz" + name);
            var item = tile.AddComponent<QuizCategoryItem>();
            item.numberLevels = QuizPictures[cat].Split(' ').Length;
            item.delay = QuizDelay;
            item.available = true;
            item.completeLevels = Label("Progress", tile.transform, "");
            item.timeLable = Label("Time", Inactive(Obj("Timer", tile.transform)).transform, "");
        }

        // The level buttons' grid, filled by QuizCategorySelect from the level button prefab.
        var levels = Inactive(Obj("QuizLevels", scroll.transform, typeof(UIWidget), typeof(UIGrid)));
        levels.GetComponent<UIWidget>().width = 600;
        var resizer = Add<GridResizer>(levels);
        resizer.grid = levels.GetComponent<UIGrid>();
        resizer.grid.maxPerLine = 4;
        resizer.widget = levels.GetComponent<UIWidget>();
        resizer.SizeMultiplier = 0.2f; resizer.WidthMultiplier = 0.25f; resizer.HeightMultiplier = 0.25f;
        game.quizLevelsGrids = new[] { levels };

        var select = Add<QuizCategorySelect>(Obj("QuizCategorySelect", ui));
        select.gridScript = resizer;
        select.selectPrefab = (GameObject)Resources.Load("QuizLevel");
        select.maxItems = 6; select.itemsPerFrame = 3;
    }
}
