// Stands in for NGUI 2.x helpers: NGUITools, NGUIMath and BetterList<T>.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    // Activates go; when none of its children is active, activates them too, down the tree.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (!state) { go.SetActive(false); return; }
        go.SetActive(true);
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) SetActive(t.GetChild(i).gameObject, true);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    // A destroyed object leaves its parent at once, so a grid laid out this frame no longer counts it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    // max is inclusive.
    public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }

    public static T[] FindActive<T>() where T : Component
    {
        return Engine.AllGameObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = Own<T>(t.gameObject);
            if (c != null) return c;
        }
        return null;
    }

    // No sound is played here.
    public static void PlaySound(AudioClip clip) { }

    // Nothing is drawn here, so pixel-perfect means whole-pixel positions, down the tree.
    public static void MakePixelPerfect(Transform t)
    {
        t.localPosition = Round(t.localPosition);
        for (int i = 0; i < t.childCount; i++) MakePixelPerfect(t.GetChild(i));
    }

    internal static Vector3 Round(Vector3 v)
    {
        return new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
    }

    internal static List<Transform> ActiveChildren(Transform t)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) list.Add(t.GetChild(i));
        return list;
    }

    // A component already on go; never adds one, not even on a placeholder.
    internal static T Own<T>(GameObject go) where T : Component
    {
        return go.GetComponents<T>().FirstOrDefault();
    }
}

public static class NGUIMath
{
    // Bounds of the widgets under content, in relativeTo's space. A widget covers its unit square
    // (scaled by its transform, as NGUI 2 sizes widgets), placed by its pivot.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            float left = w.pivot == UIWidget.Pivot.Left ? 0f : -0.5f;
            for (int c = 0; c < 4; c++)
            {
                Vector3 p = new Vector3(left + (c & 1), (c >> 1) - 0.5f, 0f);
                p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(p));
                if (!any) { min = max = p; any = true; continue; }
                min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
                max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}

public class BetterList<T>
{
    T[] buffer = new T[8];
    public int size;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public void RemoveAt(int index)
    {
        System.Array.Copy(buffer, index + 1, buffer, index, size - index - 1);
        buffer[--size] = default(T);
    }

    public bool Remove(T item)
    {
        int i = System.Array.IndexOf(buffer, item, 0, size);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void Clear() { size = 0; }

    // Walks the current items by index, so removing while walking does not throw.
    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }
}
