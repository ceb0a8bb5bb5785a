// Stand-in for the Unity engine's player loop, which the host program drives: the scene's root
// objects, the MonoBehaviour messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy), Invoke, coroutines, deferred Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's side of the program. The host calls Reset once, then Step(dt) once a frame.
    /// </summary>
    public static class EngineHost
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static string pendingScene;
        static int pendingOperations;

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Invoked on the main thread at the start of each frame (web replies are handed over here).</summary>
        internal static readonly Queue<Action> mainThreadQueue = new Queue<Action>();

        internal static Scene ActiveScene = new Scene("Main");

        /// <summary>Clears the scene and every timer, and starts a fresh scene with the given name.</summary>
        public static void Reset(string firstSceneName = "Main")
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            Errors.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.ResetClock();
            PlayerPrefs.ResetCache();
            Resources.ClearCache();
            ActiveScene = new Scene(firstSceneName);
        }

        /// <summary>Web requests and other work in flight; the host waits for them to finish.</summary>
        public static int PendingOperations { get { return System.Threading.Volatile.Read(ref pendingOperations); } }

        internal static void OperationStarted() { System.Threading.Interlocked.Increment(ref pendingOperations); }

        internal static void OperationFinished(Action onMainThread)
        {
            lock (mainThreadQueue) mainThreadQueue.Enqueue(onMainThread);
            System.Threading.Interlocked.Decrement(ref pendingOperations);
        }

        internal static void RunOnMainThread(Action a) { lock (mainThreadQueue) mainThreadQueue.Enqueue(a); }

        // --- the scene's roots ---
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>The root objects of the scene, in creation order.</summary>
        public static GameObject[] SceneRoots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in roots) if (!g.destroyed) list.Add(g);
            return list.ToArray();
        }

        // --- lifecycle ---
        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !c.gameObject.activeInHierarchy) return;
            Awaken(mb);
            if (mb.EnabledFlag && !mb.enabledCalled && !mb.destroyed) CallEnable(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            behaviours.Add(mb);
            Send(mb, "Awake");
        }

        static void CallEnable(MonoBehaviour mb)
        {
            mb.enabledCalled = true;
            Send(mb, "OnEnable");
        }

        static void CallDisable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (!go.activeInHierarchy) return;
                Awaken(mb);
                if (mb.EnabledFlag && !mb.enabledCalled && !mb.destroyed && go.activeInHierarchy) CallEnable(mb);
            }
            foreach (Transform child in go.transform.ChildList.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                CallDisable(mb);
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.ChildList.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (value)
            {
                Awaken(mb);
                if (!mb.enabledCalled) CallEnable(mb);
            }
            else CallDisable(mb);
        }

        // --- calling scripts ---
        internal static void Send(Component c, string message)
        {
            MethodInfo m = MessageCache.Find(c.GetType(), message);
            if (m != null) Invoke(c, m, null);
        }

        internal static object Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    object a = arg;
                    if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                    args = new object[] { a };
                }
                object r = m.Invoke(c, args);
                IEnumerator e = r as IEnumerator;
                if (e != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException ?? ex);
                return null;
            }
        }

        /// <summary>Records and prints a script's exception, as the Unity console would.</summary>
        public static void Report(Exception ex)
        {
            Errors.Add(ex);
            Console.Error.WriteLine("[engine] " + ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        // --- the frame ---
        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            RunMainThreadQueue();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                DoLoadScene(scene);
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Send(mb, "Start");
            }

            // FixedUpdate runs exactly once each Step whatever dt is, unlike Unity, which runs it
            // zero or more times per frame to keep pace with Time.fixedDeltaTime.
            CallAll("FixedUpdate");
            ResumeCoroutines(CoroutinePhase.Fixed);
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(CoroutinePhase.Update);
            CallAll("LateUpdate");
            ResumeCoroutines(CoroutinePhase.EndOfFrame);
            RunDestroyQueue();
        }

        static void RunMainThreadQueue()
        {
            while (true)
            {
                Action a;
                lock (mainThreadQueue)
                {
                    if (mainThreadQueue.Count == 0) return;
                    a = mainThreadQueue.Dequeue();
                }
                try { a(); }
                catch (Exception ex) { Report(ex); }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                MethodInfo m = MessageCache.Find(mb.GetType(), message);
                if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
            }
        }

        // --- Invoke ---
        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.time > Time.time || !invokes.Contains(e)) continue;
                invokes.Remove(e);
                if (e.owner.destroyed) continue;
                // As in Unity, an Invoke is called even while its object is inactive.
                MethodInfo m = MessageCache.Find(e.owner.GetType(), e.method);
                if (m != null) Invoke(e.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // --- coroutines ---
        enum CoroutinePhase { Fixed, Update, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
            }
            catch (Exception ex)
            {
                Report(ex);
                Finish(c);
                return;
            }
            object cur = c.routine.Current;
            IEnumerator nested = cur as IEnumerator;
            if (nested != null) cur = StartCoroutine(c.owner, nested);
            YieldInstruction y = cur as YieldInstruction;
            if (y != null) y.Begin();
            c.wait = cur;
            c.yieldFrame = Time.frameCount;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void ResumeCoroutines(CoroutinePhase phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                object w = c.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = phase == CoroutinePhase.EndOfFrame;
                else if (w is WaitForFixedUpdate) ready = phase == CoroutinePhase.Fixed && Time.frameCount > c.yieldFrame;
                else if (phase != CoroutinePhase.Update) ready = false;
                else if (w is YieldInstruction) ready = !((YieldInstruction)w).KeepWaiting() && (Time.frameCount > c.yieldFrame || w is Coroutine || w is AsyncOperation);
                else ready = Time.frameCount > c.yieldFrame;
                if (ready) Advance(c);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner)) Finish(c);
        }

        // --- destroy ---
        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> kv in destroyQueue.ToArray())
            {
                if (kv.Value > Time.time) continue;
                destroyQueue.Remove(kv);
                if (!kv.Key.destroyed) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.DetachFromParentForDestroy();
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (c.gameObject.activeInHierarchy) CallDisable(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.ChildList.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    if (mb.awoken) Send(mb, "OnDestroy");
                    Forget(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            mb.destroyed = true;
            behaviours.Remove(mb);
            StopAllCoroutines(mb);
            CancelInvoke(mb, null);
        }

        // --- scenes ---
        internal static void RequestScene(string name) { pendingScene = name; }

        static void DoLoadScene(string name)
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.dontDestroyOnLoad) DestroyNow(go);
            ActiveScene = new Scene(name);
            // The named scene's own objects are never built, and the new scene holds only this
            // camera, unlike Unity, which loads the objects saved in that scene.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            SceneManager.RaiseLoaded(ActiveScene);
        }
    }

    public class YieldInstruction
    {
        internal virtual void Begin() { }
        internal virtual bool KeepWaiting() { return false; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal override bool KeepWaiting() { return !done; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float seconds;
        float until;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        internal override void Begin() { until = Time.time + seconds; }
        internal override bool KeepWaiting() { return Time.time < until; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        internal override bool KeepWaiting() { return keepWaiting; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// progress only jumps from 0 to 1 in this stub, unlike Unity, which reports values in
        /// between while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// A handler added after Complete has run is never called here, unlike Unity, which calls
        /// it at once when the operation is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            if (completed != null) completed(this);
        }

        internal override bool KeepWaiting() { return !isDone; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
        public bool IsValid() { return sceneName != null; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>Loading a scene gives a fresh scene as Unity's default one: only a "Main Camera".</summary>
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return EngineHost.ActiveScene; }

        /// <summary>
        /// Any name is accepted and gives an empty scene here, unlike Unity, which logs an error
        /// for a scene that is not in the build.
        /// </summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }

        /// <summary>
        /// The mode is ignored, so Additive also destroys the current scene's objects, unlike
        /// Unity, where an additive load keeps them.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.RequestScene(sceneName); }

        /// <summary>
        /// The build index only forms the name "Scene" followed by the number, unlike Unity, which
        /// loads the scene at that index in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene("Scene" + sceneBuildIndex); }

        internal static void RaiseLoaded(Scene s)
        {
            // Listeners always get LoadSceneMode.Single, whatever mode the caller passed to
            // LoadScene.
            if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single);
        }
    }
}
