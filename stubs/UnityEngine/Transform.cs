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

        public bool hasChanged { get; set; }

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
            hasChanged = true;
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

        public Transform FindChild(string n)
        {
            return Find(n);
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

        public void DetachChildren()
        {
            foreach (Transform c in _children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        // ---- placement ----

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; hasChanged = true; }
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

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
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

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public Vector3 TransformVector(Vector3 v)
        {
            return rotation * Vector3.Scale(lossyScale, v);
        }

        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 s = lossyScale;
            Vector3 r = Quaternion.Inverse(rotation) * v;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            LookAt(target.position, worldUp);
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

    public enum Space
    {
        World = 0,
        Self = 1
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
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

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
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

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 offsetMax = this.offsetMax;
                SetOffsets(value, offsetMax);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 offsetMin = this.offsetMin;
                SetOffsets(offsetMin, value);
            }
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            _sizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            int i = (int)axis;
            Vector2 sd = _sizeDelta;
            sd[i] = size - ps[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 min = _anchorMin;
            Vector2 max = _anchorMax;
            min[axis] = anchor;
            max[axis] = anchor;
            _anchorMin = min;
            _anchorMax = max;
            Vector2 sd = _sizeDelta;
            sd[axis] = size;
            _sizeDelta = sd;
            Vector2 ap = anchoredPosition;
            ap[axis] = end ? -inset - size * (1f - _pivot[axis]) : inset + size * _pivot[axis];
            anchoredPosition = ap;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void ForceUpdateRectTransforms()
        {
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if ((object)rect == null)
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if ((object)cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
