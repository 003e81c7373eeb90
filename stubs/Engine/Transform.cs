// Stand-in for Unity's engine: Transform and RectTransform (hierarchy, local/world position,
// rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a GameObject and its place in the hierarchy.
    /// World values compose the parents' (scale taken per axis, as for unrotated 2D scenes).
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        #region Hierarchy
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if ((object)_parent == parentT) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = go.activeInHierarchy;
            if (parentT != null) parentT.children.RemoveAt(Engine.IndexOf(parentT.children, this));
            parentT = _parent;
            if (_parent != null) _parent.children.Add(this);
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = _parent == null ? scale : Divide(scale, _parent.lossyScale);
            }
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Engine.Activate(go);
            else Engine.Deactivate(go);
        }

        public Transform GetChild(int _index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException, unlike Unity,
            // which throws a UnityException for a child out of bounds.
            return children[_index];
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetSiblingIndex(int _index)
        {
            // A root object keeps its place here, whereas Unity also reorders root objects within
            // their scene.
            if (parentT == null) return;
            List<Transform> list = parentT.children;
            list.RemoveAt(Engine.IndexOf(list, this));
            list.Insert(Mathf.Clamp(_index, 0, list.Count), this);
        }
        #endregion

        #region Position, rotation, scale
        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 _position)
        {
            return position + rotation * Vector3.Scale(lossyScale, _position);
        }

        public Vector3 InverseTransformPoint(Vector3 _position)
        {
            return Divide(Quaternion.Inverse(rotation) * (_position - position), lossyScale);
        }

        static Vector3 Divide(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_b.x == 0 ? 0 : _a.x / _b.x, _b.y == 0 ? 0 : _a.y / _b.y, _b.z == 0 ? 0 : _a.z / _b.z);
        }

        /// <summary>Turns by the Euler angles about the object's own axes.</summary>
        public void Rotate(Vector3 _eulers)
        {
            localRot = localRot * Quaternion.Euler(_eulers);
        }

        public void Rotate(float _x, float _y, float _z)
        {
            Rotate(new Vector3(_x, _y, _z));
        }

        /// <summary>Turns by _angle degrees about the object's own _axis.</summary>
        public void Rotate(Vector3 _axis, float _angle)
        {
            localRot = localRot * Quaternion.AngleAxis(_angle, _axis);
        }
        #endregion
    }

    /// <summary>
    /// Transform of a UI element; rect is centred on the pivot and sized by sizeDelta.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
