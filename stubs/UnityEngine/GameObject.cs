// Stand-in for the Unity engine (GameObject): the hierarchy's nodes, their components, activation
// with the Awake/OnEnable/OnDisable messages, Find by name or path, and SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        Transform trans;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>Makes a GameObject outside the scene (a prefab asset) when asAsset is true.</summary>
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            trans = new Transform();
            trans.Attach(this);
            components.Add(trans);
            if (!asAsset) EngineHost.AddRoot(this);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here, unlike Unity, which rejects a tag that is not defined in the
        /// tag manager with an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Every object reports the active scene here, including DontDestroyOnLoad objects and
        /// prefab assets. Unity puts DontDestroyOnLoad objects in a scene of their own and gives
        /// assets no valid scene.
        /// </summary>
        public Scene scene { get { return EngineHost.ActiveScene; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag) return false;
                Transform p = trans.parent;
                if (ReferenceEquals(p, null)) return !isAsset;
                return p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Deprecated Unity spelling of activeSelf, kept for old scripts.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        internal bool InAssetTree
        {
            get
            {
                Transform t = trans;
                while (!ReferenceEquals(t.parent, null)) t = t.parent;
                return t.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) EngineHost.Activate(this);
            else if (was && !now) EngineHost.Deactivate(this);
        }

        // --- components ---
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component");
            foreach (object req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by RequireComponent is added here, unlike Unity, which
                // also adds the second and third types the attribute can name.
                Type r = ((RequireComponent)req).m_Type0;
                if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            }
            // DisallowMultipleComponent is not checked here, so a second copy of such a component
            // is added, unlike Unity, which refuses it.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        internal void AddComponentWithoutMessages(Component c)
        {
            c.Attach(this);
            components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == typeName) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeSelfFlag) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in trans.ChildList)
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive, true);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            CollectInChildren(result, includeInactive, true);
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive, bool top)
        {
            if (!includeInactive && !activeSelfFlag) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in trans.ChildList) child.gameObject.CollectInChildren(list, includeInactive, false);
        }

        // --- find ---
        /// <summary>
        /// Finds an active GameObject by name, or by a path "A/B/C", as Unity does: with a leading
        /// '/' the first part is a root, without one it may be any object ("TopArea/ResBar(Clone)").
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') >= 0)
            {
                bool rootOnly = name[0] == '/';
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject root in EngineHost.SceneRoots())
                {
                    if (!root.activeInHierarchy) continue;
                    foreach (Transform start in rootOnly ? new Transform[] { root.transform } : root.GetComponentsInChildren<Transform>(false))
                    {
                        if (start.name != first) continue;
                        if (rest == null) return start.gameObject;
                        Transform t = start.Find(rest);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject root in EngineHost.SceneRoots())
            {
                GameObject found = FindActiveByName(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActiveByName(GameObject go, string name)
        {
            if (!go.activeSelf || go.destroyed) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.trans.ChildList)
            {
                GameObject found = FindActiveByName(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        // --- messages ---
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = MessageCache.Find(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke(c, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            // The caller's options are not passed on, so RequireReceiver never logs an error here,
            // unlike Unity, which reports a broadcast that no component received.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in trans.ChildList)
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>Finds message methods (Update, OnClick, ...) by name on a type and its bases.</summary>
    internal static class MessageCache
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                cache[type] = byName;
            }
            MethodInfo m;
            if (byName.TryGetValue(name, out m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (cand.Name != name || cand.GetParameters().Length > 1 || cand.IsGenericMethodDefinition) continue;
                    if (m == null || cand.GetParameters().Length == 0) m = cand;
                }
                if (m != null) break;
            }
            byName[name] = m;
            return m;
        }
    }
}
