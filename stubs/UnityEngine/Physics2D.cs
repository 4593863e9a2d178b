// Stand-in for the Unity engine (UnityEngine.Physics2D, LayerMask, Collision2D, Effector2D, PhysicsMaterial2D):
// plain 2D physics on axis-aligned bounds: overlap queries, ignore lists, a gravity and push-out step for dynamic
// bodies, and the trigger/collision messages. Not a physics engine: no rotation, no momentum between bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Touch = 0.01f, Skin = 0.0001f; // contact distance; overlap below Skin is not pushed out
        const int DefaultLayers = ~(1 << 2);       // queries without a mask skip layer 2 ("Ignore Raycast"), as in Unity
        static readonly HashSet<long> ignored = new HashSet<long>();
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        class Contact { public Collider2D a, b; public bool trigger; }

        // The angle is ignored.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultLayers)
        {
            float hx = Math.Abs(size.x) / 2, hy = Math.Abs(size.y) / 2;
            return Query(layerMask, c => c.min.x <= point.x + hx && c.max.x >= point.x - hx && c.min.y <= point.y + hy && c.max.y >= point.y - hy);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Query(DefaultLayers, c =>
        {
            float dx = Math.Max(0, Math.Max(c.min.x - point.x, point.x - c.max.x)), dy = Math.Max(0, Math.Max(c.min.y - point.y, point.y - c.max.y));
            return dx * dx + dy * dy <= radius * radius;
        });

        static Collider2D[] Query(int mask, Func<Collider2D, bool> hit) =>
            Engine.All<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy && (mask & 1 << c.gameObject.layer) != 0 && c.Calc() && hit(c)).ToArray();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add(LayerKey(layer1, layer2)); else ignoredLayers.Remove(LayerKey(layer1, layer2));
        }

        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;
        static int LayerKey(int a, int b) => Math.Min(a, b) * 32 + Math.Max(a, b);

        static bool Ignored(Collider2D a, Collider2D b) => ReferenceEquals(a, b) || a.rb != null && a.rb == b.rb
            || ignored.Contains(Key(a, b)) || ignoredLayers.Contains(LayerKey(a.gameObject.layer, b.gameObject.layer));

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        // Forget the ignore lists, the contacts, the layer table and the animator's sprites (Engine.Reset).
        internal static void ResetAll()
        {
            gravity = new Vector2(0, -9.81f);
            ignored.Clear(); ignoredLayers.Clear(); contacts.Clear();
            LayerMask.names.Clear(); Animator.sprites.Clear();
        }

        // One physics step (after FixedUpdate): move the dynamic bodies, then send the contact messages.
        internal static void Step(float dt)
        {
            var cols = Engine.All<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            foreach (var c in cols) { c.rb = c.Body(); c.Calc(); }
            foreach (var rb in Engine.All<Rigidbody2D>().ToList())
                if (rb.bodyType == RigidbodyType2D.Dynamic && rb.gameObject.activeInHierarchy) Move(rb, dt, cols);

            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.rb == null && b.rb == null || !a.has || !b.has) continue;
                    if (a.min.x > b.max.x + Touch || b.min.x > a.max.x + Touch || a.min.y > b.max.y + Touch || b.min.y > a.max.y + Touch) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(a.rb) && !Dynamic(b.rb) || Ignored(a, b)) continue;
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }
            var old = contacts;
            contacts = now;
            foreach (var p in now) Send(p.Value, old.ContainsKey(p.Key) ? "Stay" : "Enter");
            foreach (var p in old)
                if (!now.ContainsKey(p.Key) && p.Value.a && p.Value.b) Send(p.Value, "Exit"); // skipped when one side was destroyed
        }

        static void Move(Rigidbody2D rb, float dt, List<Collider2D> cols)
        {
            bool fx = (rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0, fy = (rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
            var v = rb.velocity;
            var f = rb.mass > 0 ? rb.force / rb.mass : Vector2.zero;
            rb.force = Vector2.zero;
            v.x = fx ? 0 : v.x + (gravity.x * rb.gravityScale + f.x) * dt;
            v.y = fy ? 0 : v.y + (gravity.y * rb.gravityScale + f.y) * dt;
            if (fx && fy) { rb.velocity = v; return; }
            Shift(rb, v.x * dt, v.y * dt);
            // push out of every solid collider it does not ignore, along the axis of least overlap
            for (int pass = 0; pass < 4; pass++)
            {
                bool pushed = false;
                foreach (var a in cols)
                {
                    if (a.rb != rb || a.isTrigger || !a.has) continue;
                    foreach (var b in cols)
                    {
                        if (b.isTrigger || !b.has || Ignored(a, b)) continue;
                        float ox = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), oy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
                        if (ox <= Skin || oy <= Skin) continue;
                        if (fy || !fx && ox < oy)
                        {
                            float d = a.min.x + a.max.x < b.min.x + b.max.x ? -ox : ox;
                            Shift(rb, d, 0);
                            if (v.x * d < 0) v.x = 0;
                        }
                        else
                        {
                            float d = a.min.y + a.max.y < b.min.y + b.max.y ? -oy : oy;
                            Shift(rb, 0, d);
                            if (v.y * d < 0) v.y = 0;
                        }
                        pushed = true;
                    }
                }
                if (!pushed) break;
            }
            rb.velocity = v;
        }

        // Move a body's transform, and the step's bounds of the colliders under it with it.
        static void Shift(Rigidbody2D rb, float dx, float dy)
        {
            if (dx == 0 && dy == 0) return;
            var p = rb.transform.position;
            p.x += dx; p.y += dy;
            rb.transform.position = p;
            foreach (var c in rb.GetComponentsInChildren<Collider2D>())
            {
                c.min.x += dx; c.max.x += dx; c.min.y += dy; c.max.y += dy;
            }
        }

        static void Send(Contact c, string phase)
        {
            string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(c.a, c.b, c.trigger, message);
            Deliver(c.b, c.a, c.trigger, message);
        }

        // To the scripts on the collider's object and on its body's object when that is another one.
        static void Deliver(Collider2D me, Collider2D other, bool trigger, string message)
        {
            if (me == null || !me.gameObject.activeInHierarchy) return;
            object arg = trigger ? other : new Collision2D(other);
            me.gameObject.SendToScripts(message, arg);
            if (me.rb != null && me.rb.gameObject != me.gameObject && me.rb.gameObject.activeInHierarchy) me.rb.gameObject.SendToScripts(message, arg);
        }
    }

    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> names = new Dictionary<string, int>();
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        // Stand-in: the project's layer table (Unity's Tags and Layers settings), set by the example.
        public static void Define(int layer, string name) => names[name] = layer;
        public static int NameToLayer(string layerName) => layerName != null && names.TryGetValue(layerName, out var l) ? l : -1;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    // The other side of a contact: its body's object if it has a body, else its own.
    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; rigidbody = other.rb; }
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    // Only enabled is used; the stand-in applies no effect.
    public class Effector2D : Behaviour { }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }
}
