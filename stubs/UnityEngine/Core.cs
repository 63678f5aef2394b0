// Stand-in for UnityEngine's scene objects: Object, GameObject, Component, MonoBehaviour, Transform, Vector3, Quaternion.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        /// <summary>Clones the object tree under parent; only the root's name gets "(Clone)".</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            GameObject go = Clone(original, parent);
            go.name = original.name + "(Clone)";
            return go;
        }

        /// <summary>
        /// Only the sprite of SpriteRenderer and Image and the text of Text are copied, so every
        /// other component of the clone keeps default fields; Unity copies all serialized fields.
        /// </summary>
        static GameObject Clone(GameObject src, Transform parent) {
            var go = new GameObject(src.name) { activeSelf = src.activeSelf, button = src.button };
            if (parent == null) GameObject.roots.Add(go); else go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localRotation = src.transform.localRotation;
            foreach (Component c in src.components) {
                if (c is Transform) continue;
                Component n = go.AddComponent(c.GetType());
                if (n is SpriteRenderer r) r.sprite = ((SpriteRenderer)c).sprite;
                else if (n is UI.Image i) i.sprite = ((UI.Image)c).sprite;
                else if (n is UI.Text t) t.text = ((UI.Text)c).text;
            }
            foreach (Transform child in src.transform.children) Clone(child.gameObject, go.transform);
            return go;
        }

        /// <summary>Takes the object out of the scene at once (a component: off its object).</summary>
        public static void Destroy(Object obj) {
            // The object leaves the scene at once; Unity only marks it and destroys it after the
            // current Update loop.
            if (obj is Component c) { c.gameObject.components.Remove(c); return; }
            var go = (GameObject)obj;
            if (go.transform.parent != null) go.transform.parent = null; else GameObject.roots.Remove(go);
            go.Kill();
        }
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dead;
        /// <summary>The method a prefab's button calls on a click.</summary>
        internal string button;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal void Kill() {
            dead = true;
            foreach (Transform c in transform.children) c.gameObject.Kill();
        }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours at once.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public Component AddComponent(Type type) {
            // No Awake or OnEnable runs when a component is added, unlike Unity; a behaviour is
            // first called by the host's Start pass.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        /// <summary>This object's component, else the first in its active children, depth first.</summary>
        public T GetComponentInChildren<T>() {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform c in transform.children)
                if (c.gameObject.activeSelf && (found = c.gameObject.GetComponentInChildren<T>()) != null) return found;
            return default(T);
        }

        /// <summary>The first active object of the scene with that name, depth first.</summary>
        public static GameObject Find(string name) {
            foreach (GameObject r in roots.ToArray()) {
                GameObject g = Find(r, name);
                if (g != null) return g;
            }
            return null;
        }

        static GameObject Find(GameObject go, string name) {
            if (!go.activeSelf) return null;
            if (go.name == name) return go;
            foreach (Transform c in go.transform.children) {
                GameObject g = Find(c.gameObject, name);
                if (g != null) return g;
            }
            return null;
        }

        public Entitas.Unity.EntityLink Link(Entitas.IEntity entity, Entitas.IContext context) {
            var link = GetComponent<Entitas.Unity.EntityLink>() ?? AddComponent<Entitas.Unity.EntityLink>();
            link.Link(entity, context);
            return link;
        }

        public void Unlink() { GetComponent<Entitas.Unity.EntityLink>().Unlink(); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component { }

    /// <summary>Its messages (Start, Update, OnGUI, OnMouseDown, ...) are found by name, as Unity does.</summary>
    public class MonoBehaviour : Behaviour {
        internal bool started;

        internal bool live { get { return !gameObject.dead && gameObject.activeInHierarchy; } }

        /// <summary>Calls the parameterless method of that name if the behaviour has one; an exception is logged, as Unity does.</summary>
        internal bool Send(string message) {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return false;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
            return true;
        }
    }

    public class Transform : Component {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;

        public Transform parent {
            get { return _parent; }
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>The direct child of that name, active or not.</summary>
        public Transform Find(string name) { return children.Find(c => c.name == name); }

        /// <summary>
        /// The angles are simply added, whereas Unity composes the rotation as quaternions, so
        /// results differ once more than one axis turns.
        /// </summary>
        public void Rotate(Vector3 eulers) { localRotation.eulerAngles = localRotation.eulerAngles + eulers; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public override string ToString() { return "(" + F(x) + ", " + F(y) + ", " + F(z) + ")"; }
        internal static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    }

    /// <summary>Kept as Euler angles, all the code reads or writes.</summary>
    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }
}
