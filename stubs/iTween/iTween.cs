// Stand-in for iTween: tweens started from a Hashtable of arguments (iTween.Hash), each run by an
// iTween component added to the object. MoveTo (a position, x/y/z, or a Catmull-Rom path through
// "path" points), ScaleTo, ScaleBy (x/y/z), RotateTo and ValueTo (a float or a Rect, handed to
// "onupdate") advance every Update by Time.deltaTime after "delay", shaped by "easetype"; at the
// end "oncomplete" is sent to "oncompletetarget" (the object by default) with "oncompleteparams",
// and the tween removes itself unless "looptype" is loop or pingPong. Keys are not case-sensitive;
// ease and loop types may be given by name. Only the ease types the project names are known.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutCubic, easeInExpo, easeOutExpo, linear }

    public enum LoopType { none, loop, pingPong }

    public string type;
    public string method;
    public bool isRunning;

    Hashtable args;
    float time = 1f;
    float delay = 0f;
    bool delayDone;
    EaseType easeType = EaseType.easeOutExpo;
    LoopType loopType = LoopType.none;
    bool isLocal;
    float runningTime;
    float percentage;
    bool reverse;
    bool loop;

    // move / scale / rotate: start and end
    Vector3 from3, to3;
    // move along a path: the spline's control points
    Vector3[] pathPoints;
    // value: start and end, as one number (a float) or four (a Rect), and the kind handed to onupdate
    float[] fromV, toV;
    Type valueType;

    /// <summary>Makes an argument table from key, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }

    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Launch(target, Hash("rotation", rotation, "time", time), "rotate", "to");
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    /// <summary>Stops the object's tweens where they are until Resume.</summary>
    public static void Pause(GameObject target)
    {
        foreach (iTween item in target.GetComponents<iTween>()) item.enabled = false;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween item in target.GetComponents<iTween>()) item.enabled = true;
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null || args == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.method = method;
        tween.args = CleanArgs(args);
        tween.ReadArgs();
    }

    /// <summary>Lower-case keys; whole and double numbers become floats.</summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object v = item.Value;
            if (v is int) v = (float)(int)v;
            else if (v is double) v = (float)(double)v;
            clean[item.Key.ToString().ToLowerInvariant()] = v;
        }
        return clean;
    }

    void ReadArgs()
    {
        // "speed" is never read, so the duration always comes from "time" (1 second by default);
        // real iTween works out a move's duration from "speed" when it is given.
        if (args.Contains("time")) time = Convert.ToSingle(args["time"]);
        if (args.Contains("delay")) delay = Convert.ToSingle(args["delay"]);
        if (args.Contains("islocal")) isLocal = (bool)args["islocal"];
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
        }
        if (args.Contains("looptype"))
        {
            object l = args["looptype"];
            loopType = l is LoopType ? (LoopType)l : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true);
        }
    }

    void Start()
    {
        if (delay <= 0f) TweenStart();
    }

    void Update()
    {
        if (!delayDone)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            TweenStart();
        }
        if (!isRunning) return;
        if (!reverse ? percentage < 1f : percentage > 0f)
        {
            Apply();
            CallBack("onupdate");
            runningTime += Time.deltaTime;
            percentage = time <= 0f ? 1f : runningTime / time;
            if (reverse) percentage = 1f - percentage;
        }
        else TweenComplete();
    }

    void TweenStart()
    {
        delayDone = true;
        if (!loop)
        {
            if (ConflictCheck()) return;
            GenerateTargets();
        }
        // No "onstart" callback is sent here, unlike real iTween, which sends "onstart" when a
        // tween begins.
        isRunning = true;
    }

    /// <summary>A tween of the same kind already running on the object gives way, or this one does if they are the same.</summary>
    bool ConflictCheck()
    {
        foreach (iTween item in GetComponents<iTween>())
        {
            if (item == this || !item.isRunning || item.type != type || item.type == "value") continue;
            if (item.method != method) continue;
            if (SameArgs(item.args, args))
            {
                Dispose();
                return true;
            }
            item.Dispose();
        }
        return false;
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in b)
            if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
        return true;
    }

    void TweenComplete()
    {
        isRunning = false;
        percentage = percentage > 0.5f ? 1f : 0f;
        Apply();
        if (type == "value") CallBack("onupdate");
        if (loopType == LoopType.none) Dispose();
        else TweenLoop();
        CallBack("oncomplete");
    }

    void TweenLoop()
    {
        if (loopType == LoopType.loop)
        {
            percentage = 0f;
            runningTime = 0f;
            Apply();
        }
        else
        {
            reverse = !reverse;
            runningTime = 0f;
        }
        loop = true;
        isRunning = true;
    }

    void Dispose()
    {
        isRunning = false;
        Destroy(this);
    }

    void CallBack(string callbackType)
    {
        if (!args.Contains(callbackType)) return;
        string message = args[callbackType] as string;
        if (message == null) return;
        GameObject target = args.Contains(callbackType + "target") ? args[callbackType + "target"] as GameObject : gameObject;
        if (target == null) return;
        target.SendMessage(message, args[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
    }

    // --- targets ---
    Vector3 Position { get { return isLocal ? transform.localPosition : transform.position; } }

    void SetPosition(Vector3 p)
    {
        if (isLocal) transform.localPosition = p;
        else transform.position = p;
    }

    void GenerateTargets()
    {
        if (type == "move")
        {
            if (args.Contains("path")) GeneratePath();
            else
            {
                from3 = Position;
                to3 = from3;
                // "position" is cast to Vector3, so a Transform throws an InvalidCastException
                // here; real iTween also accepts a Transform and moves to its position.
                if (args.Contains("position")) to3 = (Vector3)args["position"];
                else ReadXYZ(ref to3);
            }
        }
        else if (type == "scale")
        {
            from3 = transform.localScale;
            if (method == "by")
            {
                Vector3 amount = Vector3.one;
                ReadXYZ(ref amount);
                to3 = Vector3.Scale(from3, amount);
            }
            else to3 = (Vector3)args["scale"];
        }
        else if (type == "rotate")
        {
            from3 = isLocal ? transform.localEulerAngles : transform.eulerAngles;
            Vector3 r = (Vector3)args["rotation"];
            to3 = new Vector3(ShortestAngle(from3.x, r.x), ShortestAngle(from3.y, r.y), ShortestAngle(from3.z, r.z));
        }
        else if (type == "value")
        {
            object f = args["from"];
            valueType = f.GetType();
            fromV = ToNumbers(f);
            toV = ToNumbers(args["to"]);
        }
    }

    void ReadXYZ(ref Vector3 v)
    {
        if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
    }

    static float ShortestAngle(float start, float end)
    {
        float d = Mathf.Repeat(end - start + 180f, 360f) - 180f;
        return start + d;
    }

    /// <summary>The path's points, led by the current position, with the spline's two end control points.</summary>
    void GeneratePath()
    {
        // Only a Vector3[] is accepted; real iTween also takes a Transform[] for "path", which
        // this cast rejects with an InvalidCastException.
        Vector3[] supplied = (Vector3[])args["path"];
        bool plotStart = supplied.Length > 0 && Position != supplied[0];

        Vector3[] pts = new Vector3[supplied.Length + (plotStart ? 3 : 2)];
        int offset = 1;
        if (plotStart)
        {
            pts[1] = Position;
            offset = 2;
        }
        Array.Copy(supplied, 0, pts, offset, supplied.Length);
        pts[0] = pts[1] + (pts[1] - pts[2]);
        pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);

        if (pts[1] == pts[pts.Length - 2])
        {
            pts[0] = pts[pts.Length - 3];
            pts[pts.Length - 1] = pts[2];
        }
        pathPoints = pts;
    }

    static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    static float[] ToNumbers(object v)
    {
        if (v is Rect) { Rect a = (Rect)v; return new float[] { a.x, a.y, a.width, a.height }; }
        // Any value other than a Rect must be convertible to a number, so a Vector2, Vector3 or
        // Color throws in Convert.ToSingle; real iTween's ValueTo also tweens those types.
        return new float[] { Convert.ToSingle(v) };
    }

    object FromNumbers(float[] n)
    {
        if (valueType == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
        return n[0];
    }

    Vector3 Ease(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(Ease(a.x, b.x, t), Ease(a.y, b.y, t), Ease(a.z, b.z, t));
    }

    /// <summary>Sets the object (or hands on the value) for the current percentage.</summary>
    void Apply()
    {
        if (type == "move")
        {
            if (pathPoints != null) SetPosition(Interp(pathPoints, Mathf.Clamp01(Ease(0f, 1f, percentage))));
            else SetPosition(Ease(from3, to3, percentage));
        }
        else if (type == "scale") transform.localScale = Ease(from3, to3, percentage);
        else if (type == "rotate")
        {
            Vector3 e = Ease(from3, to3, percentage);
            if (isLocal) transform.localEulerAngles = e;
            else transform.eulerAngles = e;
        }
        else if (type == "value")
        {
            float[] n = new float[fromV.Length];
            for (int i = 0; i < n.Length; i++) n[i] = Ease(fromV[i], toV[i], percentage);
            args["onupdateparams"] = FromNumbers(n);
        }
    }

    float Ease(float start, float end, float value)
    {
        end -= start;
        switch (easeType)
        {
            case EaseType.easeInOutCubic:
                value /= 0.5f;
                if (value < 1f) return end * 0.5f * value * value * value + start;
                value -= 2f;
                return end * 0.5f * (value * value * value + 2f) + start;
            case EaseType.easeInExpo:
                return end * Mathf.Pow(2f, 10f * (value - 1f)) + start;
            case EaseType.easeOutExpo:
                return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
            default:
                return start + end * value;
        }
    }
}
