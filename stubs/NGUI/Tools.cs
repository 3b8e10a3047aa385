// Stand-in for NGUI's NGUITools, NGUIMath, NGUIText, RealTime and EventDelegate: the helpers the game calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
    // The component of type T on this very object, without adding one to a placeholder.
    internal static T Own<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T[] a = go.GetComponents<T>();
        return a.Length > 0 ? a[0] : null;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    // Activating also wakes the children when none of them is active (NGUI's compatibility mode).
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = Own<T>(t.gameObject);
            if (c != null) return c;
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        Collider col = Own<Collider>(go);
        BoxCollider box = col as BoxCollider;
        if (box == null)
        {
            if (col != null) UnityEngine.Object.DestroyImmediate(col);
            box = go.AddComponent<BoxCollider>();
        }
        UpdateWidgetCollider(box);
        return box;
    }

    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go != null) UpdateWidgetCollider(Own<BoxCollider>(go));
    }

    // The box covers the widget on the object, or else every widget below it.
    static void UpdateWidgetCollider(BoxCollider box)
    {
        if (box == null) return;
        UIWidget w = Own<UIWidget>(box.gameObject);
        if (w != null)
        {
            Vector4 r = w.drawingDimensions;
            box.center = new Vector3((r.x + r.z) * 0.5f, (r.y + r.w) * 0.5f, 0f);
            box.size = new Vector3(r.z - r.x, r.w - r.y, 0f);
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform, false);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }
}

public static class NGUIMath
{
    // Bounds of every widget under trans (itself included), in trans's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            Vector4 r = w.drawingDimensions;
            float[] xs = { r.x, r.z }, ys = { r.y, r.w };
            foreach (float x in xs)
                foreach (float y in ys)
                {
                    Vector3 v = trans.InverseTransformPoint(w.transform.TransformPoint(new Vector3(x, y, 0f)));
                    if (!any) { min = v; max = v; any = true; }
                    else
                    {
                        min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                        max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                    }
                }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

// Real time, which Time.timeScale does not slow down.
public class RealTime : MonoBehaviour
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// A call to make later: a delegate, or a method named on a MonoBehaviour (as wired in the inspector).
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        // Only an instance method with no parameters is found here, and nothing is passed to it;
        // NGUI's EventDelegate can also call methods with parameters set in the inspector.
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) return false;
        m.Invoke(target, null);
        return true;
    }

    bool Matches(Callback call)
    {
        return mCallback != null && mCallback == call;
    }

    // Runs each delegate once; handlers may change the list while it runs; one-shot ones are removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // An exception from one handler stops the rest of the list in this stub, whereas
                // NGUI's Execute catches and logs it and goes on with the next delegate.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Matches(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
