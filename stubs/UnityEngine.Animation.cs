// Stand-in for the engine's animator (UnityEngine): it keeps its parameters, its speed and the state it is in, and
// holds the state machine behaviours of its controller. There is no timeline: animation events and state changes
// come from the host (SendMessage, Play, the behaviours' OnStateEnter/OnStateExit).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// The state machine behaviours of the controller, which the host fills. Each animator gets its own copies
        /// (made on first use), as the engine gives each animator its own instances.
        /// </summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        [SerializeField]
        private float m_speed = 1f;
        /// <summary>The time scale of the Chronos clock its object is on: it plays at speed x this; speed stays the game's own.</summary>
        internal float m_timeScale = 1f;
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private string m_state = "";

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        /// <summary>Sets the trigger; it stays set (GetBool reads it) until ResetTrigger.</summary>
        public void SetTrigger(string name)
        {
            m_bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            m_bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        /// <summary>A bool or trigger parameter; false when never set.</summary>
        public bool GetBool(string name)
        {
            return m_bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        /// <summary>Enters the state of that name (the host's way to move the state machine).</summary>
        public void Play(string stateName)
        {
            m_state = stateName ?? "";
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_state);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                StateMachineBehaviour b = behaviours[i];
                if (b != null && b.m_animator != this)
                {
                    StateMachineBehaviour own = Instantiate(b);
                    own.name = b.name;
                    own.m_animator = this;
                    behaviours[i] = own;
                }
            }
            return behaviours.OfType<T>().ToArray();
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_name;

        internal AnimatorStateInfo(string name)
        {
            m_name = name;
        }

        /// <summary>True in the state of that name (or "Layer.State" path ending with it).</summary>
        public bool IsName(string name)
        {
            return m_name != null && m_name.Length > 0 && (name == m_name || name.EndsWith("." + m_name));
        }
    }

    /// <summary>A script on an animator state; the host calls OnStateEnter/OnStateExit when the state changes.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        internal Animator m_animator;

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
