// Stand-in for Unity's scene and player loop internals (Unity cannot be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal const float FrameStep = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int buildingAsset;
        internal static long frame;

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Assembly standIn = typeof(Object).Assembly;

        internal static T Alive<T>(T o) where T : Object
        {
            if (o.destroyed)
            {
                throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
            return o;
        }

        internal static bool IsStandIn(Type type)
        {
            return type.Assembly == standIn;
        }

        internal static bool IsStandInComponent(Type type)
        {
            return IsStandIn(type) && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Player.Report(e.InnerException ?? e);
            }
        }

        internal static Component AddComponent(GameObject go, Type type, ICollection<string> viewFields)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.type != null && go.GetComponent(req.type) == null)
                {
                    AddComponent(go, req.type, null);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (!IsStandIn(type))
            {
                Wire(c, viewFields);
            }
            if (c is MonoBehaviour b && go.InScene && go.activeInHierarchy)
            {
                Wake(b);
            }
            return c;
        }

        private static void Wire(Component c, ICollection<string> viewFields)
        {
            // Every public field of type GameObject, Transform or a component type from this
            // assembly that is still null and not listed in viewFields is filled from a child
            // named after the field, made if missing, while Unity leaves unassigned fields null.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null || (viewFields != null && viewFields.Contains(f.Name)))
                {
                    continue;
                }
                if (f.FieldType == typeof(GameObject))
                {
                    f.SetValue(c, c.go.transformComponent.FindChild(f.Name, true).go);
                }
                else if (f.FieldType == typeof(Transform))
                {
                    f.SetValue(c, c.go.transformComponent.FindChild(f.Name, true));
                }
                else if (IsStandInComponent(f.FieldType))
                {
                    f.SetValue(c, c.go.transformComponent.FindChild(f.Name, true).go.GetComponent(f.FieldType));
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    Transform child = c.go.transformComponent.FindChild(f.Name, false);
                    if (child != null)
                    {
                        f.SetValue(c, child.go.GetComponent(f.FieldType));
                    }
                }
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            // Components whose types are defined in this assembly are flagged awoken and started
            // at once and never receive Awake, OnEnable, Start or Update, unlike Unity, which
            // calls those on every MonoBehaviour that defines them.
            if (IsStandIn(b.GetType()))
            {
                b.awoken = true;
                b.started = true;
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabledFlag && !b.destroyed && b.go.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                Activate(child.go);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && b.enabledFlag && !b.destroyed)
                {
                    Call(b, "OnDisable");
                }
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == c)
                    {
                        co.done = true;
                    }
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                if (child.go.active)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveBreadthFirst()
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                if (root.activeInHierarchy)
                {
                    queue.Enqueue(root);
                }
            }
            while (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                yield return go;
                foreach (Transform child in go.transformComponent.children.ToArray())
                {
                    if (child.go.activeInHierarchy)
                    {
                        queue.Enqueue(child.go);
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> DepthFirst(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                foreach (GameObject g in DepthFirst(child.go))
                {
                    yield return g;
                }
            }
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in DepthFirst(root))
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (type == typeof(GameObject))
                    {
                        return go;
                    }
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !owner.go.InScene || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.steppedFrame = frame;
            co.waitFor = null;
            co.resumeAt = 0f;
            try
            {
                if (!co.routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
            }
            catch (Exception e)
            {
                Player.Report(e);
                Finish(co);
                return;
            }
            object current = co.routine.Current;
            if (current is WaitForSeconds w)
            {
                co.resumeAt = Time.time + w.seconds;
            }
            else if (current is IEnumerator nested)
            {
                co.waitFor = StartCoroutine(co.owner, nested);
            }
            else if (current is Coroutine || current is WWW)
            {
                co.waitFor = current;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (waiting.waitFor == co && !waiting.done)
                {
                    Step(waiting);
                }
            }
        }

        internal static void Tick()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (co.owner.destroyed || !co.owner.go.activeInHierarchy))
                {
                    co.done = true;
                }
                if (!co.done && co.steppedFrame != frame && co.Ready)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Object[] doomed = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (Object o in doomed)
            {
                DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            WWW.EndFrame();
            frame++;
            // Time moves on by a fixed 0.02 seconds a frame, so after frame 50 Time.time is 1
            // however long the frames took, while Unity uses real elapsed time.
            Time.time = frame * FrameStep;
            Time.deltaTime = FrameStep;
            Time.frameCount = (int)frame;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabledFlag && b.go.activeInHierarchy && b.go.InScene;
        }

        internal static bool Idle
        {
            get
            {
                if (WWW.inFlight > 0 || toDestroy.Count > 0)
                {
                    return false;
                }
                foreach (Coroutine co in coroutines)
                {
                    if (!co.done)
                    {
                        return false;
                    }
                }
                foreach (MonoBehaviour b in behaviours)
                {
                    if (!b.started && Runs(b))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal static void Destroy(Object o)
        {
            if (Object.IsNull(o))
            {
                return;
            }
            GameObject owner = o is GameObject g ? g : (o as Component)?.go;
            if (owner != null && !owner.InScene)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (!toDestroy.Contains(o))
            {
                toDestroy.Add(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                if (wasActive)
                {
                    Deactivate(go);
                }
                foreach (GameObject g in DepthFirst(go))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b && b.awoken)
                        {
                            Call(b, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in DepthFirst(go))
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                }
                if (go.transformComponent.parentTransform != null)
                {
                    go.transformComponent.parentTransform.children.Remove(go.transformComponent);
                }
                roots.Remove(go);
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabledFlag && b.go.activeInHierarchy)
                    {
                        Call(b, "OnDisable");
                    }
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                // A Transform also ends here and is only flagged destroyed, while Unity refuses to
                // destroy a Transform and logs an error.
                o.destroyed = true;
            }
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CloneTree(Alive(original), map, sources);
            copy.objectName = original.name + "(Clone)";
            foreach (Component src in sources)
            {
                CopyFields(src, (Component)map[src], map);
            }
            if (parent != null)
            {
                copy.transformComponent.parentTransform = parent;
                parent.children.Add(copy.transformComponent);
            }
            else
            {
                roots.Add(copy);
            }
            if (copy.InScene)
            {
                Activate(copy);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.isAsset = false;
            dst.tag = src.tag;
            dst.active = src.active;
            map[src] = dst;
            map[src.transformComponent] = dst.transformComponent;
            dst.transformComponent.localPosition = src.transformComponent.localPosition;
            dst.transformComponent.localScale = src.transformComponent.localScale;
            dst.transformComponent.localRotation = src.transformComponent.localRotation;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.go = dst;
                dst.components.Add(made);
                map[c] = made;
                sources.Add(c);
            }
            foreach (Transform child in src.transformComponent.children)
            {
                if (child.go.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.go, map, sources);
                childCopy.transformComponent.parentTransform = dst.transformComponent;
                dst.transformComponent.children.Add(childCopy.transformComponent);
            }
            return dst;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb)
            {
                ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            }
            bool standInType = IsStandIn(src.GetType());
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!standInType && !Serialized(f))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value is EventDelegate d)
            {
                return d.CopyFor(map);
            }
            if (value is UIRect.AnchorPoint a)
            {
                UIRect.AnchorPoint copy = new UIRect.AnchorPoint();
                copy.Set((Transform)Remap(a.target, map), a.relative, a.absolute);
                return copy;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other reference, such as an instance of a plain class, is shared between
            // original and clone, whereas Unity's serialization gives the clone its own copy of a
            // serializable class.
            return value;
        }
    }
}
