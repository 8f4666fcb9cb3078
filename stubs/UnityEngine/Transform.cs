// Stand-in for the Unity engine (UnityEngine), written for this project: Transform, the position/rotation/scale hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentRef; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                if (parentRef != null) parentRef.children.Remove(this);
                parentRef = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : Div(s, value.lossyScale);
            }
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.Point(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.InversePoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentRef == null ? localRotation : parentRef.rotation * localRotation; }
            set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentRef == null ? localScale : Mul(parentRef.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }

        Vector3 Point(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Mul(localScale, p);
            return parentRef == null ? q : parentRef.Point(q);
        }
        Vector3 InversePoint(Vector3 w)
        {
            Vector3 q = parentRef == null ? w : parentRef.InversePoint(w);
            return Div(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
        }
        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Vector3 a = axis.normalized;
            float h = angle * MathF.PI / 360f, s = MathF.Sin(h);
            localRotation = localRotation * new Quaternion(a.x * s, a.y * s, a.z * s, MathF.Cos(h));
        }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}
