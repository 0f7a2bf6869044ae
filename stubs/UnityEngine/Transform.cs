// Stands in for Unity 4's Transform: the hierarchy and a plain translation, rotation and scale composition.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // Setting the parent keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get => parentT;
            set
            {
                if (value == null) value = null; // a destroyed parent counts as none
                if (ReferenceEquals(value, parentT)) return;
                for (Transform t = value; t is not null; t = t.parentT) if (ReferenceEquals(t, this)) return; // Unity refuses a cycle
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = value is null ? s : Divide(s, value.lossyScale);
                Engine.Refresh(gameObject);
            }
        }

        /// <summary>
        /// This is internal here, while Unity exposes lossyScale publicly.
        /// </summary>
        internal Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        /// <summary>
        /// This scales by lossyScale before rotating, so a rotated child under a non-uniformly
        /// scaled parent gets no skew, which Unity's full local-to-world matrix would give it.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Matrix4x4 worldToLocalMatrix => Matrix4x4.TRS(position, rotation, lossyScale).inverse;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        // Rotations and translations in the object's own space.
        public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A child by name, or by a path of names such as "offset/BuyBtn"; inactive children count.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.parent = null;
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}
