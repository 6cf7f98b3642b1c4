// Stand-in for the engine's navigation (UnityEngine.AI): there is no navigation mesh; an agent walks its object in a
// straight line to its destination at its speed (scaled time), and every point counts as on the mesh.
using System;

namespace UnityEngine.AI
{
    /// <summary>
    /// Each Update it moves its transform toward the destination by speed x deltaTime, facing the way it goes, and
    /// stops stoppingDistance short of it. On arrival the path is done: hasPath false, velocity zero.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        [SerializeField]
        private float m_speed = 3.5f;
        [SerializeField]
        private float m_acceleration = 8f;
        [SerializeField]
        private float m_angularSpeed = 120f;
        [SerializeField]
        private float m_stoppingDistance;
        private Vector3 m_destination;
        private bool m_hasPath;
        private bool m_isStopped;
        private Vector3 m_velocity;

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        /// <summary>Kept; the agent reaches its speed at once.</summary>
        public float acceleration
        {
            get { return m_acceleration; }
            set { m_acceleration = value; }
        }

        /// <summary>Kept; the agent turns to its heading at once.</summary>
        public float angularSpeed
        {
            get { return m_angularSpeed; }
            set { m_angularSpeed = value; }
        }

        public float stoppingDistance => m_stoppingDistance;

        /// <summary>A stopped agent keeps its path but does not move.</summary>
        public bool isStopped
        {
            get { return m_isStopped; }
            set { m_isStopped = value; }
        }

        public bool hasPath => m_hasPath;

        /// <summary>Paths are straight lines, found at once.</summary>
        public bool pathPending => false;

        public bool isPathStale => false;

        public Vector3 velocity => m_velocity;

        /// <summary>Straight-line distance left to the destination; 0 without a path or once there (within the arrival tolerance).</summary>
        public float remainingDistance => m_hasPath && (m_destination - transform.position).magnitude > 1e-4f ? (m_destination - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_hasPath = false;
            m_velocity = Vector3.zero;
        }

        /// <summary>Puts the agent at newPosition at once, dropping its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        private void Update()
        {
            m_velocity = Vector3.zero;
            if (!m_hasPath || m_isStopped)
            {
                return;
            }
            Vector3 toGo = m_destination - transform.position;
            float left = toGo.magnitude - m_stoppingDistance;
            if (left <= 1e-4f)
            {
                m_hasPath = false;
                return;
            }
            Vector3 heading = toGo.normalized;
            float step = Math.Min(m_speed * Time.deltaTime, left);
            if (step <= 0f)
            {
                return;
            }
            transform.position = transform.position + heading * step;
            m_velocity = heading * m_speed;
            var flat = new Vector3(heading.x, 0f, heading.z);
            if (flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }

        private void OnDisable()
        {
            m_velocity = Vector3.zero;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Every point is on the mesh: the nearest mesh point is the point asked.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
