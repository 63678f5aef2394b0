// Stand-in for UnityEngine's Resources and assets (Sprite, Texture2D, TextAsset, AudioClip, prefabs), read from Resources/ beside the exe.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class Texture2D : Object {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        public Texture2D texture { get; internal set; }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources {
        /// <summary>Sprite from path.png (size from its IHDR), GameObject from path.prefab, TextAsset from path.txt,
        /// AudioClip from path.wav; null when the file is missing.</summary>
        public static T Load<T>(string path) where T : Object {
            // The extension is fixed by T, and any type other than Sprite, GameObject or TextAsset
            // is read as a .wav; Unity's Resources.Load takes the path without an extension and
            // finds any asset type there.
            string ext = typeof(T) == typeof(Sprite) ? ".png" : typeof(T) == typeof(GameObject) ? ".prefab"
                : typeof(T) == typeof(TextAsset) ? ".txt" : ".wav";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ext);
            if (!File.Exists(file)) return null;
            // Each call reads the file again and builds a new object, while Unity returns the same
            // loaded asset on repeated loads.
            Object asset;
            if (typeof(T) == typeof(Sprite)) {
                byte[] b = File.ReadAllBytes(file);
                Func<int, int> be32 = i => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
                asset = new Sprite { texture = new Texture2D(be32(16), be32(20)) };
            }
            else if (typeof(T) == typeof(GameObject)) return (T)(Object)Prefab(File.ReadAllLines(file));
            else if (typeof(T) == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
            else asset = new AudioClip();
            asset.name = Path.GetFileName(path);
            return (T)asset;
        }

        /// <summary>A prefab is one object a line, children indented two spaces under their parent:
        /// `name: Component, Component, inactive, button=Method` (after the colon, all optional).</summary>
        static GameObject Prefab(string[] lines) {
            var open = new List<GameObject>();
            foreach (string line in lines) {
                if (line.Trim().Length == 0) continue;
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(new[] { ':' }, 2);
                var go = new GameObject(parts[0].Trim());
                if (depth > 0) go.transform.parent = open[depth - 1].transform;
                open.RemoveRange(depth, open.Count - depth);
                open.Add(go);
                foreach (string word in (parts.Length > 1 ? parts[1] : "").Split(',')) {
                    string w = word.Trim();
                    if (w == "inactive") go.SetActive(false);
                    else if (w.StartsWith("button=")) go.button = w.Substring(7);
                    else if (w != "") go.AddComponent(FindType(w));
                }
            }
            return open[0];
        }

        static Type FindType(string name) {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (string ns in new[] { "", "UnityEngine.", "UnityEngine.UI." }) {
                    Type t = asm.GetType(ns + name);
                    if (t != null) return t;
                }
            throw new TypeLoadException("prefab component " + name);
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.Out.WriteLine(message);
            Console.Out.Flush();
        }
    }
}
