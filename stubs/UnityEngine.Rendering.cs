// Stand-in for the engine's rendering and particles (UnityEngine, UnityEngine.Rendering): cameras with a plain
// perspective projection (screen, viewport and world points, rays, frustum tests), renderers, materials, lights,
// projectors, meshes and particle systems that keep their state. Nothing is drawn and no particle is emitted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        Depth = 1,
    }

    /// <summary>
    /// A perspective camera looking along its transform's forward, up its up: fieldOfView is the vertical angle,
    /// the aspect is the screen's. Viewport (0,0)-(1,1) spans the screen; a viewport z is the distance along forward.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField]
        private float m_fieldOfView = 60f;
        [SerializeField]
        private float m_nearClipPlane = 0.3f;
        [SerializeField]
        private float m_farClipPlane = 1000f;
        [SerializeField]
        private DepthTextureMode m_depthTextureMode;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", else the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public float nearClipPlane => m_nearClipPlane;

        internal float farClipPlane => m_farClipPlane;

        public DepthTextureMode depthTextureMode
        {
            get { return m_depthTextureMode; }
            set { m_depthTextureMode = value; }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = (float)Math.Tan(m_fieldOfView * Math.PI / 360.0) * position.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Transform t = transform;
            return t.position + t.forward * position.z
                + t.right * ((position.x - 0.5f) * 2f * halfWidth)
                + t.up * ((position.y - 0.5f) * 2f * halfHeight);
        }

        /// <summary>The ray from the near plane through the screen point (its z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = ScreenToViewportPoint(position);
            Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, m_nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 1f));
            return new Ray(near, far - transform.position);
        }
    }

    /// <summary>A plane: points p with Dot(normal, p) + distance = 0; the normal side is "in front".</summary>
    public struct Plane
    {
        internal readonly Vector3 m_normal;
        internal readonly float m_distance;

        internal Plane(Vector3 normal, Vector3 point)
        {
            m_normal = normal.normalized;
            m_distance = -WorldGeometry.Dot(m_normal, point);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes around what the camera sees (left, right, bottom, top, near, far), facing inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 eye = t.position;
            Vector3 inside = eye + t.forward;
            Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 1f));
            Vector3 bottomRight = camera.ViewportToWorldPoint(new Vector3(1f, 0f, 1f));
            Vector3 topLeft = camera.ViewportToWorldPoint(new Vector3(0f, 1f, 1f));
            Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1f, 1f, 1f));
            return new[]
            {
                Side(eye, bottomLeft, topLeft, inside),
                Side(eye, bottomRight, topRight, inside),
                Side(eye, bottomLeft, bottomRight, inside),
                Side(eye, topLeft, topRight, inside),
                new Plane(t.forward, eye + t.forward * camera.nearClipPlane),
                new Plane(-t.forward, eye + t.forward * camera.farClipPlane),
            };
        }

        /// <summary>False when the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.m_normal;
                var farthest = new Vector3(n.x >= 0f ? max.x : min.x, n.y >= 0f ? max.y : min.y, n.z >= 0f ? max.z : min.z);
                if (WorldGeometry.Dot(n, farthest) + plane.m_distance < 0f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The plane through the eye and two frustum corners, turned to face the inside point.</summary>
        private static Plane Side(Vector3 eye, Vector3 a, Vector3 b, Vector3 inside)
        {
            Vector3 normal = WorldGeometry.Cross(a - eye, b - eye);
            if (WorldGeometry.Dot(normal, inside - eye) < 0f)
            {
                normal = -normal;
            }
            return new Plane(normal, eye);
        }
    }

    /// <summary>Properties by name; a colour never set reads white. color is "_Color".</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        internal Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> pair in source.m_colors)
            {
                m_colors[pair.Key] = pair.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            return m_colors.TryGetValue(name, out Color c) ? c : new Color(1f, 1f, 1f, 1f);
        }

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }
    }

    /// <summary>
    /// Draws its object with a material. Reading material gives this renderer its own copy of the shared one (made
    /// once), so changing it changes no other renderer.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_enabled = true;
        [SerializeField]
        private Material m_material;
        private bool m_ownsMaterial;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public Material material
        {
            get
            {
                if (!m_ownsMaterial)
                {
                    m_material = m_material != null ? new Material(m_material) { name = m_material.name + " (Instance)" } : new Material();
                    m_ownsMaterial = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                m_ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_sprite;
        [SerializeField]
        private Color m_color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    /// <summary>A mesh from the art: only the box around it (in its own space), which the host sets.</summary>
    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    /// <summary>Holds the mesh of its object; a MeshCollider takes its shape from it.</summary>
    public class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_sharedMesh;

        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set { m_sharedMesh = value; }
        }
    }

    public class Light : Behaviour
    {
        [SerializeField]
        private float m_intensity = 1f;
        [SerializeField]
        private float m_shadowStrength = 1f;
        [SerializeField]
        private Color m_color = new Color(1f, 1f, 1f, 1f);

        public float intensity
        {
            get { return m_intensity; }
            set { m_intensity = value; }
        }

        public float shadowStrength
        {
            get { return m_shadowStrength; }
            set { m_shadowStrength = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    /// <summary>Casts its material onto what is below (a marker on the ground); orthographicSize is its half-size.</summary>
    public class Projector : Behaviour
    {
        [SerializeField]
        private Material m_material;
        [SerializeField]
        private float m_orthographicSize = 2f;

        public Material material
        {
            get { return m_material; }
            set { m_material = value; }
        }

        public float orthographicSize
        {
            get { return m_orthographicSize; }
            set { m_orthographicSize = value; }
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    /// <summary>
    /// Keeps whether it is playing and the particles set on it; it emits none itself, so only SetParticles makes
    /// particles. Play and Stop with withChildren reach the particle systems under it too.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField]
        private int m_maxParticles = 1000;
        private bool m_playing;
        private Particle[] m_particles = new Particle[0];

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        /// <summary>The main settings, read through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public int maxParticles => m_system.m_maxParticles;
        }

        public MainModule main => new MainModule(this);

        public bool isPlaying => m_playing;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_playing = true;
            }
        }

        /// <summary>Stops; StopEmittingAndClear also removes the particles there are.</summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    system.m_particles = new Particle[0];
                }
            }
        }

        /// <summary>Copies the live particles into the array (as many as fit); returns how many it copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, m_particles.Length);
            Array.Copy(m_particles, particles, count);
            return count;
        }

        /// <summary>The first size particles of the array become the live particles.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            int count = Math.Min(Math.Min(size, particles.Length), m_maxParticles);
            m_particles = new Particle[count];
            Array.Copy(particles, m_particles, count);
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Bomb.cs imports this namespace without calling into it; this is what it would find there.</summary>
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
    }
}
