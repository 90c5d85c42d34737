// Stand-in for Unity's RaycastHit (UnityEngine): plain .NET, real maths.
namespace UnityEngine
{
    // Filled in by whoever does the cast (e.g. Collider.Raycast).
    public partial struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }
}
