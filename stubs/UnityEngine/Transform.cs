// A plain stand-in for the Unity engine: the transform hierarchy (children follow their parent),
// with Unity's euler angles (yaw about y, pitch about x, roll about z; +z is forward).
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and a local position, rotation and scale. World values come from
    /// chaining local scale, rotation and translation matrices up through the parents, and the
    /// setters convert world values back through the parent.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPosition;
        private N.Quaternion localRotation = N.Quaternion.Identity;
        public Vector3 localScale = Vector3.one;

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Local scale is left as it was, unlike Unity, which also adjusts it to keep the world
            // scale.
            set
            {
                Vector3 p = position;
                N.Quaternion r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        internal void CopyLocal(Transform t)
        {
            localPosition = t.localPosition;
            localRotation = t.localRotation;
            localScale = t.localScale;
        }

        private N.Matrix4x4 WorldMatrix
        {
            get
            {
                N.Matrix4x4 local = N.Matrix4x4.CreateScale(ToN(localScale)) * N.Matrix4x4.CreateFromQuaternion(localRotation)
                    * N.Matrix4x4.CreateTranslation(ToN(localPosition));
                return parentTransform == null ? local : local * parentTransform.WorldMatrix;
            }
        }

        internal N.Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : N.Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position
        {
            get { return ToV(WorldMatrix.Translation); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = Rotate(rotation, 0, 0, 1), r = Rotate(rotation, 1, 0, 0), u = Rotate(rotation, 0, 1, 0);
                return new Vector3(Degrees(Math.Asin(Mathf.Clamp(-f.y, -1, 1))), Degrees(Math.Atan2(f.x, f.z)), Degrees(Math.Atan2(r.y, u.y)));
            }
            set { rotation = Euler(value.x, value.y, value.z); }
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Euler(x, y, z);
        }

        /// <summary>Turns forward (+z) toward the point, keeping world up.</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            eulerAngles = new Vector3(Degrees(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Degrees(Math.Atan2(d.x, d.z)), 0);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            N.Matrix4x4 inverse;
            N.Matrix4x4.Invert(WorldMatrix, out inverse);
            return ToV(N.Vector3.Transform(ToN(p), inverse));
        }

        internal static Vector3 Rotate(N.Quaternion q, float x, float y, float z) { return ToV(N.Vector3.Transform(new N.Vector3(x, y, z), q)); }

        private static N.Quaternion Euler(float x, float y, float z)
        {
            const float toRadians = Mathf.PI / 180;
            return N.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians);
        }

        private static float Degrees(double radians) { return (float)((radians * 180 / Math.PI % 360 + 360) % 360); }
        private static N.Vector3 ToN(Vector3 v) { return new N.Vector3(v.x, v.y, v.z); }
        private static Vector3 ToV(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
    }
}
