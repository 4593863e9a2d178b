// Stand-in for the Unity engine (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D):
// shapes whose world points go through Transform.TransformPoint; their bounds are axis-aligned.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        static int count;
        internal int id = ++count;       // stable pair key for Physics2D
        internal Rigidbody2D rb;         // attached body, refreshed by each physics step
        internal bool has;               // has a shape (last Calc)
        internal Vector2 min, max;       // world bounds (last Calc, moved along during the step)

        internal override void OnCopied() { id = ++count; rb = null; }

        // The Rigidbody2D on this object or the nearest parent.
        internal Rigidbody2D Body()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var r = t.GetComponent<Rigidbody2D>();
                if (r != null) return r;
            }
            return null;
        }

        internal Vector2 World(Vector2 p)
        {
            var w = transform.TransformPoint(new Vector3(p.x + offset.x, p.y + offset.y, 0));
            return new Vector2(w.x, w.y);
        }

        internal virtual Vector2[] Shape() => new Vector2[0];   // local outline, before offset

        // Recompute the world bounds; false when there is no shape.
        internal virtual bool Calc()
        {
            var s = Shape();
            if (!(has = s.Length > 0)) return false;
            min = max = World(s[0]);
            for (int i = 1; i < s.Length; i++)
            {
                var w = World(s[i]);
                min.x = Math.Min(min.x, w.x); min.y = Math.Min(min.y, w.y);
                max.x = Math.Max(max.x, w.x); max.y = Math.Max(max.y, w.y);
            }
            return true;
        }

        public virtual bool OverlapPoint(Vector2 point) => Calc() && point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2[] Shape()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float WorldRadius()
        {
            var s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override bool Calc()
        {
            var c = World(new Vector2(0, 0));
            float r = WorldRadius();
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
            return has = true;
        }

        public override bool OverlapPoint(Vector2 point)
        {
            var c = World(new Vector2(0, 0));
            float r = WorldRadius(), dx = point.x - c.x, dy = point.y - c.y;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public Vector2[] GetPath(int index) => (Vector2[])points.Clone();

        internal override Vector2[] Shape() => points;

        // Inside the transformed outline (even-odd rule).
        public override bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = World(points[i]), b = World(points[j]);
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }
}
