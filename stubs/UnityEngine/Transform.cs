// Stand-in for UnityEngine.Transform and RectTransform: local position, rotation and scale under
// a parent, with world values derived from the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Moves it to the index among its parent's children, clamped to their range.</summary>
        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is here, while Unity reorders it among the scene's
            // root objects.
            if (parentTransform == null)
                return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// Multiplies scales per axis and ignores rotation, whereas Unity's lossyScale accounts for
        /// rotated parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// Built from world position, rotation and lossyScale, so it can differ from Unity's matrix
        /// when a rotated parent has non-uniform scale, because Unity multiplies each level's
        /// matrix.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
                return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parentTransform?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
                EngineLoop.HierarchyActivationChanged(gameObject, gameObject.activeInHierarchy);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
        }

        /// <summary>Swaps this transform for one of a derived type (a RectTransform), keeping its place.</summary>
        internal Transform Replace(Type type)
        {
            if (type.IsInstanceOfType(this))
                return this;
            var replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.CopyFrom(this);
            replacement.parentTransform = parentTransform;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = replacement;
            foreach (var child in children)
            {
                child.parentTransform = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            var go = gameObject;
            go.components[go.components.IndexOf(this)] = replacement;
            replacement.owner = go;
            go.transformComponent = replacement;
            EngineLoop.Register(replacement);
            destroyed = true;
            return replacement;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Stored apart from localPosition here, while in Unity setting anchoredPosition also moves
        /// the transform.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rect)
            {
                anchoredPosition = rect.anchoredPosition;
                sizeDelta = rect.sizeDelta;
            }
        }
    }
}
