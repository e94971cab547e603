// Stand-in for the Unity engine's Transform and RectTransform: a real parent/child hierarchy with
// local and world positions, rotations and scales.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        public bool hasChanged { get; set; }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
        public void SetSiblingIndex(int index)
        {
            // A transform with no parent keeps its place here, where Unity reorders it among the
            // scene's root objects.
            if (parentTr == null) return;
            parentTr.children.Remove(this);
            parentTr.children.Insert(Mathf.Clamp(index, 0, parentTr.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            var pos = position; var rot = rotation; var scl = lossyScale;
            if (parentTr != null) parentTr.children.Remove(this);
            else Engine.RemoveRoot(go);
            parentTr = p;
            if (p != null) p.children.Add(this);
            else Engine.AddRoot(go, null);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? scl.x : scl.x / ps.x, ps.y == 0 ? scl.y : scl.y / ps.y, ps.z == 0 ? scl.z : scl.z / ps.z);
            }
            Engine.ParentChanged(go);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTr != null) p = parentTr.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        // The pivot's place from its anchors' reference point; localPosition is the same place from
        // the parent's pivot.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y) - AnchorOffset(); }
            set { var o = AnchorOffset(); localPosition = new Vector3(value.x + o.x, value.y + o.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        Vector2 AnchorOffset()
        {
            var pr = parent as RectTransform;
            return pr == null ? Vector2.zero : AnchorOffset(pr, pr.ScreenRect());
        }
        // From the parent's pivot to this element's anchor reference point, in a parent of rect p.
        Vector2 AnchorOffset(RectTransform pr, Rect p)
        {
            var reference = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return Vector2.Scale(new Vector2(p.width, p.height), reference - pr.pivot);
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        /// <summary>
        /// The width and height here include this element's localScale and the scaled sizes of its
        /// parents' rects, while Unity's rect holds the unscaled size from the anchors and
        /// sizeDelta.
        /// </summary>
        public Rect rect { get { var r = ScreenRect(); return new Rect(-r.width * pivot.x, -r.height * pivot.y, r.width, r.height); } }

        // The rectangle this element covers on the screen, from its anchors within its parent's.
        public Rect ScreenRect()
        {
            var pr = parent as RectTransform;
            if (pr == null && GetComponent<UI.Canvas>() != null) return new Rect(0, 0, Screen.width, Screen.height);
            var p = pr == null ? new Rect(0, 0, Screen.width, Screen.height) : pr.ScreenRect();
            var amin = new Vector2(p.x + p.width * anchorMin.x, p.y + p.height * anchorMin.y);
            var amax = new Vector2(p.x + p.width * anchorMax.x, p.y + p.height * anchorMax.y);
            var size = Vector2.Scale(amax - amin + sizeDelta, new Vector2(localScale.x, localScale.y));
            // anchoredPosition, with the parent's rect already at hand.
            var anchored = new Vector2(localPosition.x, localPosition.y) - (pr == null ? Vector2.zero : AnchorOffset(pr, p));
            var piv = amin + Vector2.Scale(amax - amin, pivot) + anchored;
            return new Rect(piv.x - size.x * pivot.x, piv.y - size.y * pivot.y, size.x, size.y);
        }
    }
}
