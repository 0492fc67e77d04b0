// Stand-in for the Unity engine: objects, a real node tree (name, parent, children, active flag, components), maths and colours.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Events { public static class NamespaceAnchor { } }
namespace UnityEngine.Serialization { public static class NamespaceAnchor { } }
namespace UnityEngine.EventSystems { public class PointerEventData { } }

namespace UnityEngine
{
    public class Object
    {
        string mName;
        public virtual string name { get => mName; set => mName = value; }

        /// <summary>Detaches a node from its parent (or a component from its node); its components hear OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            // Detaches and calls OnDestroy at once, unlike Unity, which destroys the object only
            // at the end of the frame.
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (var c in go.GetComponentsInChildren<Component>(true)) c.OnDestroy();
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject?.Comps.Remove(c);
                c.OnDestroy();
            }
        }

        public override string ToString() => $"{name} ({GetType().Name})";
    }

    public class Component : Object
    {
        internal GameObject Go;
        public GameObject gameObject => Go;
        public Transform transform => Go?.transform;
        public override string name { get => Go?.name; set { if (Go != null) Go.name = value; } }
        public T GetComponent<T>() => Go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Go.GetComponentsInChildren<T>(includeInactive);
        internal virtual void OnDestroy() { }
        internal virtual void OnActivated() { }
    }

    public class MonoBehaviour : Component { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Comps = new List<Component>();
        bool mActive = true;

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every node gets a RectTransform here, unlike Unity, where a new GameObject gets a
            // plain Transform.
            transform = new RectTransform { Go = this };
        }

        /// <summary>A blank node under the parent.</summary>
        internal GameObject(string name, Transform parent) : this(name) => transform.parent = parent;

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            mActive = value;
            if (value)
                foreach (var c in GetComponentsInChildren<Component>()) c.OnActivated();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Go = this;
            Comps.Add(c);
            return c;
        }

        /// <summary>The component of that type; a blank node holds whatever concrete component the code asks of it
        /// (on a shown node it hears OnActivated, as the prefab's own would have).</summary>
        public T GetComponent<T>()
        {
            // A missing component is added and returned here, unlike Unity, whose GetComponent
            // gives null when the node has none.
            var found = Find<T>();
            if (found == null && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                var c = AddComponent(typeof(T));
                if (activeInHierarchy) c.OnActivated();
                return (T)(object)c;
            }
            return found;
        }

        /// <summary>The component of that type if the node has one (never adds).</summary>
        internal T Find<T>() => (T)(object)Find(typeof(T));

        internal Component Find(Type type)
        {
            if (type.IsInstanceOfType(transform)) return transform;
            return Comps.Find(type.IsInstanceOfType);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf) return;
            if (go.transform is T t) list.Add(t);
            foreach (var c in go.Comps)
                if (c is T found) list.Add(found);
            foreach (var child in go.transform.Children.ToArray())
                Collect(child.gameObject, list, includeInactive);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform mParent;

        public Transform parent
        {
            get => mParent;
            set
            {
                mParent?.Children.Remove(this);
                mParent = value;
                value?.Children.Add(this);
            }
        }

        public int childCount => Children.Count;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>The child at the path ('/'-separated); a child the blank prefab lacks is made blank.</summary>
        public Transform Find(string n)
        {
            // A missing child is created blank here, unlike Unity's Transform.Find, which returns
            // null.
            var t = this;
            foreach (var part in n.Split('/'))
                t = t.Children.Find(c => c.name == part) ?? new GameObject(part, t).transform;
            return t;
        }

        public Transform GetChild(int index)
        {
            while (Children.Count <= index) new GameObject("Child" + Children.Count, this);
            return Children[index];
        }

        public void SetAsFirstSibling()
        {
            if (mParent == null) return;
            mParent.Children.Remove(this);
            mParent.Children.Insert(0, this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public sealed class Camera : Component { }
    public sealed class Sprite : Object { }
    public sealed class Texture2D : Object { }

    public static class Debug
    {
        /// <summary>Log lines go to stderr only when this is set.</summary>
        public static bool Enabled;
        /// <summary>
        /// Nothing is written unless Enabled is set, unlike Unity, which always logs.
        /// </summary>
        public static void Log(object message) { if (Enabled) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (Enabled) Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (Enabled) Console.Error.WriteLine("Error: " + message); }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random sRandom = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : sRandom.Next(minInclusive, maxExclusive);
    }

    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1, 1);
        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public static bool operator ==(Color lhs, Color rhs) => lhs.Equals(rhs);
        public static bool operator !=(Color lhs, Color rhs) => !lhs.Equals(rhs);
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            // Only '#' forms are read here, while Unity also accepts colour names such as "red".
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), ch => new string(ch, 2)));
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 255) / 255f, ((v >> 8) & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public readonly record struct Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3);

    public struct Rect { public float width, height; }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        RectTransform mContent;
        /// <summary>The content node ("Content" under the scroll view unless set).</summary>
        public RectTransform content { get => mContent ??= (RectTransform)transform.Find("Content"); set => mContent = value; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
        public bool readOnly { get; set; }
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
    }
}
