// Stand-in for NGUI, a UI package for Unity that no registry serves: widgets that keep their size,
// colour, text, sprite and texture; taps delivered as NGUI's camera does; buttons and their event
// delegates; grids, tables, scroll views, sliders, inputs and the tweens that NGUI plays in real time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Imitates the NGUI widgets, buttons, layout containers and tweens that the game uses, with plain
/// fields, and does their work at once. A tap reaches an object through UICamera.Tap, which sends
/// OnPress and OnClick by message. UIButton then runs its EventDelegate list, and each delegate
/// finds its method by name through reflection. Tweens advance in unscaled time, turn off at their
/// end and then run their onFinished delegates. UIRect is empty in this stub, unlike NGUI's, which
/// carries the anchor data that widgets inherit.
/// </summary>
public class UIRect : MonoBehaviour { }

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public Transform anchorTarget;
    public Vector2 anchorMin, anchorMax;

    public float alpha { get { return color.a; } set { color.a = value; } }

    /// <summary>The four sides' midpoints (left, top, right, bottom) in the space of relativeTo.</summary>
    public Vector3[] GetSides(Transform relativeTo)
    {
        Vector2 o = PivotOffset();
        float l = -o.x * width, b = -o.y * height, r = l + width, t = b + height;
        float cx = (l + r) / 2f, cy = (b + t) / 2f;
        var sides = new[] { new Vector3(l, cy, 0), new Vector3(cx, t, 0), new Vector3(r, cy, 0), new Vector3(cx, b, 0) };
        for (int i = 0; i < 4; i++)
        {
            sides[i] = transform.TransformPoint(sides[i]);
            if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        }
        return sides;
    }

    /// <summary>Anchors the widget's edges to relative points of the target's rectangle (0 its left or
    /// bottom, 1 its right or top), and places the widget there, in its parent's space.</summary>
    public void SetAnchor(GameObject target, float left, float bottom, float right, float top)
    {
        anchorTarget = target.transform;
        anchorMin = new Vector2(left, bottom);
        anchorMax = new Vector2(right, top);
        var tw = target.GetComponent<UIWidget>();
        Vector3[] s = tw != null ? tw.GetSides(transform.parent)
            : new[] { target.transform.localPosition, target.transform.localPosition, target.transform.localPosition, target.transform.localPosition };
        float l = Mathf.Lerp(s[0].x, s[2].x, left), r = Mathf.Lerp(s[0].x, s[2].x, right);
        float b = Mathf.Lerp(s[3].y, s[1].y, bottom), t = Mathf.Lerp(s[3].y, s[1].y, top);
        width = Mathf.RoundToInt(r - l);
        height = Mathf.RoundToInt(t - b);
        Vector2 o = PivotOffset();
        transform.localPosition = new Vector3(l + o.x * (r - l), b + o.y * (t - b), transform.localPosition.z);
    }

    protected Vector2 PivotOffset()
    {
        int p = (int)pivot;
        return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;
    [Range(0f, 1f)] public float fillAmount = 1f;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public object[] parameters;
    [NonSerialized] public Action callback;

    public EventDelegate() { }
    public EventDelegate(Action call) { callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters)
    {
        this.target = target; this.methodName = methodName; this.parameters = parameters;
    }

    public void Execute()
    {
        if (callback != null) { callback(); return; }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        int n = parameters == null ? 0 : parameters.Length;
        for (var t = target.GetType(); t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == methodName && m.GetParameters().Length == n)
                {
                    m.Invoke(target, n == 0 ? null : parameters);
                    return;
                }
        Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray()) d.Execute();
    }

}

/// <summary>Delivers taps as NGUI's camera does.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>A tap on go: only an active object with an enabled collider gets it; it receives
    /// OnPress(true), OnPress(false) and OnClick by message.</summary>
    public static bool Tap(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        var col = go.GetComponent<Collider>();
        if (col == null || !col.enabled) return false;
        // A child drawn over the same spot (a lock or a cover) with an enabled collider takes the tap.
        foreach (Transform t in go.transform)
        {
            var c = t.GetComponent<Collider>();
            if (t.gameObject.activeSelf && c != null && c.enabled && Vector3.Distance(t.position, go.transform.position) < 1e-4f)
                return Tap(t.gameObject);
        }
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;
    [SerializeField] Sprite mNormalSprite2D;

    public Sprite normalSprite2D
    {
        get { return mNormalSprite2D; }
        set
        {
            mNormalSprite2D = value;
            var sprite = GetComponent<UI2DSprite>();
            if (sprite != null) sprite.sprite2D = value;
        }
    }

    void OnClick()
    {
        if (isEnabled && enabled) EventDelegate.Execute(onClick);
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    void Start() { Reposition(); }

    /// <summary>Lays the active children out in cells, row by row (or column by column).</summary>
    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform)
        {
            if (hideInactive && !t.gameObject.activeSelf) continue;
            int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(a * cellWidth, -b * cellHeight, t.localPosition.z)
                : new Vector3(b * cellWidth, -a * cellHeight, t.localPosition.z);
            i++;
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns;

    /// <summary>Lays the active children out in `columns` columns (0: one row), sized by their widgets.</summary>
    public void Reposition()
    {
        int i = 0;
        float x = 0, y = 0, rowHeight = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            var w = t.GetComponent<UIWidget>();
            float cw = w != null ? w.width : 100, ch = w != null ? w.height : 100;
            if (columns > 0 && i > 0 && i % columns == 0) { x = 0; y -= rowHeight; rowHeight = 0; }
            t.localPosition = new Vector3(x, y, t.localPosition.z);
            x += cw; rowHeight = Mathf.Max(rowHeight, ch);
            i++;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public Vector3 currentMomentum = Vector3.zero;
    [NonSerialized] bool hasStart;
    [NonSerialized] Vector3 start;

    void Awake() { start = transform.localPosition; hasStart = true; }

    /// <summary>Moves the content back to where it started.</summary>
    public void ResetPosition()
    {
        // This stub only restores the position the content had in Awake and clears its momentum.
        // NGUI's ResetPosition instead moves the content to the side given by contentPivot,
        // working from the content's bounds.
        if (hasStart) transform.localPosition = start;
        currentMomentum = Vector3.zero;
    }

    /// <summary>
    /// This body is empty in this stub. NGUI's DisableSpring turns off the SpringPanel that is
    /// moving the scroll view.
    /// </summary>
    public void DisableSpring() { }
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>Moves the scroll view's content so that the target stands at its centre.</summary>
    public void CenterOn(Transform target)
    {
        var view = GetComponentInParentScroll();
        // Here the content jumps straight to the target. NGUI's CenterOn instead springs the panel
        // there over several frames, so anything that reads the position right after this call
        // sees the final spot in this stub only.
        if (view != null && target != null)
            view.transform.localPosition = -transform.localPosition - target.localPosition;
    }

    UIScrollView GetComponentInParentScroll()
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var s = t.GetComponent<UIScrollView>();
            if (s != null) return s;
        }
        return null;
    }
}

public class UISlider : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    /// <summary>Setting the value runs the onChange delegates.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";
    public List<EventDelegate> onChange = new List<EventDelegate>();

    void Awake() { if (label == null) label = GetComponent<UILabel>(); UpdateLabel(); }

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == mValue) return;
            mValue = value ?? "";
            UpdateLabel();
            EventDelegate.Execute(onChange);
        }
    }

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value; UpdateLabel(); } }

    /// <summary>Shows the value in the label, or the default text when empty.</summary>
    public void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}

public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] float factor;
    [NonSerialized] float direction = 1f;
    [NonSerialized] float delayLeft;

    protected virtual void Start() { delayLeft = delay; }

    /// <summary>Advances in real time over duration; a finished tween sets its end value and turns off.</summary>
    protected virtual void Update()
    {
        float dt = RealTime.deltaTime;
        if (delayLeft > 0) { delayLeft -= dt; return; }
        factor = duration > 0 ? Mathf.Clamp01(factor + direction * dt / duration) : (direction > 0 ? 1f : 0f);
        bool finished = direction > 0 ? factor >= 1f : factor <= 0f;
        Sample(factor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample(float f, bool isFinished) { OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f, isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        delayLeft = delay;
        enabled = true;
        Update();
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        factor = direction > 0 ? 0f : 1f;
        Sample(factor, false);
    }
}

public class TweenAlpha : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    public float value
    {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.alpha : 1f; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, f), Mathf.Lerp(from.y, to.y, f), Mathf.Lerp(from.z, to.z, f)));
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
}

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, keeping its local placement.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            Vector3 p = t.localPosition; Quaternion r = t.localRotation; Vector3 s = t.localScale;
            t.SetParent(parent.transform, false);
            t.localPosition = p; t.localRotation = r; t.localScale = s;
            go.layer = parent.layer;
        }
        return go;
    }
}

public static class RealTime
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
