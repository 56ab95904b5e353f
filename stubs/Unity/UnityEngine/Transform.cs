// Stand-in for UnityEngine's Transform (Unity cannot be had here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // Parents' rotation and scale are ignored, so world position is just the sum of local
            // positions up the chain, while Unity's Transform applies them.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = go.activeInHierarchy && go.InScene;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                World.roots.Remove(go);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!go.isAsset)
            {
                World.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool isActive = go.activeInHierarchy && go.InScene;
            if (isActive && !wasActive)
            {
                World.Activate(go);
            }
            else if (wasActive && !isActive)
            {
                World.Deactivate(go);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            // as in Unity, an empty path is the transform itself
            foreach (string part in path == "" ? new string[0] : path.Split('/'))
            {
                // what only the game makes at run time is never made up: clones, and the items of a scroll view
                bool unwritten = !part.EndsWith("(Clone)") && !t.go.components.Exists(c => c is UIScrollView && !c.destroyed);
                // Unless unwritten is false, a missing child is made on the spot, while Unity's
                // Find returns null for any path it cannot follow.
                t = t.FindChild(part, unwritten);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal Transform FindChild(string childName, bool create)
        {
            foreach (Transform child in children)
            {
                if (child.go.name == childName && !child.go.destroyed)
                {
                    return child;
                }
            }
            if (!create)
            {
                return null;
            }
            GameObject made = new GameObject(childName, false);
            made.isAsset = false;
            made.transformComponent.parentTransform = this;
            children.Add(made.transformComponent);
            return made.transformComponent;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
