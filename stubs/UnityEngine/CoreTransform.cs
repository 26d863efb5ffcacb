// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (position and scale
// only, rotation is kept but ignored).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        // 世界坐标 = 父物体世界坐标 + 父物体缩放 * 本地坐标（忽略旋转）
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Vector3.Div(p - position, lossyScale);
        /// <summary>
        /// Adds v to the world position as it stands, whereas Unity's Translate(Vector3) uses
        /// Space.Self and moves along the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 v) => position += v;

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>worldPositionStays 为 true 时保持世界坐标和世界缩放</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Link(p);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Vector3.Div(scale, p.lossyScale);
            }
            EngineHost.Activate(gameObject);
        }

        internal void Link(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
        }

        /// <summary>按名字或 "a/b" 路径查找子物体，包括未激活的</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        internal virtual void CopyFrom(Transform s)
        {
            localPosition = s.localPosition;
            localScale = s.localScale;
            rotation = s.rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta, pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            var r = (RectTransform)s;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            sizeDelta = r.sizeDelta;
            pivot = r.pivot;
        }
    }
}
