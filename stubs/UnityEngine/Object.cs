// Stand-in for UnityEngine's Object, Component and Behaviour (Unity can't be had here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        // Copies a GameObject's subtree (or a component's GameObject) under parent, named "<name>(Clone)".
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            List<MonoBehaviour> made = new List<MonoBehaviour>();
            GameObject copy = source.CloneTree(parent, made);
            copy.name = source.name + "(Clone)";
            foreach (MonoBehaviour mb in made) PlayerLoop.Register(mb);
            if (original is Component c)
                return (T)(Object)copy.components[source.components.IndexOf(c)];
            return (T)(Object)copy;
        }

        // Takes a GameObject out of its parent, or a component off its GameObject, at once.
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                go.MarkDestroyed();
            }
            else if (obj is Transform) return;
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        // The copy made by Instantiate: the same values, on another GameObject.
        internal virtual Component CloneTo(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            go.components.Add(c);
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }
}
