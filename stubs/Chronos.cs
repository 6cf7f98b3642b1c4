// Stand-in for the Chronos time-control library (namespace Chronos): the Timekeeper with its keyed global
// clocks, and the Timeline component whose clock scales its GameObject's AudioSource pitch, Animator speed and NavMeshAgent speed.
// src/Chronos/Sys.cs declares the library's enums and interfaces (TimelineMode, ClockBlend ...); they are not repeated here.
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Chronos
{
    /// <summary>
    /// Holds the global clocks: GlobalClock components on its GameObject or its children, found by key.
    /// </summary>
    public class Timekeeper : MonoBehaviour
    {
        private static Timekeeper s_instance;

        /// <summary>The scene's Timekeeper, made on first use when the scene has none.</summary>
        public static Timekeeper instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<Timekeeper>();
                }
                if (s_instance == null)
                {
                    s_instance = new GameObject("Timekeeper").AddComponent<Timekeeper>();
                }
                return s_instance;
            }
        }

        public bool HasClock(string key)
        {
            return Find(key) != null;
        }

        /// <summary>The clock with this key; one the scene did not declare is made here, running at 1.</summary>
        public GlobalClock Clock(string key)
        {
            GlobalClock clock = Find(key);
            if (clock == null)
            {
                clock = gameObject.AddComponent<GlobalClock>();
                clock.key = key;
            }
            return clock;
        }

        private GlobalClock Find(string key)
        {
            foreach (GlobalClock clock in GetComponentsInChildren<GlobalClock>(true))
            {
                if (clock.key == key)
                {
                    return clock;
                }
            }
            return null;
        }
    }

    /// <summary>A named clock. timeScale is its own localTimeScale; 1 is normal speed, 0.1 a tenth.</summary>
    public class GlobalClock : MonoBehaviour
    {
        public string key;
        public float localTimeScale = 1f;

        public float timeScale => localTimeScale;
    }

    /// <summary>
    /// Puts its GameObject on a clock: in Global mode, the Timekeeper's clock named globalClockKey.
    /// The clock's time scale sets the pitch of the GameObject's AudioSource and the speed of its NavMeshAgent (each the
    /// value the game last set, times the scale), and the scale its Animator plays at (its speed, which the game reads
    /// back, stays the game's own).
    /// </summary>
    public class Timeline : MonoBehaviour
    {
        /// <summary>
        /// A Chronos.TimelineMode. That enum is declared in src/ (Sys.cs), which this assembly cannot see,
        /// so it is held as an Enum and read by name; unset counts as Global.
        /// </summary>
        public Enum mode;
        public string globalClockKey = "Root";

        private bool IsGlobal => mode == null || mode.ToString() == "Global";

        private float m_basePitch, m_baseAgentSpeed;
        private float m_setPitch = float.NaN, m_setAgentSpeed = float.NaN;

        private void Update()
        {
            float scale = IsGlobal ? Timekeeper.instance.Clock(globalClockKey).timeScale : 1f;
            AudioSource source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.pitch = Scaled(source.pitch, ref m_basePitch, ref m_setPitch, scale);
            }
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.m_timeScale = scale;
            }
            NavMeshAgent agent = GetComponent<NavMeshAgent>();
            if (agent != null)
            {
                agent.speed = Scaled(agent.speed, ref m_baseAgentSpeed, ref m_setAgentSpeed, scale);
            }
        }

        /// <summary>The game's own value (kept in baseValue, taken again when the game sets another) times the scale.</summary>
        private static float Scaled(float value, ref float baseValue, ref float setValue, float scale)
        {
            if (value != setValue)
            {
                baseValue = value;
            }
            setValue = baseValue * scale;
            return setValue;
        }
    }
}
