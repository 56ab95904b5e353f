// Stand-in for UnityEngine's Object (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return objectName + " (" + GetType().FullName + ")";
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject go)
            {
                return World.Instantiate(go, parent);
            }
            if (original is Component c)
            {
                GameObject copy = World.Instantiate(c.go, parent);
                return copy.components[c.go.components.IndexOf(c)];
            }
            // Only a GameObject or a component is copied here, and any other Object type throws,
            // though Unity also clones other types such as ScriptableObject.
            throw new ArgumentException("The Object you want to instantiate is null.");
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        /// <summary>
        /// This is empty here, while Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            return World.FindObjectOfType(type);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)World.FindObjectOfType(typeof(T));
        }
    }
}
