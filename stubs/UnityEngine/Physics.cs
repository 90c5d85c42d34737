// Stand-in for Unity's colliders and rigid bodies (UnityEngine): box raycasts for touches, no simulation.
namespace UnityEngine
{
    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The world box of the collider (a box collider's own box; otherwise the renderer's bounds).</summary>
        public virtual Bounds bounds
        {
            get { Renderer r = GetComponent<Renderer>(); return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Hits the collider's world box along the ray, within the distance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Bounds b = bounds;
            float tMin = 0f, tMax = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], min = b.min[axis], max = b.max[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                tMin = Mathf.Max(tMin, t1); tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            hitInfo.point = ray.GetPoint(tMin);
            hitInfo.distance = tMin;
            hitInfo.collider = this;
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, size)); } }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The sphere is hit as the box around it, so rays that pass near a corner of that box
        /// still hit; Unity tests the sphere itself.
        /// </summary>
        public override Bounds bounds { get { return Renderer.WorldBounds(transform, new Bounds(center, Vector3.one * radius * 2f)); } }
    }

    public partial class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// The mesh is hit as its bounding box; Unity tests the mesh's triangles.
        /// </summary>
        public override Bounds bounds { get { return sharedMesh != null ? Renderer.WorldBounds(transform, sharedMesh.bounds) : base.bounds; } }
    }

    public partial class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public static partial class Physics
    {
        /// <summary>The nearest collider of the active scene along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
            return found;
        }
    }
}
