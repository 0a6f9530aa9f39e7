// Stand-in for the Unity engine: Transform and RectTransform hold the tree of a scene (parent,
// children, sibling order) and plain position fields; no layout is computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return mParent; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mChildren.Count; } }

        /// <summary>
        /// World position here is only the sum of the ancestors' local positions, whereas Unity
        /// also applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
        /// <summary>
        /// rotation, eulerAngles and lossyScale return the local values here, whereas Unity gives
        /// world values; localRotation is also not kept in step with localEulerAngles, as Unity
        /// keeps them.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 lossyScale { get { return localScale; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>
        /// worldPositionStays is ignored and localPosition is never adjusted, so the world position
        /// shifts with the new parent; Unity, given true, keeps the world position.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (mParent == parent) return;
            GameObject go = mGameObject;
            if (mParent != null) mParent.mChildren.Remove(this);
            else EngineLoop.Roots.Remove(go);
            mParent = parent;
            if (parent != null) parent.mChildren.Add(this);
            else if (go.mInScene) EngineLoop.Roots.Add(go);
            if (parent != null && parent.mGameObject.mInScene != go.mInScene) EngineLoop.MarkInScene(go, parent.mGameObject.mInScene);
            EngineLoop.RefreshTree(go);
        }

        public Transform GetChild(int index) { return mChildren[index]; }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.mChildren)
                {
                    if (c.name == part) { next = c; break; }
                }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string n) { return Find(n); }

        internal static Transform FindDeep(Transform t, string n, bool activeOnly)
        {
            foreach (Transform c in t.mChildren)
            {
                if (activeOnly && !c.mGameObject.mActiveSelf) continue;
                if (c.name == n) return c;
                Transform f = FindDeep(c, n, activeOnly);
                if (f != null) return f;
            }
            return null;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.mParent)
            {
                if (t == parent) return true;
            }
            return false;
        }

        /// <summary>
        /// A root gives 0 here, and SetSiblingIndex on a root does nothing; in Unity, roots have an
        /// order among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return mParent == null ? 0 : mParent.mChildren.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Mathf.Clamp(index, 0, mParent.mChildren.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (Transform c in mChildren.ToArray()) c.SetParent(null);
        }

        public void Translate(Vector3 v) { localPosition += v; }

        public void Rotate(Vector3 euler) { localEulerAngles += euler; }

        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>With the anchors at the centre, as here, the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 p = position;
            corners[0] = p + new Vector3(r.xMin, r.yMin);
            corners[1] = p + new Vector3(r.xMin, r.yMax);
            corners[2] = p + new Vector3(r.xMax, r.yMax);
            corners[3] = p + new Vector3(r.xMax, r.yMin);
        }
    }
}
