// Stand-in for UnityEngine's GameObject (Unity cannot be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static long created;

        internal readonly Transform transformComponent;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal readonly long order;
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            objectName = name;
            order = ++created;
            transformComponent = new Transform();
            transformComponent.go = this;
            components.Add(transformComponent);
            isAsset = World.buildingAsset > 0;
            if (register && !isAsset)
            {
                World.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return World.Alive(this).transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is accepted here, while Unity throws when the tag is not defined in the
            // project's tag list.
            set { tagName = value; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return active && !destroyed && (transformComponent.parentTransform == null || transformComponent.parentTransform.go.activeInHierarchy);
            }
        }

        internal bool InScene
        {
            get
            {
                Transform t = transformComponent;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return !t.go.isAsset && !t.go.destroyed;
            }
        }

        public void SetActive(bool value)
        {
            World.Alive(this);
            if (value == active)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (InScene && wasActive != activeInHierarchy)
            {
                if (value)
                {
                    World.Activate(this);
                }
                else
                {
                    World.Deactivate(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return World.AddComponent(World.Alive(this), type, null);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            World.Alive(this);
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            // When nothing matches and World.IsStandInComponent accepts the type, a new component
            // of that type is added and returned. Unity's GetComponent adds nothing and returns
            // null.
            if (World.IsStandInComponent(type))
            {
                return World.AddComponent(this, type, null);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                Collect(child.go, includeInactive, found);
            }
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    World.Call(b, methodName);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in World.roots.ToArray())
                {
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = root.transformComponent;
                        for (int i = 1; i < parts.Length && t != null; i++)
                        {
                            t = t.FindChild(parts[i], false);
                        }
                        if (t != null && t.go.activeInHierarchy)
                        {
                            return t.go;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in World.ActiveBreadthFirst())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that no object carries gives null here, with no check that the tag is defined,
        /// unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in World.ActiveBreadthFirst())
            {
                if (go.tagName == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in World.ActiveBreadthFirst())
            {
                if (go.tagName == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
