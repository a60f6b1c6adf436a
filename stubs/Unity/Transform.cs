// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. World position and
// scale follow the parent chain (rotation is only stored); a RectTransform's anchoredPosition is
// its local x/y from its anchor point in the parent (the centre by default), and its rect follows
// sizeDelta, pivot and stretched anchors.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        Vector3 localEuler;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localEuler; set => localEuler = value; }
        /// <summary>
        /// World angles here are the plain sum of the parent chain's Euler angles, and rotation
        /// never moves a point in position, TransformPoint or InverseTransformPoint; Unity composes
        /// rotations as quaternions and rotates child positions by them.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => parentT is null ? localEuler : parentT.eulerAngles + localEuler;
            set => localEuler = parentT is null ? value : value - parentT.eulerAngles;
        }

        public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = world - position, s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            bool before = gameObject.activeInHierarchy;
            Vector3 worldPos = position, worldScale = lossyScale, worldEuler = eulerAngles;
            if (parentT is null) Host.RemoveRoot(gameObject); else parentT.children.Remove(this);
            parentT = p;
            if (p is null) Host.AddRoot(gameObject); else p.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                eulerAngles = worldEuler;
            }
            if (before != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !before);
        }
    }

    public class RectTransform : Transform
    {
        Vector2 minAnchor = new Vector2(0.5f, 0.5f);
        Vector2 maxAnchor = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Changing an anchor keeps anchoredPosition, so the object moves with its anchor.
        public Vector2 anchorMin { get => minAnchor; set { Vector2 a = anchoredPosition; minAnchor = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => maxAnchor; set { Vector2 a = anchoredPosition; maxAnchor = value; anchoredPosition = a; } }

        // The point of the parent's rect that anchoredPosition is measured from: the centre for
        // the default anchors, a corner or an edge for others.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.xMin + r.width * (minAnchor.x + (maxAnchor.x - minAnchor.x) * pivot.x),
                    r.yMin + r.height * (minAnchor.y + (maxAnchor.y - minAnchor.y) * pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set
            {
                Vector2 a = AnchorReference;
                localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
                float w = sizeDelta.x + parentSize.x * (maxAnchor.x - minAnchor.x);
                float h = sizeDelta.y + parentSize.y * (maxAnchor.y - minAnchor.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        /// <summary>
        /// This is read-only here, while Unity's offsetMin also has a setter.
        /// </summary>
        public Vector2 offsetMin => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);

        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y));
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            }
        }

        // The rect in world (for UI: screen) units, used for pointer hit tests.
        internal Rect WorldRect()
        {
            Rect r = rect;
            Vector3 p = position, s = lossyScale;
            float x1 = p.x + r.xMin * s.x, x2 = p.x + r.xMax * s.x;
            float y1 = p.y + r.yMin * s.y, y2 = p.y + r.yMax * s.y;
            return new Rect(Mathf.Min(x1, x2), Mathf.Min(y1, y2), Mathf.Abs(x2 - x1), Mathf.Abs(y2 - y1));
        }
    }
}
