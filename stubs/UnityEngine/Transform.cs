// Stand-in for the Unity engine (UnityEngine.Transform): the hierarchy and 2D placement. A point goes
// from local to world by scale, then rotation about z, then translation, through every parent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => p is null ? localPosition : p.TransformPoint(localPosition);
            set => localPosition = p is null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p is null ? localRotation : p.rotation * localRotation;
            set => localRotation = p is null ? value : p.rotation.inverse * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale, q = p is null ? Vector3.one : p.lossyScale;
                return new Vector3(s.x * q.x, s.y * q.y, s.z * q.z);
            }
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            var s = localScale;
            v = localPosition + localRotation * new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
            return p is null ? v : p.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (!(p is null)) v = p.InverseTransformPoint(v);
            v = localRotation.inverse * (v - localPosition);
            var s = localScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        /// <summary>Setting it keeps the world position, rotation and (about) scale.</summary>
        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, ls = lossyScale; Quaternion rot = rotation;
            p?.kids.Remove(this);
            p = parent;
            p?.kids.Add(this);
            if (!worldPositionStays) return;
            position = pos; rotation = rot;
            Vector3 q = p is null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(q.x == 0 ? ls.x : ls.x / q.x, q.y == 0 ? ls.y : ls.y / q.y, q.z == 0 ? ls.z : ls.z / q.z);
        }
        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public int GetSiblingIndex() => p is null ? Engine.Roots().ToList().IndexOf(gameObject) : p.kids.IndexOf(this);
        /// <summary>A child by name (inactive ones too); "a/b" goes down a path.</summary>
        public Transform Find(string n)
        {
            Transform x = this;
            foreach (var part in n.Split('/'))
                if ((x = x.kids.FirstOrDefault(k => k.gameObject.name == part)) is null) return null;
            return x;
        }
        /// <summary>
        /// This enumerates a copy of the child list, so children reparented inside a foreach are
        /// neither skipped nor revisited; Unity walks the live children by index, so reparenting
        /// during such a loop skips some.
        /// </summary>
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }
}
