/*
 * Turns each typed line into host actions. Run splits the line into words and dispatches on the
 * first one, and most commands then advance the game through Frames, which runs Host frames.
 * Objects are located by Find, which scans every Transform and matches a name or a slash path from
 * the bottom up, with Named resolving indexed parts. Drag passes one shared PointerEventData to
 * the active pointer handlers. Show, ShowObject and Board write the hierarchy, one object's fields
 * or the board's sequin faces as text to the writer given at construction.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reads the player's typed lines and does the host's part for each: taps, drags, typing, sliders,
/// the inspector, the device's tilt, frames, and the screen, board and preferences as text.
/// </summary>
public partial class Player
{
    readonly TextWriter output;
    /// <summary>Whether frames are paced in real time (the start program) or run at once (tests).</summary>
    public bool realTime;

    public Player(TextWriter output) { this.output = output; }

    public static void RegisterScenes()
    {
        MainScene.Register();
        RegisterQuizScene();
        RegisterSymmetryScene();
        RegisterLoadingScene();
    }

    // The other scenes, each in a file of its own.
    static partial void RegisterQuizScene();
    static partial void RegisterSymmetryScene();
    static partial void RegisterLoadingScene();

    public void Frames(float seconds)
    {
        // The seconds are rounded to a whole number of frames, at least one. With seconds equal to
        // Host.FrameTime, n is 1, and 0 or a tiny wait also gives 1.
        int n = Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameTime));
        for (int i = 0; i < n; i++)
        {
            Host.Frame();
            // Pacing at 16 ms a frame happens only when realTime is set, so tests run every frame
            // at once.
            if (realTime) System.Threading.Thread.Sleep(16);
        }
    }

    public void Run(string line)
    {
        // Empty entries are removed, so repeated spaces never make empty words; blank lines and
        // lines starting with "#" do nothing.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // Parsing with the invariant culture reads "0.5" the same on any locale. A missing or bad
        // number throws out of Run.
        float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "click":
                var target = Find(words[1]);
                // A failed tap is reported but still followed by a frame.
                if (!UICamera.Tap(target)) output.WriteLine("nothing to tap at " + words[1]);
                Frames(Host.FrameTime);
                break;
            case "drag":
                // Without a fifth number, the pointer moves at most 20 units per frame.
                Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), words.Length > 5 ? F(5) : 20f);
                break;
            case "type":
                // The rest of the words are rejoined with single spaces, so runs of spaces in the
                // typed text collapse to one.
                Find(words[1]).GetComponent<UIInput>().value = string.Join(" ", words.Skip(2));
                Frames(Host.FrameTime);
                break;
            case "slide":
                Find(words[1]).GetComponent<UISlider>().value = F(2);
                Frames(Host.FrameTime);
                break;
            case "set":
                Set(Find(words[1]), words[2], words[3], string.Join(" ", words.Skip(4)));
                Frames(Host.FrameTime);
                break;
            case "tilt":
                Input.acceleration = new Vector3(F(1), F(2), F(3));
                // The same three numbers drive the accelerometer and the gyro, each scaled by 90
                // into Euler degrees, so a tilt of 1 0 0 gives 90° about x.
                Input.gyro.attitude = Quaternion.Euler(F(1) * 90f, F(2) * 90f, F(3) * 90f);
                Frames(Host.FrameTime);
                break;
            case "wait":
                Frames(F(1));
                break;
            case "show":
                if (words.Length > 1) ShowObject(Find(words[1]));
                else foreach (var go in Roots()) Show(go, 0);
                break;
            case "board":
                Board();
                break;
            // Keys are listed in ordinal order so the output is stable; the first character of
            // each stored value is dropped before printing.
            case "prefs":
                foreach (var kv in PlayerPrefs.All.OrderBy(k => k.Key, StringComparer.Ordinal))
                    output.WriteLine(kv.Key + " = " + kv.Value.Substring(1));
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static GameObject[] Roots()
    {
        // FindObjectsOfTypeAll also returns inactive objects; Show then skips those that are
        // inactive.
        return Resources.FindObjectsOfTypeAll<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
    }

    /// <summary>The active object of that name, or of that path ("Parent/Child").</summary>
    public static GameObject Find(string path)
    {
        // For each active Transform named like the last part, the loop climbs parents while they
        // match the earlier parts, and i reaching 0 means the whole path matched. The path need
        // not start at a root, so "Answer1/Text" works. The first match in enumeration order wins.
        var parts = path.Split('/');
        foreach (var t in Resources.FindObjectsOfTypeAll<Transform>())
        {
            if (!Named(t, parts[parts.Length - 1]) || !t.gameObject.activeInHierarchy) continue;
            var p = t;
            int i = parts.Length - 1;
            while (i > 0 && p.parent != null && Named(p.parent, parts[i - 1])) { p = p.parent; i--; }
            if (i == 0) return t.gameObject;
        }
        throw new ArgumentException("no active object named " + path);
    }

    /// <summary>Whether t is named part; "NAME[i]" is the i-th (from 0) child of that name in its parent.</summary>
    static bool Named(Transform t, string part)
    {
        // A part without brackets is a plain name test; an indexed part needs a parent to count
        // siblings in.
        int b = part.IndexOf('[');
        if (b < 0) return t.name == part;
        string name = part.Substring(0, b);
        if (t.name != name || t.parent == null) return false;
        // The index lies between the brackets. For "Star[1]", n is 1, and t matches only if one
        // earlier sibling is named "Star", making it the second child of that name.
        int n = int.Parse(part.Substring(b + 1, part.Length - b - 2)), k = 0;
        foreach (Transform s in t.parent) { if (s == t) return k == n; if (s.name == name) k++; }
        return false;
    }

    void Drag(Vector2 from, Vector2 to, float perFrame)
    {
        // One PointerEventData is reused through down, drags and up, so handlers see the same
        // object with a moving position.
        var data = new PointerEventData { position = from };
        foreach (var h in Handlers<IPointerDownHandler>()) h.OnPointerDown(data);
        Frames(Host.FrameTime);
        // For example, a drag from (0,0) to (100,0) at 20 per frame takes 5 steps, landing at x =
        // 20, 40, 60, 80 and 100; the last step always reaches `to` exactly.
        int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, to) / perFrame));
        for (int i = 1; i <= steps; i++)
        {
            Vector2 p = from + (to - from) * ((float)i / steps);
            data.position = p;
            foreach (var h in Handlers<IDragHandler>()) h.OnDrag(data);
            Frames(Host.FrameTime);
        }
        foreach (var h in Handlers<IPointerUpHandler>()) h.OnPointerUp(data);
        Frames(Host.FrameTime);
    }

    static T[] Handlers<T>()
    {
        // Only active and enabled behaviours implementing T are returned. The list is rebuilt on
        // each call, so handlers enabled during a drag receive the later events.
        return Resources.FindObjectsOfTypeAll<MonoBehaviour>().Where(b => b.isActiveAndEnabled).OfType<T>().ToArray();
    }

    static void Set(GameObject go, string component, string field, string value)
    {
        // The component is matched by its simple type name, and the first one found is used. The
        // field may be private. Enums are parsed by name, strings are taken as typed, and other
        // types are converted with the invariant culture.
        var c = go.GetComponents<Component>().First(x => x.GetType().Name == component);
        var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object v = f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value)
            : f.FieldType == typeof(string) ? value
            : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
        f.SetValue(c, v);
    }

    void Show(GameObject go, int depth)
    {
        // An object that is inactive itself is skipped together with its whole subtree.
        if (!go.activeSelf) return;
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        foreach (var c in go.GetComponents<Component>())
        {
            // A disabled or fully transparent widget is marked hidden; the else chain then skips
            // its text or sprite.
            if (c is UIWidget w && (!w.enabled || w.color.a <= 0f)) sb.Append(" (hidden)");
            else if (c is UILabel l) sb.Append(" \"").Append(l.text).Append('"');
            else if (c is UI2DSprite s && s.sprite2D != null) sb.Append(" [").Append(s.sprite2D.name).Append(']');
            else if (c is UITexture t && t.mainTexture != null) sb.Append(" [texture ").Append(t.mainTexture.name).Append(']');
            else if (c is UnityEngine.UI.Text tx) sb.Append(" \"").Append(tx.text).Append('"');
        }
        output.WriteLine(sb.ToString());
        // The board objects print their child count instead of one line per sequin.
        if (go.name == "def" || go.name == "mini")
        {
            if (go.transform.childCount > 0) output.WriteLine(new string(' ', depth * 2 + 2) + "(" + go.transform.childCount + " sequins)");
            return;
        }
        foreach (Transform t in go.transform) Show(t.gameObject, depth + 1);
    }

    void ShowObject(GameObject go)
    {
        output.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position
            + (go.transform.eulerAngles != Vector3.zero ? " turned " + go.transform.eulerAngles : ""));
        foreach (var c in go.GetComponents<Component>())
        {
            output.WriteLine("  " + c.GetType().Name);
            if (c is Transform) continue;
            // The walk climbs from the concrete type and stops at the Unity base types. Each level
            // prints only the public instance fields it declares, so public fields of script base
            // classes are included too.
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    output.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }

    static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            // Material is tested before UnityEngine.Object because a Material is also an Object.
            case Material m:
                return m.name + " {" + string.Join(", ", m.textures.Select(kv => kv.Key + ": " + (kv.Value ? kv.Value.name : "none"))
                    .Concat(m.colors.Select(kv => kv.Key + ": " + kv.Value))
                    .Concat(m.matrices.Select(kv => kv.Key + ": " + kv.Value.ToString().Replace("\n", " ")))) + "}";
            // Unity's bool conversion makes a destroyed object print "null".
            case UnityEngine.Object o: return o ? o.name : "null";
            // String is tested before IEnumerable because a string is enumerable and would
            // otherwise print as characters.
            case string s: return "\"" + s + "\"";
            // Only the first 12 elements are shown, each formatted by the same rules.
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Take(12).Select(Format)) + "]";
            default: return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The active board, row by row from the top, one character a sequin by the face it
    /// shows (1: side 1, 0: side 0); the two offset layers side by side.</summary>
    void Board()
    {
        // "def" is looked for first and "mini" only if no active "def" exists.
        var board = new[] { "def", "mini" }.Select(n => GameObject.Find(n)).FirstOrDefault(g => g != null);
        if (board == null) { output.WriteLine("no board shown"); return; }
        var seqs = Enumerable.Range(0, board.transform.childCount).Select(i => board.transform.GetChild(i)).ToArray();
        // The first half of the children is one layer and the rest the other; with an odd count
        // the extra sequin goes to the second layer.
        int half = seqs.Length / 2;
        var layers = new[] { seqs.Take(half).ToArray(), seqs.Skip(half).ToArray() };
        // Rows are grouped by y rounded to 3 decimals so float noise does not split a row. Rows
        // are ordered top first and each row left to right by x, and child 1 being active means
        // side 1.
        var rows = layers.Select(l => l.GroupBy(t => (float)Math.Round(t.position.y, 3)).OrderByDescending(g => g.Key)
            .Select(g => new string(g.OrderBy(t => t.position.x).Select(t => t.GetChild(1).gameObject.activeSelf ? '1' : '0').ToArray())).ToArray()).ToArray();
        // The first layer sets the row count, and a missing row of the second layer prints as
        // empty.
        for (int r = 0; r < rows[0].Length; r++) output.WriteLine(rows[0][r] + " " + (r < rows[1].Length ? rows[1][r] : ""));
    }
}
