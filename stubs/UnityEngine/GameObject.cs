// Stand-in for UnityEngine's GameObject tree: GameObject, Transform, RectTransform (Unity can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only flips the flag: Awake waits for the player loop's next frame, and OnEnable or
        /// OnDisable are never sent; Unity sends these during SetActive itself.
        /// </summary>
        public void SetActive(bool value) => active = value;

        // The node's T; an engine or UI component is added when missing, a MonoBehaviour is not.
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            // A missing engine or UI component is created and attached here; Unity's GetComponent
            // returns null and never adds one.
            Type type = typeof(T);
            if (typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type)
                && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                return (T)(object)Attach((Component)Activator.CreateInstance(type));
            return default(T);
        }

        // The node's T, without adding one.
        public bool TryGetComponent<T>(out T component)
        {
            foreach (Component c in components)
                if (c is T t) { component = t; return true; }
            component = default(T);
            return false;
        }

        // The node and its descendants, depth first in sibling order, leaving out inactive ones.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            foreach (Transform child in transform.children)
                if (child.gameObject.active) child.gameObject.Collect(found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Attach((Component)Activator.CreateInstance(typeof(T)));
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.Register(mb);
            return c;
        }

        // Behaviours of the copy are gathered in made, to be registered once the whole copy exists.
        internal GameObject CloneTree(Transform parent, List<MonoBehaviour> made)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                if (c.CloneTo(copy) is MonoBehaviour mb) made.Add(mb);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.CloneTree(copy.transform, made);
            return copy;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
        }
    }

    public class Transform : Component
    {
        Transform parentNode;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 euler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        // Read back within 0 to 360, as Unity gives it.
        public Vector3 localEulerAngles
        {
            get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
            set { euler = value; }
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        public Vector3 position
        {
            // Adds up local positions only, ignoring the parents' rotation and scale, which
            // Unity's world position takes into account.
            get { return parentNode == null ? localPosition : parentNode.position + localPosition; }
            set { localPosition = parentNode == null ? value : value - parentNode.position; }
        }

        public Transform parent => parentNode;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            if (parentNode != null) parentNode.children.Remove(this);
            parentNode = parent;
            if (parent != null) parent.children.Add(this);
        }

        /// <summary>
        /// The flag is ignored and localPosition is kept, as if it were false; Unity keeps the
        /// world position when it is true, and SetParent(parent) means true there.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) => SetParent(parent);

        public void SetAsLastSibling()
        {
            if (parentNode == null) return;
            parentNode.children.Remove(this);
            parentNode.children.Add(this);
        }

        // Walks "a/b/c" by child names; there is no scene, so a missing node is made on the way.
        public Transform Find(string path)
        {
            // Unity's Find returns null for a path that does not exist instead of creating the
            // nodes.
            Transform node = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = node.children.Find(t => t.gameObject.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(node);
                }
                node = next;
            }
            return node;
        }

        internal override Component CloneTo(GameObject go) => go.transform;
    }

    /// <summary>
    /// Here a separate component beside the Transform, added by GetComponent when missing; in Unity
    /// it is the Transform itself, and anchoredPosition is measured from the anchors rather than
    /// being localPosition.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
        }
    }
}
