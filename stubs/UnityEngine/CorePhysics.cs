// Stand-in for the Unity engine (UnityEngine): 2D physics data and trigger enter detection on
// axis-aligned world rectangles (no forces, no solid collisions).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => default;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public CapsuleDirection2D direction;
        internal override Vector2 Size => size;
    }

    public class Collision2D { }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // 两个碰撞体至少一个是触发器、世界矩形首次重叠时，向双方物体的脚本发送 OnTriggerEnter2D
        internal static void Check()
        {
            var all = EngineHost.objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            touching.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2));
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // No Rigidbody2D is required here, unlike Unity, which needs one on at least
                    // one of the two objects. OnTriggerStay2D, OnTriggerExit2D and collision
                    // messages are never sent.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (!Overlap(a, b)) touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                    {
                        Tell(a, b);
                        Tell(b, a);
                    }
                }
        }

        static void Tell(Collider2D to, Collider2D other)
        {
            foreach (var m in to.gameObject.comps.OfType<MonoBehaviour>().ToList()) EngineHost.Send(m, "OnTriggerEnter2D", other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            Vector3 ca = a.transform.position + Vector3.Scale(a.offset, sa), cb = b.transform.position + Vector3.Scale(b.offset, sb);
            // Both colliders are tested as axis-aligned rectangles of Size scaled by lossyScale,
            // with rotation ignored. A capsule counts as its full box, unlike Unity's true shapes.
            return System.Math.Abs(ca.x - cb.x) * 2 < System.Math.Abs(a.Size.x * sa.x) + System.Math.Abs(b.Size.x * sb.x)
                && System.Math.Abs(ca.y - cb.y) * 2 < System.Math.Abs(a.Size.y * sa.y) + System.Math.Abs(b.Size.y * sb.y);
        }
    }
}
