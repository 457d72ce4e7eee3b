// Stand-in for Unity's Transform and RectTransform: parent and children, local and world position,
// z rotation and scale (2D), with the lifecycle calls that a change of parent brings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        Vector3 mLocalPosition;
        /// <summary>
        /// A single angle about z is all the rotation kept, where Unity stores a full 3D rotation;
        /// the localEulerAngles setter keeps only z and drops x and y.
        /// </summary>
        float mRotation;
        Vector3 mLocalScale = Vector3.one;

        public Transform parent => mParent;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
        public Vector3 localEulerAngles { get => new Vector3(0, 0, Mathf.Repeat(mRotation, 360f)); set => mRotation = value.z; }
        public Vector3 lossyScale => mParent == null ? mLocalScale : Scale(mParent.lossyScale, mLocalScale);
        internal float WorldRotation => mRotation + (mParent == null ? 0 : mParent.WorldRotation);

        public Vector3 position
        {
            get => mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition);
            set => mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = Rotate(Scale(p, mLocalScale), mRotation) + mLocalPosition;
            return mParent == null ? local : mParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (mParent != null)
                p = mParent.InverseTransformPoint(p);
            Vector3 v = Rotate(p - mLocalPosition, -mRotation);
            return new Vector3(Divide(v.x, mLocalScale.x), Divide(v.y, mLocalScale.y), Divide(v.z, mLocalScale.z));
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformDirection(Vector3 direction) => Rotate(direction, WorldRotation);

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.mChildren.Find(t => t.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            float worldRotation = WorldRotation;
            Detach();
            if (newParent == null)
                AttachToScene();
            else
                Link(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                mRotation = worldRotation - (mParent == null ? 0 : mParent.WorldRotation);
                Vector3 parentScale = mParent == null ? Vector3.one : mParent.lossyScale;
                mLocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (gameObject.InScene)
                GameObject.Refresh(gameObject, was);
        }

        public void SetAsLastSibling()
        {
            List<Transform> siblings = mParent == null ? (gameObject.InScene ? Player.sRoots : null) : mParent.mChildren;
            if (siblings != null && siblings.Remove(this))
                siblings.Add(this);
        }

        internal void Link(Transform newParent)
        {
            mParent = newParent;
            newParent.mChildren.Add(this);
            gameObject.mTemplate = newParent.gameObject.mTemplate;
        }

        internal void AttachToScene()
        {
            if (!gameObject.mTemplate)
                Player.sRoots.Add(this);
        }

        internal void Detach()
        {
            if (mParent != null)
                mParent.mChildren.Remove(this);
            else
                Player.sRoots.Remove(this);
            mParent = null;
        }

        internal void CopyLocal(Transform source)
        {
            mLocalPosition = source.mLocalPosition;
            mRotation = source.mRotation;
            mLocalScale = source.mLocalScale;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Returns the plain local position, ignoring anchors and pivot, whereas Unity measures
        /// anchoredPosition from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }
}
