// Stand-in for the Unity player: builds the scene's roots and runs frames, driven by lines on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public static class Host {
        public static void Main() {
            Build();
            Frame();
            string line;
            while ((line = Console.ReadLine()) != null) Line(line);
            Quit();
            Environment.Exit(0);
        }

        /// <summary>Makes the scene afresh: Canvas, Sound, TitlePanel (with Title), TipButton, GameController.</summary>
        public static void Build() {
            GameObject.roots.Clear();
            Input.down.Clear();
            GUI.boxes.Clear();
            Make("Canvas", null);
            Make("Sound", null, typeof(AudioSource), typeof(audio_ctr));
            Make("Title", Make("TitlePanel", null, typeof(TitleView)).transform, typeof(UI.Text));
            Make("TipButton", null, typeof(TipView));
            Make("GameController", null, typeof(GameController));
        }

        static GameObject Make(string name, Transform parent, params Type[] components) {
            var go = new GameObject(name);
            if (parent == null) GameObject.roots.Add(go); else go.transform.parent = parent;
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>One frame: Start on behaviours new to the scene, then Update, then OnGUI; keys pressed last only this frame.</summary>
        public static void Frame() {
            // Only Start, Update and OnGUI are sent here, and OnGUI once a frame; Unity also sends
            // Awake, FixedUpdate and LateUpdate and may call OnGUI several times in a frame.
            foreach (var b in Behaviours()) if (!b.started && b.live) { b.started = true; b.Send("Start"); }
            foreach (var b in Behaviours()) if (b.started && b.live) b.Send("Update");
            GUI.boxes.Clear();
            foreach (var b in Behaviours()) if (b.started && b.live) b.Send("OnGUI");
            Input.down.Clear();
        }

        /// <summary>OnApplicationQuit on the active behaviours.</summary>
        public static void Quit() {
            foreach (var b in Behaviours()) if (b.live) b.Send("OnApplicationQuit");
        }

        /// <summary>Handles one input line, then runs its frames (one, or n for `wait n`, about 16 ms apart).</summary>
        public static void Line(string line) {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string cmd = w.Length > 0 ? w[0] : "";
            int frames = 1;
            switch (cmd) {
                case "key": Input.down.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                case "click": Click(w[1]); break;
                case "enter": foreach (var h in Handlers<IPointerEnterHandler>(w[1])) h.OnPointerEnter(new PointerEventData()); break;
                case "exit": foreach (var h in Handlers<IPointerExitHandler>(w[1])) h.OnPointerExit(new PointerEventData()); break;
                case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0); break;
                case "wait": frames = Math.Max(1, int.Parse(w[1])); break;
                case "show": Console.Out.Write(Renderer.Draw()); Console.Out.Flush(); break;
            }
            for (int i = 0; i < frames; i++) {
                if (cmd == "wait") Thread.Sleep(16);
                Frame();
            }
        }

        /// <summary>OnMouseDown on the object's behaviours; when none has it, the method its button names.</summary>
        static void Click(string name) {
            GameObject go = Find(name);
            if (go == null) return;
            var bs = go.components.OfType<MonoBehaviour>().ToList();
            bool done = false;
            // OnMouseDown is sent by name alone, whereas Unity sends it only when the mouse is
            // pressed over the object's collider.
            foreach (var b in bs) done |= b.Send("OnMouseDown");
            if (!done && go.button != null) bs.Any(b => b.Send(go.button));
        }

        static IEnumerable<T> Handlers<T>(string name) {
            GameObject go = Find(name);
            return go == null ? Enumerable.Empty<T>() : go.components.OfType<T>().ToList();
        }

        static GameObject Find(string name) {
            GameObject go = GameObject.Find(name);
            if (go == null) Debug.Log("no object " + name);
            return go;
        }

        static List<MonoBehaviour> Behaviours() {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.roots.ToArray()) Collect(go, list);
            return list;
        }

        static void Collect(GameObject go, List<MonoBehaviour> list) {
            if (!go.activeSelf) return;
            list.AddRange(go.components.OfType<MonoBehaviour>());
            foreach (Transform c in go.transform.children) Collect(c.gameObject, list);
        }
    }
}
