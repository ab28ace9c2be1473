// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: the Transform hierarchy (positions and scales only; rotation is stored, never applied)
// and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT is null ? value : Divide(value - parentT.position, parentT.lossyScale);
        }

        public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldScale = lossyScale;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = p is null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            EngineLoop.RefreshTree(gameObject);   // activity or asset-ness may have changed
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += translation;

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            var t = (Transform)src;
            localPosition = t.localPosition;
            localScale = t.localScale;
            localEulerAngles = t.localEulerAngles;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>Centred on the pivot.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            base.CopyFrom(src, remap);
            sizeDelta = ((RectTransform)src).sizeDelta;
        }
    }
}
