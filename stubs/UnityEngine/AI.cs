// Stand-in for the Unity engine's navigation (UnityEngine.AI): the ground is walkable everywhere
// and an agent walks in a straight line toward its destination; switched off, it forgets it;
// an active solid (non-trigger) box stops it.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
        public Vector3 velocity;
        /// <summary>
        /// This is always false here, while Unity reports true while a path is still being
        /// computed.
        /// </summary>
        public bool pathPending => false;

        public Vector3 destination
        {
            get => target;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0f;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal override void OnEnabledChanged() => OnDisable();
        void OnDisable() { hasPath = false; velocity = Vector3.zero; }

        internal void Move(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy || !hasPath) return;
            Vector3 way = Flat(target - transform.position);
            float step = System.Math.Min(speed * dt, way.magnitude - stoppingDistance);
            if (step <= 0f) { velocity = Vector3.zero; return; }
            if (Physics.Blocked(gameObject, way.normalized * step)) { velocity = Vector3.zero; return; }
            velocity = way.normalized * speed;
            transform.position += way.normalized * step;
            if (angularSpeed > 0f) transform.rotation = Quaternion.LookRotation(way);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// This always succeeds at the source point itself here, while Unity returns false when no
        /// navmesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
