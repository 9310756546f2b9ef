// Stand-in for Unity's Transform and RectTransform (engine stand-in, not Unity's code): parent and
// children, local and world position, rotation and scale (world = parent world * local, TRS).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position, rotation and scale are worked out on each read by walking up parentField, so
    /// moving a parent moves its children at once. SetParent refuses a parent below itself. It
    /// keeps world values when asked, and it runs between Engine.CaptureActivity and
    /// Engine.ApplyActivity.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
        public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }

        public Vector3 position
        {
            get => parentField is null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPositionField = parentField is null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField is null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotationField = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// Multiplies scales per axis and ignores parent rotation, so under a rotated parent with
        /// unequal scale this differs from Unity's lossyScale.
        /// </summary>
        public Vector3 lossyScale => parentField is null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; !(t is null); t = t.parentField)
                if (ReferenceEquals(t, this)) return; // would make a loop
            Vector3 wp = position, ls = lossyScale;
            Quaternion wr = rotation;
            var before = Engine.CaptureActivity(go);
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                position = wp;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScaleField = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
            }
            Engine.ApplyActivity(before);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField is null ? r : parentField.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = parentField is null ? p : parentField.InverseTransformPoint(p);
            l = Quaternion.Inverse(localRotationField) * (l - localPositionField);
            return new Vector3(Div(l.x, localScaleField.x), Div(l.y, localScaleField.y), Div(l.z, localScaleField.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion e = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotationField = localRotationField * e;
            else rotation = e * rotation;
        }


        /// <summary>Turns this plain transform into a RectTransform in place (Unity does this when a
        /// UI component is added).</summary>
        internal void MakeRect()
        {
            if (this is RectTransform) return;
            var r = new RectTransform
            {
                go = go,
                localPositionField = localPositionField,
                localRotationField = localRotationField,
                localScaleField = localScaleField,
                parentField = parentField,
                children = children,
            };
            if (!(parentField is null)) parentField.children[parentField.children.IndexOf(this)] = r;
            foreach (var c in children) c.parentField = r;
            go.comps[go.comps.IndexOf(this)] = r;
            go.tf = r;
            destroyed = true;
        }
    }

    /// <summary>UI layout values are plain stored values here; nothing is laid out.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
