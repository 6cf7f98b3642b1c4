/*
 * Controls a movable wall at a tile edge: two particle systems, groups of shadow objects and two
 * colliders. Start records the wall's local starting position, stops the effects and schedules
 * both colliders to turn off. SetActiveBoundary(true) puts the wall back at that position, plays
 * the particles and grows the shadow groups one after another, from the last group to the first,
 * turning the colliders on. SetActiveBoundary(false) stops the effects and turns the colliders
 * off. MoveBoundary slides the wall along local X in fixed steps up to a clamp, and does nothing
 * on boss stages.
 */
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class ShadowTransform
    {
        /// <summary>
        /// One group of shadow objects; EnableShadow scales every transform in a group together.
        /// </summary>
        public Transform[] m_shadowTransform;
    }

    public class TileBoundary : MonoBehaviour
    {
        [SerializeField] private ParticleSystem m_particleBoundary;
        [SerializeField] private ParticleSystem m_particleFlame;
        [SerializeField] private Transform[] m_wallBoundary;
        [SerializeField] private ShadowTransform[] m_shadow;

        [SerializeField] private Collider m_boundary;
        [SerializeField] private Collider m_damageCollider;
        /// <summary>
        /// This is nullable so SetActiveBoundary can tell whether Start has recorded a position.
        /// Before that, the wall is left where it is.
        /// </summary>
        private Vector3? orignalPos;

        /// <summary>
        /// Index of the next group to grow. Each delayed callback in EnableShadow reads this value
        /// and then decrements it, so the callbacks walk from the last group down to 0 whatever
        /// their loop index.
        /// </summary>
        private int shadowIndex;

        /// <summary>
        /// Upper limit of the wall's local X, used by MoveBoundary and by the boss-stage start.
        /// </summary>
        private float boundaryClamp = 32f;
        private readonly float delayDuration = 0.3f;
        /// <summary>
        /// Step per MoveBoundary call. Starting from 0, 91 steps reach 31.85 and the 92nd is
        /// clamped to 32.
        /// </summary>
        private readonly float moveOffsetX = 0.35f;
        private void Start()
        {
            // A copy of where the wall starts, which SetActiveBoundary puts it back to.
            orignalPos = transform.localPosition;
            
            m_particleBoundary.Stop();
            // StopEmittingAndClear also removes flame particles that are already alive, not just
            // new ones.
            m_particleFlame.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

            DisableShadow(true);

            // On boss stages the wall goes straight to the clamp limit, where it then starts.
            // MoveBoundary then refuses further steps.
            if (EnemySpawner.Instance.IsBossStage)
            {
                LeanTween.moveLocalX(gameObject, boundaryClamp, 1f);
                orignalPos = new Vector3(boundaryClamp, transform.localPosition.y, transform.localPosition.z);
            }
        }

        public void SetActiveBoundary(bool isEnable)
        {
            if (isEnable)
            {
                // If Start has not run yet, the position is left unchanged.
                if (orignalPos != null)
                    transform.localPosition = orignalPos.Value;

                m_particleBoundary.Play();
                m_particleFlame.Play(true);
                EnableShadow();
            }
            else
            {
                m_particleFlame.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                m_particleBoundary.Stop(true);

                DisableShadow();
            }
        }

        private void EnableShadow()
        {
            // This drops pending callbacks from an earlier enable or disable. It also cancels a
            // moveLocalX tween still running on the wall.
            LeanTween.cancel(gameObject);

            shadowIndex = m_shadow.Length - 1;

            var scale = Vector3.zero;

            // Callback i fires after i × 0.3 s. With 3 groups, callbacks at 0, 0.3 and 0.6 s grow
            // groups 2, 1 and 0.
            for (var i = 0; i < m_shadow.Length; i++)
                LeanTween.delayedCall(gameObject, i * delayDuration, () =>
                {
                    // Group 0 gets a flattened scale and all other groups full size. The captured
                    // scale variable is shared, but it is set before each use.
                    if (shadowIndex == 0)
                        scale = new Vector3(.45f, 1f, 2f);
                    else
                        scale = Vector3.one;

                    foreach (var m in m_shadow[shadowIndex].m_shadowTransform)
                    {
                        LeanTween.cancel(m.gameObject);
                        // Each shadow grows over 0.5 s after its own random 0 to 0.5 s delay, so
                        // the shadows in a group do not rise in step.
                        LeanTween.scale(m.gameObject, scale, 0.5f).setDelay(Random.Range(0f, 0.5f));
                    }

                    shadowIndex--;
                    // The first callback, at 0 s, already turns both colliders on.
                    m_boundary.enabled = true;
                    m_damageCollider.enabled = true;
                });
        }


        private void DisableShadow(bool isInstant = false)
        {
            // Only the colliders are switched off here; shadow scales are left as they are.
            LeanTween.cancel(gameObject);

            shadowIndex = 0;
            for (var i = 0; i < m_shadow.Length; i++)
            {
                // Instant mode, used from Start, turns the colliders off after 0.25 s, queuing one
                // delayed call per group. Otherwise they are turned off at once.
                if (isInstant)
                {
                    shadowIndex++;
                    LeanTween.delayedCall(0.25f, () =>
                    {
                        m_boundary.enabled = false;
                        m_damageCollider.enabled = false;
                    });

                    continue;
                }

                m_boundary.enabled = false;
                m_damageCollider.enabled = false;
            }
        }

        public void MoveBoundary()
        {
            // On boss stages the wall stays where Start moved it.
            if (EnemySpawner.Instance.IsBossStage)
                return;

            // For example, x = 31.9 gives 32.25, which is clamped to 32, and x = -1 gives -0.65,
            // which is raised to 0.
            var moveClamp = Mathf.Clamp(transform.localPosition.x + moveOffsetX, 0f, boundaryClamp);

            LeanTween.moveLocalX(gameObject, moveClamp, 1f);
        }
    }
}
