// Stand-in for the Unity engine: 2D bodies, box colliders and the ray that the game's scripts cast.
// Boxes are taken axis-aligned and there is no collision response; Engine.Frame moves the bodies
// and reports the contacts that begin.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>One fixed step of 0.02 s of the force on a body of mass 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>Centred on its object.</summary>
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 point) =>
            System.Math.Abs(point.x - transform.position.x) < size.x / 2 && System.Math.Abs(point.y - transform.position.y) < size.y / 2;
    }

    public class Collision2D
    {
        /// <summary>The other object of the contact.</summary>
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The nearest solid collider that the ray meets within the distance, leaving out those that hold the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            direction = direction.normalized;
            foreach (var box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled || box.isTrigger || box.Contains(origin))
                    continue;
                Vector2 centre = box.transform.position;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, centre.x, box.size.x / 2, ref near, ref far)
                    && Slab(origin.y, direction.y, centre.y, box.size.y / 2, ref near, ref far))
                {
                    hit.collider = box;
                    distance = near;
                }
            }
            return hit;
        }

        // Narrows near..far to the part of the ray between the box's two sides on one axis.
        private static bool Slab(float origin, float direction, float centre, float half, ref float near, ref float far)
        {
            if (direction == 0)
                return System.Math.Abs(origin - centre) < half;
            float t1 = (centre - half - origin) / direction, t2 = (centre + half - origin) / direction;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }
}
