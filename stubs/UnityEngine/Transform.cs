// Engine stand-in (UnityEngine): Transform and RectTransform: the hierarchy and local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
            _parent = other._parent;
            if ((object)_parent != null)
            {
                int i = _parent._children.IndexOf(other);
                if (i >= 0)
                {
                    _parent._children[i] = this;
                }
            }
            _children.AddRange(other._children);
            foreach (Transform c in _children)
            {
                c._parent = this;
            }
            other._children.Clear();
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == _parent)
            {
                return;
            }
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set parent: the new parent is a child of this transform.");
                return;
            }
            GameObject go = _gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if ((object)_parent != null)
            {
                _parent._children.Remove(this);
            }
            if ((object)parent == null)
            {
                GameObject oldRoot = (object)_parent == null ? go : _parent.root._gameObject;
                go._scene = oldRoot._scene;
                go._isAsset = oldRoot._isAsset;
                _parent = null;
            }
            else
            {
                _parent = parent;
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = (object)_parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                Engine.ActivateHierarchy(go);
            }
            else if (wasActive && !nowActive)
            {
                Engine.DeactivateHierarchy(go);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                if (part == "..")
                {
                    current = current._parent;
                    if ((object)current == null)
                    {
                        return null;
                    }
                    continue;
                }
                Transform next = null;
                foreach (Transform c in current._children)
                {
                    if (!c._destroyed && c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t._parent)
            {
                if ((object)t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            return (object)_parent == null ? Engine.RootIndex(_gameObject) : _parent._children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is here, unlike Unity, which moves it among the
            // scene's root objects. So SetAsFirstSibling, and any index, does nothing on a root.
            // SetAsLastSibling also does nothing there, because of the check below.
            if ((object)_parent == null)
            {
                return;
            }
            List<Transform> list = _parent._children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            if ((object)_parent != null)
            {
                SetSiblingIndex(_parent._children.Count);
            }
        }

        // ---- placement ----

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // This multiplies the scales axis by axis and leaves out every rotation. Unity's
            // lossyScale also reflects skew from rotated, non-uniformly scaled parents, so the two
            // differ in that case.
            get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // The point is mapped with this transform's own position, rotation and axis-wise
            // lossyScale. Unity maps it with the full local-to-world matrix. The results differ
            // under rotated parents that are scaled unevenly, and InverseTransformPoint below has
            // the same gap.
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            var r = other as RectTransform;
            if ((object)r != null)
            {
                _anchorMin = r._anchorMin;
                _anchorMax = r._anchorMax;
                _sizeDelta = r._sizeDelta;
                _pivot = r._pivot;
            }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        /// The pivot's place relative to the anchors; kept here as the x/y of localPosition.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        private Vector2 ParentSize
        {
            get
            {
                var p = parent as RectTransform;
                if ((object)p != null)
                {
                    return p.rect.size;
                }
                return new Vector2(Screen.width, Screen.height);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                Vector2 size = new Vector2(
                    ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                    ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            int i = (int)axis;
            Vector2 sd = _sizeDelta;
            sd[i] = size - ps[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = sd;
        }
    }

    public static class RectTransformUtility
    {
        /// Screen points are taken as world points (a screen-space overlay canvas).
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if ((object)rect == null)
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
