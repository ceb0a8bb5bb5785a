// Stand-in for the Unity engine's Resources: loads what the game keeps under a "Resources" folder.
// Here that folder is `Resources/` beside the running assembly (AppContext.BaseDirectory), or the
// folder named by the environment variable SANDBOX_RESOURCES_DIR. Paths are matched as Unity does,
// without extension and ignoring case.
//
// What a path gives, by the type asked for:
//   TextAsset   <path>.json, .txt, .bytes, .xml or .csv -> a TextAsset with its text and bytes
//               (null when there is no such file, as in Unity).
//   GameObject  <path>.prefab.json -> a prefab asset built from the description (format below).
//               Without a description: a blank prefab asset named after the path's last part, and
//               one line on stderr the first time, so that missing descriptions are easy to see.
//   a Component type -> that component on the prefab asset's root (null if it has none).
//   art (Texture, Texture2D, Sprite, Material, AudioClip, Font, Shader ...) -> a blank
//               placeholder named after the path's last part: a 64x64 texture without pixels, a
//               sprite over such a texture, an empty material. Never null.
//   a ScriptableObject (or other Object) type -> <path>.asset.json if there is one: {"type": "X",
//               "fields": {...}} with fields set by the rules below; else a fresh instance of the
//               type, named after the path's last part. A ScriptableObject gets Awake and OnEnable
//               when loaded, as in Unity.
//   untyped Load(path) -> a prefab description, an .asset.json or a text file when one exists;
//               else a blank Texture2D for the art folders that the game reads as textures
//               (Textures/, City/, Sprites/, createRolePart/), else a blank prefab asset.
// Everything loaded is cached per path and type, and the cache is dropped when EngineHost.Reset
// runs or the folder changes. A prefab asset is outside the scene and never awake; Instantiate
// copies it into the scene, where its copy gets Awake/OnEnable as in Unity.
//
// PREFAB DESCRIPTION FORMAT (<path>.prefab.json; comments are allowed):
// { "name": "commonDlg", "active": true, "layer": 5, "tag": "Untagged",
//   "position": [0,0,0], "scale": [1,1,1], "rotation": [0,0,0],     // local; optional; rotation = euler
//   "components": [
//      { "type": "CommonDialogWrapper", "enabled": true,
//        "fields": { "title": "@Container/title", "count": 3, "msgname": "BtnCloseMsg",
//                    "color": [1,0,0,1], "offset": [0,10,0], "itemPrefab": "prefab:UI/SkillItem",
//                    "labels": ["@a", "@b"],
//                    "onClick": [ { "target": "@:CommonDialogWrapper", "methodName": "OnOk" } ] } },
//      "UIPanel"                                  // a bare type name = {"type": "UIPanel"}
//   ],
//   "children": [ { "name": "Container", "children": [ ... ] } ] }
// Every key is optional; "name" defaults to the file's name (root) or "GameObject" (child).
// - "type": a type name looked up in all loaded assemblies: its full name, its name in UnityEngine
//   ("BoxCollider"), or its simple name. "Transform" names the object's own transform.
// - "fields": each key names a field (public, [SerializeField] or private, also of base classes) or
//   else a settable property, and its value is converted to that member's type:
//     numbers, bools, strings; enums by name ("A, B" for flags) or number;
//     Vector2/3/4 as [x,y(,z(,w))]; Quaternion as euler [x,y,z] (or [x,y,z,w]); Color as [r,g,b(,a)]
//     or "#RRGGBB(AA)"; Color32 as [r,g,b,a] in 0..255; Rect as [x,y,w,h];
//     AnimationCurve as [[time,value], [time,value,inTangent,outTangent], ...];
//     "@path" = an object of this description, by path from its root ("@" or "@." = the root);
//       "@path:TypeName" = the component of that type on it; without ":TypeName" a GameObject (or
//       Object) member gets the object, a Transform member its transform, a component-typed member
//       the first component of that type on it;
//     "prefab:Path" = another prefab asset (Resources.Load), for GameObject, Transform or component
//       members (the component of that type on the asset's root);
//     a string for a member of another Object type (Texture, Sprite, Material, an atlas ...) = the
//       asset at that path (Resources.Load(path, memberType));
//     arrays, List<T>: from JSON arrays, each element by these rules;
//     a plain [Serializable] class or struct (e.g. NGUI's EventDelegate): from a JSON object, member
//       by member by these rules.
//   "@" references are resolved after the whole tree is built; one that names nothing is an error.
// - "active": false makes the object inactive; "enabled": false disables a Behaviour (or a
//   renderer/collider).
// - AUTOFILL: after building, for every component listed in the description, each serialized field
//   (public or [SerializeField]; not static, readonly or [NonSerialized]) whose type is GameObject,
//   Transform or a concrete Component type, that is still null and was not named in "fields", gets a
//   new blank child named after the field, under the component's object: a GameObject field gets
//   the child, a Transform field its transform, a component field a new component of that type on
//   it. A component so added gets the same autofill when it is one of the game's own types (not a
//   Unity or NGUI stand-in), down to three levels. A field whose type is one of the components being
//   filled above it (a link back up), a [HideInInspector] field (the code sets those), arrays and
//   lists are not filled; to keep a field null, name it in "fields" with null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> reportedMissing = new HashSet<string>();
        static string cachedRoot;

        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        static readonly string[] textureFolders = { "Textures", "City", "Sprites", "createRolePart" };

        /// <summary>The folder that stands for Unity's Resources folders.</summary>
        public static string RootFolder
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("SANDBOX_RESOURCES_DIR");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(AppContext.BaseDirectory, "Resources");
                return Path.GetFullPath(d);
            }
        }

        /// <summary>Forgets every loaded asset (EngineHost.Reset calls it).</summary>
        internal static void ClearCache()
        {
            cache.Clear();
            reportedMissing.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = RootFolder;
            if (root != cachedRoot) { ClearCache(); cachedRoot = root; }
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path.ToLowerInvariant();
            Object found;
            if (cache.TryGetValue(key, out found) && !ReferenceEquals(found, null) && !found.destroyed) return found;
            found = LoadUncached(path, type);
            if (!ReferenceEquals(found, null)) cache[key] = found;
            return found;
        }

        static Object LoadUncached(string path, Type type)
        {
            if (type == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = (GameObject)Load(path, typeof(GameObject));
                return go.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(Object))
            {
                if (FindFile(path, ".prefab.json") != null) return Load(path, typeof(GameObject));
                if (FindFile(path, ".asset.json") != null) return LoadAsset(path, typeof(ScriptableObject));
                Object text = LoadText(path);
                if (text != null) return text;
                string first = path.Split('/')[0];
                foreach (string folder in textureFolders)
                    if (string.Equals(first, folder, StringComparison.OrdinalIgnoreCase)) return Load(path, typeof(Texture2D));
                return Load(path, typeof(GameObject));
            }
            if (IsArt(type)) return Placeholder(path, type);
            return LoadAsset(path, type);
        }

        static bool IsArt(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite) || type == typeof(Material)
                || type == typeof(AudioClip) || type == typeof(Font) || type == typeof(Shader)
                || type == typeof(AnimationClip);
        }

        internal static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        static Object Placeholder(string path, Type type)
        {
            string name = LastPart(path);
            Object o;
            if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
            else if (type == typeof(RenderTexture)) o = new RenderTexture(64, 64, 0);
            else if (type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(64, 64);
                tex.name = name;
                o = Sprite.Create(tex, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Shader)) return Shader.Find(path);
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static TextAsset LoadText(string path)
        {
            foreach (string ext in textExtensions)
            {
                string file = FindFile(path, ext);
                if (file != null) return new TextAsset(LastPart(path), File.ReadAllBytes(file));
            }
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            string file = FindFile(path, ".prefab.json");
            if (file == null)
            {
                if (reportedMissing.Add(path.ToLowerInvariant()))
                    Console.Error.WriteLine("[resources] no prefab description " + path + ".prefab.json: a blank object stands in");
                return new GameObject(LastPart(path), true);
            }
            return PrefabBuilder.Build(File.ReadAllText(file), LastPart(path), file);
        }

        static Object LoadAsset(string path, Type type)
        {
            string file = FindFile(path, ".asset.json");
            if (file != null) return PrefabBuilder.BuildAsset(File.ReadAllText(file), type, LastPart(path), file);
            if (type.IsAbstract) return null;
            Object o = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            o.name = LastPart(path);
            return o;
        }

        /// <summary>The file for a resource path and extension, matching each part without regard to case.</summary>
        internal static string FindFile(string path, string extension)
        {
            string dir = RootFolder;
            string[] parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                bool last = i == parts.Length - 1;
                string exact = Path.Combine(dir, parts[i]);
                if (last ? File.Exists(exact) : Directory.Exists(exact)) { dir = exact; continue; }
                if (!Directory.Exists(dir)) return null;
                string match = null;
                IEnumerable<string> entries = last ? Directory.EnumerateFiles(dir) : Directory.EnumerateDirectories(dir);
                foreach (string e in entries)
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { match = e; break; }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }
    }
}
