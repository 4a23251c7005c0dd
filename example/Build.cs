/*
 * Creates scene objects in code. Obj makes a named GameObject, parents it and adds the given
 * component types. The other helpers build on Obj by setting a local position, adding a UILabel,
 * UI2DSprite or UIButton, or deactivating the object and returning it so calls can be nested.
 */
using System;
using UnityEngine;

/// <summary>Small helpers for building scene objects in code, as a scene file would hold them.</summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local values instead of its world position, so
        // later localPosition assignments are relative to the parent. A null parent leaves the
        // object at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = Obj(name, parent, components);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static UILabel Label(string name, Transform parent, string text, Vector3 localPosition = default(Vector3))
    {
        var l = Obj(name, parent, localPosition).AddComponent<UILabel>();
        l.text = text;
        return l;
    }

    public static UI2DSprite Sprite(string name, Transform parent, Sprite sprite, Vector3 localPosition = default(Vector3))
    {
        var s = Obj(name, parent, localPosition).AddComponent<UI2DSprite>();
        s.sprite2D = sprite;
        return s;
    }

    /// <summary>A tappable button: collider, UIButton and its onClick delegate to target.method(args).</summary>
    public static GameObject Button(string name, Transform parent, MonoBehaviour target, string method, params object[] args)
    {
        var go = Obj(name, parent, typeof(BoxCollider), typeof(UI2DSprite));
        var b = go.AddComponent<UIButton>();
        // With a null target no delegate is added, so callers can attach their own onClick entries
        // afterwards.
        if (target != null) b.onClick.Add(new EventDelegate(target, method, args));
        return go;
    }

    /// <summary>
    /// Returns its argument so an object can be built and hidden in one expression.
    /// </summary>
    public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    public static Sprite[] Sprites(string prefix, int count)
    {
        var s = new Sprite[count];
        // Names run from prefix plus 0 upward: Sprites("hardTab", 2) gives "hardTab0" and
        // "hardTab1". A count of 0 gives an empty array.
        for (int i = 0; i < count; i++) s[i] = UnityEngine.Sprite.Blank(prefix + i);
        return s;
    }
}
