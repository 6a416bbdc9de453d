// Stand-in for UnityEngine.Transform and RectTransform: a real hierarchy; world position includes
// the parents' position and scale (rotation is an inert store of Euler angles).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // World position here adds the parents' positions and scales but ignores their
            // rotation, which Unity also applies.
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale);
        }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 eulerAngles
        {
            // Euler angles are summed component by component here, while Unity composes parent and
            // child rotations as quaternions.
            get => parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
        }

        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform parent { get => parentT; set => SetParent(value, true); }

        // Keeps the world position and scale when worldPositionStays.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool before = go.activeInHierarchy;
            string scene = root.go.sceneName;
            parentT?.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this); else go.sceneName = scene;
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                localScale = p == null ? scale : Divide(scale, p.lossyScale, localScale);
            }
            if (!before && go.activeInHierarchy) Engine.Activated(go);
        }

        static Vector3 Divide(Vector3 a, Vector3 b, Vector3 fallback = default) => new Vector3(
            b.x != 0 ? a.x / b.x : fallback.x, b.y != 0 ? a.y / b.y : fallback.y, b.z != 0 ? a.z / b.z : fallback.z);

        // Unity replaces a GameObject's Transform by a RectTransform when one is added.
        internal RectTransform ToRect()
        {
            var r = new RectTransform { go = go, parentT = parentT, localPosition = localPosition, localEulerAngles = localEulerAngles, localScale = localScale };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (var c in children) { c.parentT = r; r.children.Add(c); }
            children.Clear();
            go.comps[0] = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform { }
}
