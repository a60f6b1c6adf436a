// Helpers for building scenes in code, as the Unity editor would have laid them out: a canvas
// scaled from a 1280x720 reference, UI objects placed from its centre, blank sprites named after
// the field they fill, and buttons wired with inspector-style persistent calls.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    public static Transform Canvas;

    public static Transform NewCanvas()
    {
        var go = new GameObject("Canvas", typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        float s = Screen.height / 720f;
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        rt.localScale = new Vector3(s, s, 1);
        rt.sizeDelta = new Vector2(Screen.width / s, 720);
        Canvas = rt;
        return rt;
    }

    public static RectTransform R(GameObject go) => (RectTransform)go.transform;
    public static RectTransform R(Component c) => (RectTransform)c.transform;

    // A UI object at (x, y) in its parent; with an image unless image is false. Only buttons and
    // what asks for it catch the pointer.
    public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100,
        bool image = true, bool raycast = false, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent ?? Canvas, false);
        R(go).anchoredPosition = new Vector2(x, y);
        R(go).sizeDelta = new Vector2(w, h);
        if (image) go.AddComponent<Image>().raycastTarget = raycast;
        go.SetActive(active);
        return go;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
    {
        Image img = Ui(name, parent, x, y, w, h, true, false, active).GetComponent<Image>();
        img.sprite = Sprite.Blank(name);
        return img;
    }

    public static Text Label(string name, Transform parent, float x, float y, string text = "", float w = 200, float h = 40)
    {
        var t = Ui(name, parent, x, y, w, h, false).AddComponent<Text>();
        t.raycastTarget = false;
        t.text = text;
        return t;
    }

    public static Button Btn(string name, Transform parent, float x, float y, UnityEngine.Object target, string method,
        object arg = null, float w = 100, float h = 60, bool active = true)
    {
        GameObject go = Ui(name, parent, x, y, w, h, true, true, active);
        go.GetComponent<Image>().sprite = Sprite.Blank(name);
        var b = go.AddComponent<Button>();
        if (target != null) b.onClick.AddPersistentListener(target, method, arg);
        return b;
    }

    public static GameObject World(string name, Transform parent, float x, float y, float scale = 1, bool sprite = false)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = new Vector3(scale, scale, 1);
        if (sprite) go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name);
        return go;
    }

    public static Sprite[] Sprites(string field, int count) =>
        Enumerable.Range(0, count).Select(i => Sprite.Blank($"{field}[{i}]")).ToArray();

    public static RectTransform[] Rects(string name, Transform parent, int count, float x0, float dx, float y = 0) =>
        Enumerable.Range(0, count).Select(i => R(Img($"{name}{i + 1}", parent, x0 + dx * i, y).gameObject)).ToArray();

    public static Image[] Images(string name, Transform parent, int count, float x0, float dx, float y = 0) =>
        Enumerable.Range(0, count).Select(i => Img($"{name}{i + 1}", parent, x0 + dx * i, y)).ToArray();

    // Fills every Sprite field still empty with a blank sprite named after the field.
    public static T Blank<T>(T component) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (f.FieldType == typeof(Sprite) && f.GetValue(component) == null) f.SetValue(component, Sprite.Blank(f.Name));
        return component;
    }

    public static GameObject Prefab(GameObject go)
    {
        go.transform.SetParent(null, false);
        Host.MakeAsset(go);
        return go;
    }
}
