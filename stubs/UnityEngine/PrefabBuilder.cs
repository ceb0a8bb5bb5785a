// Stand-in for the Unity engine's prefab assets: builds a prefab asset (a GameObject tree outside the
// scene) from a plain JSON description, and a ScriptableObject asset from an .asset.json. The format
// is described at the top of Resources.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabBuilder
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int AutofillDepth = 3;

        class Listed
        {
            public Component component;
            public JObject fields;
            public string where;
        }

        class Context
        {
            public string file;
            public GameObject root;
            public readonly List<Listed> listed = new List<Listed>();
        }

        public static GameObject Build(string json, string defaultName, string file)
        {
            Context ctx = new Context { file = file };
            JObject desc = Parse(json, ctx);
            GameObject root = BuildNode(desc, null, defaultName, "", ctx);
            ctx.root = root;
            foreach (Listed l in ctx.listed)
                if (l.fields != null) SetMembers(l.component, l.fields, ctx, l.where);
            foreach (Listed l in ctx.listed)
            {
                if (l.component is Transform) continue;
                HashSet<string> named = new HashSet<string>();
                if (l.fields != null) foreach (JProperty p in l.fields.Properties()) named.Add(p.Name);
                Autofill(l.component, named, 0, new List<Type> { l.component.GetType() });
            }
            return root;
        }

        public static Object BuildAsset(string json, Type wanted, string defaultName, string file)
        {
            Context ctx = new Context { file = file };
            JObject desc = Parse(json, ctx);
            Type type = wanted;
            if (desc["type"] != null) type = FindType((string)desc["type"], ctx, "type");
            if (!wanted.IsAssignableFrom(type)) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = desc["name"] != null ? (string)desc["name"] : defaultName;
            JObject fields = desc["fields"] as JObject;
            if (fields != null) SetMembers(asset, fields, ctx, "fields");
            ScriptableObject so = asset as ScriptableObject;
            if (so != null) { so.SendLifecycle("Awake"); so.SendLifecycle("OnEnable"); }
            return asset;
        }

        static JObject Parse(string json, Context ctx)
        {
            try
            {
                return JObject.Parse(json, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                throw Fail(ctx, "", ex.Message);
            }
        }

        static Exception Fail(Context ctx, string where, string message)
        {
            return new InvalidDataException(ctx.file + (where.Length > 0 ? " (" + where + ")" : "") + ": " + message);
        }

        // --- the tree ---
        static GameObject BuildNode(JObject desc, Transform parent, string defaultName, string where, Context ctx)
        {
            string name = desc["name"] != null ? (string)desc["name"] : defaultName;
            string here = where.Length == 0 ? name : where + "/" + name;
            GameObject go = new GameObject(name, true);
            if (!ReferenceEquals(parent, null))
            {
                go.transform.SetParent(parent, false);
                go.isAsset = false;
            }
            if (desc["layer"] != null) go.layer = (int)desc["layer"];
            if (desc["tag"] != null) go.tag = (string)desc["tag"];
            if (desc["position"] != null) go.transform.localPosition = (Vector3)Convert(desc["position"], typeof(Vector3), ctx, here + " position");
            if (desc["rotation"] != null) go.transform.localRotation = (Quaternion)Convert(desc["rotation"], typeof(Quaternion), ctx, here + " rotation");
            if (desc["scale"] != null) go.transform.localScale = (Vector3)Convert(desc["scale"], typeof(Vector3), ctx, here + " scale");

            JArray comps = desc["components"] as JArray;
            if (comps != null)
            {
                List<Component> described = new List<Component>();
                foreach (JToken ct in comps)
                {
                    JObject cd = ct.Type == JTokenType.String ? new JObject(new JProperty("type", ct)) : ct as JObject;
                    if (cd == null || cd["type"] == null) throw Fail(ctx, here, "a component needs a \"type\"");
                    string typeName = (string)cd["type"];
                    string cwhere = here + ":" + typeName;
                    Type type = FindType(typeName, ctx, cwhere);
                    if (!typeof(Component).IsAssignableFrom(type)) throw Fail(ctx, cwhere, type.FullName + " is not a component");
                    Component c;
                    if (type == typeof(Transform)) c = go.transform;
                    else
                    {
                        // A component that a [RequireComponent] already added is the one described.
                        c = null;
                        foreach (Component have in go.GetComponents(type))
                            if (have.GetType() == type && !described.Contains(have)) { c = have; break; }
                        if (c == null) c = go.AddComponent(type);
                    }
                    described.Add(c);
                    if (cd["enabled"] != null && !(bool)cd["enabled"]) Disable(c);
                    ctx.listed.Add(new Listed { component = c, fields = cd["fields"] as JObject, where = cwhere });
                }
            }

            JArray children = desc["children"] as JArray;
            if (children != null)
                foreach (JToken child in children)
                {
                    JObject cd = child as JObject;
                    if (cd == null) throw Fail(ctx, here, "a child must be a JSON object");
                    BuildNode(cd, go.transform, "GameObject", here, ctx);
                }

            if (desc["active"] != null && !(bool)desc["active"]) go.SetActive(false);
            return go;
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null) { b.EnabledFlag = false; return; }
            PropertyInfo p = c.GetType().GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && p.PropertyType == typeof(bool)) p.SetValue(c, false);
        }

        static GameObject NewChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name, true);
            go.transform.SetParent(parent, false);
            go.isAsset = false;
            return go;
        }

        // --- autofill ---
        static bool Fillable(Type t)
        {
            if (t == typeof(GameObject) || t == typeof(Transform)) return true;
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            return t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(Collider) && t != typeof(Renderer);
        }

        static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly; }

        /// <summary>
        /// Unity leaves an unassigned reference field null when a prefab loads. Here, each empty
        /// GameObject, Transform or concrete component field that the description does not name and
        /// that has no HideInInspector gets a new child object named after the field. A component
        /// of a game type is then filled the same way, down to AutofillDepth levels below the
        /// described component.
        /// </summary>
        static void Autofill(Component comp, HashSet<string> named, int depth, List<Type> chain)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(comp.GetType()))
            {
                if (named != null && named.Contains(f.Name)) continue;
                // Hidden fields cannot be set in a prefab; the code sets them.
                if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                Type ft = f.FieldType;
                if (!Fillable(ft)) continue;
                // A field of a type being filled above it points back up: the code sets it.
                if (chain.Contains(ft)) continue;
                Object current = f.GetValue(comp) as Object;
                if (current != null) continue;
                GameObject child = NewChild(f.Name, comp.transform);
                if (ft == typeof(GameObject)) { f.SetValue(comp, child); continue; }
                if (ft == typeof(Transform)) { f.SetValue(comp, child.transform); continue; }
                Component added = child.AddComponent(ft);
                f.SetValue(comp, added);
                if (IsGameType(ft) && depth + 1 <= AutofillDepth)
                {
                    List<Type> deeper = new List<Type>(chain);
                    deeper.Add(ft);
                    Autofill(added, null, depth + 1, deeper);
                }
            }
        }

        // --- types ---
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        static Type FindType(string name, Context ctx, string where)
        {
            Type t = LookupType(name);
            if (t == null) throw Fail(ctx, where, "no type named " + name);
            return t;
        }

        /// <summary>A type by full name, by its name in UnityEngine, or by simple name, in every loaded assembly.</summary>
        internal static Type LookupType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t) && t != null) return t;
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in all) { t = a.GetType(name); if (t != null) break; }
            if (t == null) t = typeof(Object).Assembly.GetType("UnityEngine." + name);
            if (t == null)
            {
                foreach (Assembly a in all)
                {
                    if (a.IsDynamic) continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                    foreach (Type c in types)
                    {
                        if (c == null || c.Name != name) continue;
                        if (t == null || (t.Namespace != null && c.Namespace == null)) t = c;
                    }
                }
            }
            typeCache[name] = t;
            return t;
        }

        // --- members ---
        static void SetMembers(object target, JObject fields, Context ctx, string where)
        {
            foreach (JProperty p in fields.Properties())
                SetMember(target, p.Name, p.Value, ctx, where + "." + p.Name);
        }

        static void SetMember(object target, string name, JToken value, Context ctx, string where)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null && !f.IsLiteral)
                {
                    f.SetValue(target, Convert(value, f.FieldType, ctx, where));
                    return;
                }
            }
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, ctx, where));
                    return;
                }
            }
            throw Fail(ctx, where, target.GetType().Name + " has no field or settable property " + name);
        }

        static float[] Floats(JToken tok, int min, int max, Context ctx, string where)
        {
            JArray a = tok as JArray;
            if (a == null || a.Count < min || a.Count > max)
                throw Fail(ctx, where, "expected an array of " + min + (max > min ? " to " + max : "") + " numbers");
            float[] f = new float[a.Count];
            for (int i = 0; i < a.Count; i++) f[i] = (float)a[i];
            return f;
        }

        static object Convert(JToken tok, Type type, Context ctx, string where)
        {
            if (tok == null || tok.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;

            if (typeof(Object).IsAssignableFrom(type)) return ObjectValue(tok, type, ctx, where);
            if (type == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Newtonsoft.Json.Formatting.None);
            if (type.IsEnum)
            {
                if (tok.Type == JTokenType.String) return Enum.Parse(type, (string)tok, true);
                return Enum.ToObject(type, (long)tok);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                JValue v = tok as JValue;
                if (v == null) throw Fail(ctx, where, "expected a " + type.Name);
                return System.Convert.ChangeType(v.Value, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector2)) { float[] f = Floats(tok, 2, 2, ctx, where); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { float[] f = Floats(tok, 2, 3, ctx, where); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f); }
            if (type == typeof(Vector4)) { float[] f = Floats(tok, 4, 4, ctx, where); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (type == typeof(Quaternion))
            {
                float[] f = Floats(tok, 3, 4, ctx, where);
                return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (type == typeof(Rect)) { float[] f = Floats(tok, 4, 4, ctx, where); return new Rect(f[0], f[1], f[2], f[3]); }
            if (type == typeof(Color)) return ColorValue(tok, ctx, where);
            if (type == typeof(Color32))
            {
                float[] f = Floats(tok, 3, 4, ctx, where);
                return new Color32((byte)f[0], (byte)f[1], (byte)f[2], f.Length > 3 ? (byte)f[3] : (byte)255);
            }
            if (type == typeof(AnimationCurve))
            {
                JArray keys = tok as JArray;
                if (keys == null) throw Fail(ctx, where, "expected an array of keys [time, value(, in, out)]");
                AnimationCurve curve = new AnimationCurve();
                foreach (JToken k in keys)
                {
                    float[] f = Floats(k, 2, 4, ctx, where);
                    if (f.Length == 4) curve.AddKey(new Keyframe(f[0], f[1], f[2], f[3]));
                    else curve.AddKey(f[0], f[1]);
                }
                return curve;
            }
            if (type.IsArray)
            {
                JArray a = tok as JArray;
                if (a == null) throw Fail(ctx, where, "expected an array");
                Type et = type.GetElementType();
                Array arr = Array.CreateInstance(et, a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(Convert(a[i], et, ctx, where + "[" + i + "]"), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                JArray a = tok as JArray;
                if (a == null) throw Fail(ctx, where, "expected an array");
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < a.Count; i++) list.Add(Convert(a[i], et, ctx, where + "[" + i + "]"));
                return list;
            }
            JObject o = tok as JObject;
            if (o != null && (type.IsClass || type.IsValueType) && !type.IsAbstract && !type.IsInterface)
            {
                object instance;
                try { instance = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { throw Fail(ctx, where, type.Name + " cannot be made without arguments"); }
                SetMembers(instance, o, ctx, where);
                return instance;
            }
            throw Fail(ctx, where, "cannot make a " + type.Name + " from " + tok.Type);
        }

        static Color ColorValue(JToken tok, Context ctx, string where)
        {
            if (tok.Type == JTokenType.String)
            {
                string s = ((string)tok).TrimStart('#');
                uint v;
                if ((s.Length == 6 || s.Length == 8) && uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                {
                    if (s.Length == 6) v = (v << 8) | 0xFF;
                    return new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
                }
                throw Fail(ctx, where, "a colour is [r,g,b(,a)] or \"#RRGGBB(AA)\"");
            }
            float[] f = Floats(tok, 3, 4, ctx, where);
            return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
        }

        /// <summary>A value for a member of an engine object type: a reference, a prefab or an asset path.</summary>
        static object ObjectValue(JToken tok, Type type, Context ctx, string where)
        {
            if (tok.Type != JTokenType.String) throw Fail(ctx, where, "a " + type.Name + " is given as \"@path\", \"prefab:Path\" or an asset path");
            string s = (string)tok;
            if (s.StartsWith("@"))
            {
                if (ctx.root == null) throw Fail(ctx, where, "\"@\" references work only inside a prefab description");
                string path = s.Substring(1);
                string typeName = null;
                int colon = path.IndexOf(':');
                if (colon >= 0) { typeName = path.Substring(colon + 1); path = path.Substring(0, colon); }
                if (path.StartsWith("./")) path = path.Substring(2);
                Transform t = path.Length == 0 || path == "." ? ctx.root.transform : ctx.root.transform.Find(path);
                if (t == null) throw Fail(ctx, where, "no object at " + s);
                object picked;
                if (typeName != null)
                {
                    Type wanted = LookupType(typeName);
                    picked = wanted != null ? (object)t.gameObject.GetComponent(wanted) : t.gameObject.GetComponent(typeName);
                }
                else picked = Pick(t.gameObject, type);
                if (picked == null || !type.IsInstanceOfType(picked))
                    throw Fail(ctx, where, s + " has no " + (typeName ?? type.Name));
                return picked;
            }
            if (s.StartsWith("prefab:"))
            {
                GameObject prefab = (GameObject)Resources.Load(s.Substring(7), typeof(GameObject));
                object picked = Pick(prefab, type);
                if (picked == null) throw Fail(ctx, where, "prefab " + s.Substring(7) + " has no " + type.Name + " on its root");
                return picked;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                throw Fail(ctx, where, "a " + type.Name + " is given as \"@path\" or \"prefab:Path\"");
            return Resources.Load(s, type);
        }

        static object Pick(GameObject go, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type);
        }
    }
}
