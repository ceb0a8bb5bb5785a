// The host: it does the engine's part of running the game. It creates the first scene's objects
// (the default "Main Camera", NGUI's "UI Root" with its UI camera, and the "Main" object that
// carries the game's start script), runs frames at a fixed step, and delivers the player's
// clicks and typed text the way NGUI's UICamera and UIInput would.
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;

namespace SandboxHost
{
    public sealed class GameHost
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Makes the first scene and runs its first frames.</summary>
        public void Start()
        {
            EngineHost.Reset("Main");
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.layer = 5;
            UIRoot root = uiRoot.AddComponent<UIRoot>();
            root.manualHeight = Screen.height;
            UnityEngine.Object.DontDestroyOnLoad(uiRoot);
            GameObject uiCam = new GameObject("Camera");
            uiCam.transform.parent = uiRoot.transform;
            uiCam.AddComponent<Camera>().orthographic = true;
            uiCam.AddComponent<UICamera>();

            GameObject main = new GameObject("Main");
            main.AddComponent<Main>();
            main.AddComponent<GameTimer>();
            Wait(1f);
        }

        /// <summary>Runs frames for the given game seconds, then until no web request is in flight.</summary>
        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Step(FrameTime);
            Settle();
        }

        /// <summary>
        /// Runs frames while web requests are in flight (at most 15 s of real time), and a third of a
        /// second more once the last answer has come, so what it starts is on screen.
        /// </summary>
        public void Settle()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int extra = 0;
            while (!EngineHost.QuitRequested && watch.Elapsed.TotalSeconds < 15 && (EngineHost.PendingOperations > 0 || extra < 10))
            {
                if (EngineHost.PendingOperations > 0) { System.Threading.Thread.Sleep(2); extra = 0; }
                else extra++;
                EngineHost.Step(FrameTime);
            }
        }

        /// <summary>
        /// The active object at that path. A step "name#n" is the n-th active child of that name,
        /// counted from 1 in the order show prints them.
        /// </summary>
        public static GameObject Find(string path)
        {
            int hash = path.IndexOf('#');
            int slash = hash < 0 ? -1 : path.LastIndexOf('/', hash);
            GameObject go = GameObject.Find(hash < 0 ? path : path.Substring(0, Math.Max(slash, 0)));
            if (hash >= 0 && go != null)
                foreach (string step in path.Substring(slash + 1).Split('/'))
                {
                    int mark = step.LastIndexOf('#');
                    string name = mark < 0 ? step : step.Substring(0, mark);
                    int n = 1;
                    if (mark >= 0 && !int.TryParse(step.Substring(mark + 1), out n)) n = 0;
                    GameObject next = null;
                    foreach (Transform child in go.transform)
                        if (child.name == name && child.gameObject.activeInHierarchy && --n == 0) { next = child.gameObject; break; }
                    go = next;
                    if (go == null) break;
                }
            if (go == null) throw new ArgumentException("nothing active at " + path);
            return go;
        }

        /// <summary>A click on the object at that path, as NGUI's UICamera delivers it; then frames pass.</summary>
        public void Click(string path)
        {
            UICamera.Click(Find(path));
            Wait(0.5f);
        }

        /// <summary>Sets the text of the UIInput at that path, as typing would.</summary>
        public void Type(string path, string text)
        {
            UIInput input = Find(path).GetComponent<UIInput>();
            if (input == null) throw new ArgumentException("no input field at " + path);
            input.value = text;
            Wait(0.1f);
        }

        /// <summary>
        /// What the screen shows: the active objects under "UI Root", one a line, indented by depth,
        /// with each enabled label's text as NGUI prints it (without colour and style tags), each
        /// sprite's name and each texture's name.
        /// </summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot != null)
                foreach (Transform child in uiRoot.transform) Describe(child.gameObject, 0, sb);
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (UILabel label in go.GetComponents<UILabel>())
                if (label.enabled && !string.IsNullOrEmpty(label.text)) sb.Append(" \"").Append(label.processedText.Replace("\n", "\\n")).Append('"');
            foreach (UISprite sprite in go.GetComponents<UISprite>())
                if (sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" <").Append(sprite.spriteName).Append('>');
            foreach (UITexture texture in go.GetComponents<UITexture>())
                if (texture.enabled && texture.mainTexture != null) sb.Append(" {").Append(texture.mainTexture.name).Append('}');
            foreach (UIInput input in go.GetComponents<UIInput>())
                sb.Append(" [input: ").Append(input.value).Append(']');
            sb.Append('\n');
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
