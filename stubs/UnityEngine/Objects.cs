// A plain stand-in for the Unity engine: objects, game objects and their components, as the game's
// scripts use them (Unity 3: each object's own active flag, SetActiveRecursively, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Clones the object with its children and components; returns the clone's match.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = source.Clone(null);
            clone.transform.position = source.transform.position;
            Player.AwakeTree(clone);
            if (original is GameObject) return clone;
            return clone.components[source.components.IndexOf((Component)original)];
        }

        /// <summary>Removes the object or component at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (o != null) Player.toDestroy.Add(o);
        }

        /// <summary>Every component of that type on an active object in the scene.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in GameObject.all)
            {
                if (g.active && g.InScene) found.AddRange(g.components.FindAll(c => type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        /// <summary>Every game object made, assets included; the frame loop skips assets.</summary>
        internal static List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        public int layer;
        /// <summary>Set by the host on a prefab: an asset takes no part in the frame loop.</summary>
        public bool asset;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        internal bool InScene
        {
            get { return !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.InScene); }
        }

        public bool active
        {
            get { return activeSelf; }
            set
            {
                bool waking = value && !activeSelf;
                activeSelf = value;
                if (waking) Player.AwakeObject(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Player.AwakeObject(this);
            return c;
        }

        public T AddComponent<T>() where T : Component { return AddComponent(typeof(T)) as T; }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            if (includeInactive || active) found.AddRange(components.FindAll(c => c is T).ConvertAll(c => (T)c));
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        /// <summary>Calls the method of that name, of any access, on the object's behaviours.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so a message with no handler passes silently even
            // with RequireReceiver, unlike Unity, which logs an error.
            if (!active) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour) Player.Call((MonoBehaviour)c, methodName, value);
            }
        }

        public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
        public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
        public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
        public Light light { get { return GetComponent(typeof(Light)) as Light; } }
        public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name);
            clone.layer = layer;
            clone.activeSelf = activeSelf;
            clone.transform.CopyLocal(transform);
            clone.transform.Attach(parent);
            foreach (Component c in components)
            {
                if (!(c is Transform)) clone.components.Add(c.CopyTo(clone));
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Light light { get { return gameObject.light; } }
        public Camera camera { get { return gameObject.camera; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>A copy of this component, field values and all, for a clone of its object.</summary>
        internal virtual Component CopyTo(GameObject clone)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = clone;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override Component CopyTo(GameObject clone)
        {
            MonoBehaviour c = (MonoBehaviour)base.CopyTo(clone);
            c.awoken = c.started = false;
            return c;
        }
    }
}
