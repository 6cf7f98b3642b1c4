// Stand-in for the DOTween tweening library (namespace DG.Tweening): its audio module's DOFade, which fades
// an AudioSource's volume over the frames and then calls OnComplete. Ticked by a hidden "~DOTween" MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A running fade of one AudioSource's volume.</summary>
    public class Tween
    {
        private readonly AudioSource m_source;
        private readonly float m_to;
        private readonly float m_duration;
        private float m_from;
        private float m_passed;
        private bool m_started;
        private Action m_onComplete;

        internal Tween(AudioSource source, float to, float duration)
        {
            m_source = source;
            m_to = to;
            m_duration = duration;
        }

        public Tween OnComplete(Action action)
        {
            m_onComplete = action;
            return this;
        }

        /// <summary>Advances one frame of scaled time; true when it has ended (or its source is gone).</summary>
        internal bool Tick()
        {
            if (m_source == null)
            {
                return true;
            }
            if (!m_started)
            {
                m_started = true;
                m_from = m_source.volume;
            }
            m_passed += Time.deltaTime;
            float t = m_duration > 0f ? Math.Min(m_passed / m_duration, 1f) : 1f;
            // DOTween's default ease, out-quad.
            float eased = 1f - (1f - t) * (1f - t);
            m_source.volume = m_from + (m_to - m_from) * eased;
            if (t < 1f)
            {
                return false;
            }
            m_onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTweenModuleAudio
    {
        private static DOTweenRunner s_runner;

        /// <summary>Fades target's volume from its current value to endValue over duration seconds.</summary>
        public static Tween DOFade(AudioSource target, float endValue, float duration)
        {
            if (s_runner == null)
            {
                var host = new GameObject("~DOTween");
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_runner = host.AddComponent<DOTweenRunner>();
            }
            var tween = new Tween(target, endValue, duration);
            s_runner.tweens.Add(tween);
            return tween;
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                bool done = true;
                try
                {
                    done = tween.Tick();
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e, this);
                }
                if (done)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}
