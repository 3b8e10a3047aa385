// Stand-in for the iTween tween library: a component that moves or scales its transform to the end value over "time", then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBounce, easeInOutElastic }
    /// <summary>
    /// Only none and loop exist here; iTween also offers pingPong.
    /// </summary>
    public enum LoopType { none, loop }

    string kind;
    bool isLocal;
    Vector3[] points;
    float duration;
    float elapsed;
    EaseType ease;
    LoopType loop;
    Hashtable args;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }

    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", true); }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Hash("scale", scale, "time", time), "scale", false);
    }

    static void Launch(GameObject target, Hashtable args, string kind, bool from)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.kind == kind)
            {
                Destroy(old);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        // Only "time" sets the length here; iTween's "speed" key is not read, so such a tween
        // lasts one second.
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.elapsed = args.ContainsKey("delay") ? -Convert.ToSingle(args["delay"]) : 0f;
        // Only an EaseType value is read here, and a missing easetype means linear; iTween also
        // takes the name as a string and defaults to easeOutExpo.
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;

        Vector3 current = tween.Current;
        Vector3 end = current;
        if (kind == "scale")
        {
            end = (Vector3)args["scale"];
        }
        else if (args.ContainsKey("position"))
        {
            end = (Vector3)args["position"];
        }
        if (args.ContainsKey("x")) end.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) end.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) end.z = Convert.ToSingle(args["z"]);

        if (kind == "move" && args.ContainsKey("path"))
        {
            Transform[] nodes = (Transform[])args["path"];
            bool fromCurrent = args.ContainsKey("movetopath") && (bool)args["movetopath"];
            tween.points = new Vector3[nodes.Length + (fromCurrent ? 1 : 0)];
            int n = 0;
            if (fromCurrent) tween.points[n++] = current;
            foreach (Transform node in nodes) tween.points[n++] = node.position;
        }
        else
        {
            // MoveFrom starts at the given value and returns to where the object is now.
            tween.points = from ? new[] { end, current } : new[] { current, end };
        }
        if (from) tween.Current = tween.points[0];
    }

    Vector3 Current
    {
        get
        {
            if (kind == "scale") return transform.localScale;
            return isLocal ? transform.localPosition : transform.position;
        }
        set
        {
            if (kind == "scale") transform.localScale = value;
            else if (isLocal) transform.localPosition = value;
            else transform.position = value;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < 0f) return;
        float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
        Current = PointAt(Ease(t));
        if (t < 1f) return;
        if (loop == LoopType.loop)
        {
            elapsed = 0f;
            return;
        }
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            if (args.ContainsKey("oncompleteparams")) target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
            else target.SendMessage((string)args["oncomplete"]);
        }
    }

    // Straight segments between the points, each taking an equal share of the time.
    Vector3 PointAt(float f)
    {
        // A path is followed through straight lines here, where iTween draws a curved spline
        // through the nodes.
        int segments = points.Length - 1;
        float s = Math.Clamp(f, 0f, 1f) * segments;
        int i = Math.Min((int)s, segments - 1);
        return points[i] + (points[i + 1] - points[i]) * (f * segments - i);
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case EaseType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t;
                const float p = 0.45f;
                float u = t * 2f - 1f;
                float wave = (float)Math.Sin((u - p / 4f) * 2f * Math.PI / p);
                return u < 0f ? -0.5f * (float)Math.Pow(2, 10 * u) * wave : 0.5f * (float)Math.Pow(2, -10 * u) * wave + 1f;
            default:
                return t;
        }
    }
}
