// Stand-in for UnityEngine's input, screen, IMGUI, renderers and audio; the renderer prints the scene as text.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Keys in `down` are pressed for the current frame only (the host sets them).</summary>
    public static class Input {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1280 by 720; Unity reports the actual window or display size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return "(" + Vector3.F(x) + ", " + Vector3.F(y) + ", " + Vector3.F(width) + ", " + Vector3.F(height) + ")"; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; fontSize = other.fontSize; alignment = other.alignment; }
    }

    public class GUISkin { public GUIStyle box = new GUIStyle(); }

    public static class GUI {
        public static GUISkin skin = new GUISkin();
        /// <summary>The boxes drawn in the last frame's OnGUI pass.</summary>
        public static readonly List<(Rect rect, string text)> boxes = new List<(Rect, string)>();
        /// <summary>
        /// The style is ignored and nothing is drawn; the box is only recorded for Renderer.Draw,
        /// unlike Unity, which draws it with the style.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style) { boxes.Add((position, text)); }
    }

    public class Renderer : Component {
        /// <summary>The scene, one object a line indented by depth (name, active, local position, sprite, text),
        /// then the GUI boxes of the last frame.</summary>
        public static string Draw() {
            var sb = new StringBuilder();
            foreach (GameObject go in GameObject.roots) Draw(go, 0, sb);
            foreach (var box in GUI.boxes) sb.Append("box ").Append(box.rect).Append(' ').AppendLine(box.text);
            return sb.ToString();
        }

        static void Draw(GameObject go, int depth, StringBuilder sb) {
            Sprite sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<UI.Image>()?.sprite;
            string text = go.GetComponent<UI.Text>()?.text;
            sb.Append(' ', depth * 2).Append(go.name).Append(" active=").Append(go.activeSelf).Append(" pos=").Append(go.transform.localPosition);
            if (sprite != null) sb.Append(" sprite=").Append(sprite.name);
            if (text != null) sb.Append(" text=").Append(text);
            sb.AppendLine();
            foreach (Transform c in go.transform.children) Draw(c.gameObject, depth + 1, sb);
        }
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class AudioSource : Behaviour {
        /// <summary>The clip played last.</summary>
        public AudioClip played;
        /// <summary>
        /// Nothing is heard: the clip is stored and logged, whereas Unity plays it through the
        /// source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { played = clip; Debug.Log("play " + clip.name); }
    }
}
