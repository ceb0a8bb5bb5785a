// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject tree. As in Unity, a
// component's serialized fields (public, or [SerializeField]; not [NonSerialized]) are copied,
// references into the copied tree are pointed at the copies, and other fields keep the values
// their initialisers give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                Object copy = (Object)CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (srcGo == null) srcGo = srcComp.gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copyGo = CopyTree(srcGo, map);
            copyGo.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
            {
                Component from = kv.Key as Component;
                if (from == null || from is Transform) continue;
                CopyFields(from, (Component)kv.Value, map);
            }
            Transform t = copyGo.transform;
            Transform st = srcGo.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            copyGo.isAsset = false;
            if (ReferenceEquals(parent, null)) EngineHost.AddRoot(copyGo);
            if (!ReferenceEquals(parent, null))
            {
                if (worldStays)
                {
                    Vector3 p = st.position; Quaternion r = st.rotation;
                    t.SetParent(parent, false);
                    t.position = p; t.rotation = r;
                }
                else t.SetParent(parent, false);
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (copyGo.activeInHierarchy) EngineHost.Activate(copyGo);
            if (srcComp != null) return (Object)map[srcComp];
            return copyGo;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.layer = src.layer;
            go.tag = src.tag;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)nc).EnabledFlag = b.EnabledFlag;
                go.AddComponentWithoutMessages(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.ChildList)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                Transform ct = cc.transform;
                ct.SetParent(go.transform, false);
                ct.localPosition = child.localPosition;
                ct.localRotation = child.localRotation;
                ct.localScale = child.localScale;
                cc.isAsset = false;
            }
            // Only the copy's root may end up in the scene; it joins it when it is handed out.
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        /// <summary>
        /// A built-in engine component (a collider, a renderer ...) keeps all its state serialized,
        /// so every field of its engine classes is copied.
        /// </summary>
        internal static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Assembly != typeof(Object).Assembly || t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (!(from is MonoBehaviour))
                foreach (FieldInfo f in EngineFields(from.GetType()))
                {
                    object v = f.GetValue(from);
                    // dictionaries and sets (an animator's parameters ...) get their own copy
                    if (v is IDictionary || (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(HashSet<>)))
                        f.SetValue(to, Activator.CreateInstance(v.GetType(), v));
                    else f.SetValue(to, CopyValue(v, f.FieldType, map));
                }
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = f.GetValue(from);
                f.SetValue(to, CopyValue(v, f.FieldType, map));
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            Object uo = v as Object;
            if (uo != null)
            {
                object mapped;
                if (map.TryGetValue(uo, out mapped)) return mapped;
                return uo;
            }
            if (t.IsValueType) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in src) nl.Add(CopyValue(e, et, map));
                return nl;
            }
            if (t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object seen;
                // Because the map keeps one copy per original object, shared references and cycles
                // stay shared in the clone. Unity's serializer writes a plain [Serializable]
                // object inline at each field, so two fields that share one object get two
                // separate copies there.
                if (map.TryGetValue(v, out seen)) return seen;
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { return v; }
                map[v] = n;
                foreach (FieldInfo f in AllSerializableFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map));
                return n;
            }
            // Here a reference that Unity would not serialize, such as a dictionary or an object
            // of a class without [Serializable], is shared with the original. In Unity, the
            // clone's field keeps the value its initialiser gives.
            return v;
        }

        static IEnumerable<FieldInfo> AllSerializableFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
        }

        /// <summary>Copies a non-GameObject asset (a material, a sprite ...) field by field.</summary>
        static object CloneAsset(Object o)
        {
            if (o is Material) return new Material((Material)o);
            Type t = o.GetType();
            object n = Activator.CreateInstance(t, true);
            for (Type bt = t; bt != null && bt != typeof(Object) && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(n, f.GetValue(o));
            return n;
        }
    }
}
