// Stand-in for the engine's audio (UnityEngine): sources keep their clip, volume, pitch, flags and whether they are
// playing or paused; nothing is heard. A clip is a blank placeholder with a name.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Plays from Play until Stop (a clip does not run out here); Pause/UnPause hold it. With playOnAwake and a clip
    /// it starts when enabled, and it stops when disabled.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_clip;
        [SerializeField]
        private float m_volume = 1f;
        [SerializeField]
        private float m_pitch = 1f;
        [SerializeField]
        private bool m_loop;
        [SerializeField]
        private bool m_mute;
        [SerializeField]
        private bool m_playOnAwake = true;
        [SerializeField]
        private int m_priority = 128;
        private bool m_playing;
        private bool m_paused;

        public AudioClip clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        /// <summary>0 to 1.</summary>
        public float volume
        {
            get { return m_volume; }
            set { m_volume = Math.Clamp(value, 0f, 1f); }
        }

        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = value; }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public bool mute
        {
            get { return m_mute; }
            set { m_mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_playOnAwake; }
            set { m_playOnAwake = value; }
        }

        /// <summary>0 (highest) to 256.</summary>
        public int priority
        {
            get { return m_priority; }
            set { m_priority = Math.Clamp(value, 0, 256); }
        }

        /// <summary>Playing and not paused.</summary>
        public bool isPlaying => m_playing && !m_paused;

        /// <summary>Starts the clip from the beginning.</summary>
        public void Play()
        {
            m_playing = true;
            m_paused = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
        }

        public void Pause()
        {
            m_paused = m_playing;
        }

        public void UnPause()
        {
            m_paused = false;
        }

        private void OnEnable()
        {
            if (m_playOnAwake && m_clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
