// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. Box colliders treated as axis-aligned boxes, raycasts
// and 2D point overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal override void CopyFrom(Component src, Func<object, object> map) { enabled = ((Collider)src).enabled; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            BoxCollider s = (BoxCollider)src; center = s.center; size = s.size;
        }
        /// <summary>
        /// The box stays axis-aligned: rotation is ignored and only the transformed centre and
        /// lossyScale are used, whereas Unity's BoxCollider turns with its transform.
        /// </summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2f;
            min = c - h; max = c + h;
        }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; } = Vector2.zero;
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            BoxCollider2D s = (BoxCollider2D)src; offset = s.offset; size = s.size;
        }
        /// <summary>
        /// Rotation is ignored here as well, so the point is tested against an axis-aligned
        /// rectangle, whereas Unity's BoxCollider2D turns with its transform.
        /// </summary>
        internal bool Contains(Vector2 p)
        {
            Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
            float hx = Math.Abs(s.x * size.x) / 2f, hy = Math.Abs(s.y * size.y) / 2f;
            return p.x >= c.x - hx && p.x <= c.x + hx && p.y >= c.y - hy && p.y <= c.y + hy;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider of an active object whose layer is in the mask, within distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction;
            foreach (Component comp in Engine.components)
            {
                BoxCollider b = comp as BoxCollider;
                if (b == null || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
                Vector3 min, max;
                b.Bounds(out min, out max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                if (!Slab(o.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(o.y, d.y, min.y, max.y, ref enter, ref exit)
                    || !Slab(o.z, d.z, min.z, max.z, ref enter, ref exit)) continue;
                if (enter > exit || enter < 0 || enter > distance || enter >= best) continue;
                best = enter;
                // Only point and collider are filled in here, whereas Unity's raycast also reports
                // values such as distance and normal.
                hitInfo.point = ray.GetPoint(enter);
                hitInfo.collider = b;
            }
            return hitInfo.collider != null;
        }
        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            enter = Math.Max(enter, t1); exit = Math.Min(exit, t2);
            return true;
        }
    }

    public static class Physics2D
    {
        static List<Collider2D> At(Vector2 point)
        {
            List<Collider2D> l = new List<Collider2D>();
            foreach (Component comp in Engine.components)
            {
                BoxCollider2D b = comp as BoxCollider2D;
                if (b == null || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy || b.gameObject.layer == 2) continue;
                if (b.Contains(point)) l.Add(b);
            }
            return l;
        }
        public static Collider2D OverlapPoint(Vector2 point) { List<Collider2D> l = At(point); return l.Count > 0 ? l[0] : null; }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return At(point).ToArray(); }
    }
}
