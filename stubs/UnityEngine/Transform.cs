// Stand-in for Unity's Transform and RectTransform: the hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentRaw;
        [NonSerialized] Vector3 localPos;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 localScl = Vector3.one;

        internal void CopyFrom(Transform o)
        {
            localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; parentRaw = o.parentRaw;
            children.AddRange(o.children);
            foreach (Transform c in children) c.parentRaw = this;
            if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(o)] = this;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentRaw == null ? localPos : parentRaw.TransformPoint(localPos); }
            set { localPos = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentRaw == null ? localRot : parentRaw.rotation * localRot; }
            set { localRot = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentRaw == null ? localScl : Vector3.Scale(parentRaw.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        /// <summary>
        /// Applies the whole lossy scale before rotation instead of composing each parent's matrix,
        /// so under a rotated parent with non-uniform scale the result can differ from Unity's.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Scale(Inv(lossyScale), Quaternion.Inverse(rotation) * (p - position)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public Vector3 InverseTransformVector(Vector3 v) { return Vector3.Scale(Inv(lossyScale), Quaternion.Inverse(rotation) * v); }
        static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation; }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public Transform parent { get { return parentRaw; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.parentRaw) if (t == parent) return true; return false; }
        public int GetSiblingIndex() { return parentRaw == null ? 0 : parentRaw.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentRaw == null) return;
            parentRaw.children.Remove(this);
            parentRaw.children.Insert(Mathf.Clamp(index, 0, parentRaw.children.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRaw) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                localScl = p == null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive) Engine.Deactivate(go, true);
            else if (!wasActive && isActive) Engine.Activate(go);
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentRaw != null) parentRaw.children.Remove(this);
            parentRaw = p;
            if (p != null) p.children.Add(this);
        }
    }

    public enum Space { World, Self }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// The setters of offsetMin and offsetMax do nothing, unlike Unity, where they move the
        /// edges by changing anchoredPosition and sizeDelta.
        /// </summary>
        public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); } set { } }
        public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); } set { } }
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                var pr = parent as RectTransform;
                if (pr != null) size += Vector2.Scale(pr.rect.size, anchorMax - anchorMin);
                else if (anchorMax != anchorMin) size += Vector2.Scale(new Vector2(Screen.width, Screen.height), anchorMax - anchorMin);
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - (rect.width - sizeDelta.x), sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size - (rect.height - sizeDelta.y));
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public enum Axis { Horizontal, Vertical }
    }
}
