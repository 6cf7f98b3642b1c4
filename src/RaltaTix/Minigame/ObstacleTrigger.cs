/*
 * Drops a minigame obstacle when something enters its trigger. Entry disables the trigger object,
 * then either drops at once or, when a projector is set, flashes the projector as a warning and
 * drops at the end. Drop hides this object's sprite and spawns the obstacle as a child at the
 * spawn point's local position. While the projector is active, Update raycasts straight down and
 * keeps it on the ground below.
 */
using UnityEngine;

namespace RaltaTix.Minigame
{
    public class ObstacleTrigger : MonoBehaviour
    {
        [SerializeField]
        Trigger m_trigger = null;
        [SerializeField]
        Transform m_spawnPoint = null;
        [SerializeField]
        GameObject m_minigameObstacle = null;
        [SerializeField]
        private bool m_instaDrop = false;

        [SerializeField]
        private GameObject m_projector;
        /// <summary>
        /// Both step formulas give 0.05 s with this value (0.5 × 0.3 / 3 and 0.5 × 0.6 / 6), so the
        /// 15 flash steps take about 0.75 s before the drop.
        /// </summary>
        float duration = 0.5f;

        [SerializeField]
        LayerMask raycastProjectorMask;

        private void Awake()
        {
            // m_trigger must be assigned before Awake; OnDestroy removes this handler again.
            m_trigger.TriggerEntered += OnCollide;
        }

        void OnDestroy()
        {
            if (m_trigger.TriggerEntered != null)
            {
                m_trigger.TriggerEntered -= OnCollide;
            }
        }

        void Update()
        {
            // A trigger without a projector still drops, with no warning, and never needs ground
            // snapping.
            if (m_projector == null)
                return;

            RaycastHit hit;
            // Only an active projector is moved, and only colliders in raycastProjectorMask count
            // as ground.
            if (m_projector.activeSelf && Physics.Raycast(m_projector.transform.position, Vector3.down, out hit, Mathf.Infinity, raycastProjectorMask))
            {
                // Places the projector 0.01 above the hit point.
                m_projector.transform.position = new Vector3(hit.point.x, hit.point.y + 0.01f, hit.point.z);
            }
        }

        void OnCollide(Collider collider)
        {
            if (m_instaDrop)
            {
                // As below, the trigger goes first, so a second entry drops no second obstacle.
                m_trigger.gameObject.SetActive(false);
                Drop();
                // A zero-length alpha tween sets this object's alpha to 0 at once.
                LeanTween.alpha(gameObject, 0, 0);

                // An instant drop gives no warning, so the projector is hidden.
                if (m_projector)
                {
                    m_projector.SetActive(false);
                }
            }
            else
            {
                m_trigger.gameObject.SetActive(false);
                if (m_projector)
                {
                    // The projector turns on at once, then each step toggles it. The fifteenth
                    // toggle leaves it off just before Drop runs.
                    m_projector.SetActive(true);
                    var seq = LeanTween.sequence();
                    seq.append(LeanTween.delayedCall(duration * 0.3f / 3f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.3f / 3f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.3f / 3f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.3f / 3f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.3f / 3f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(false)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(true)));
                    seq.append(LeanTween.delayedCall(duration * 0.6f / 6f, () => m_projector.SetActive(false)));
                    // Drop is the last step, so the obstacle appears only after the final flash.
                    seq.append(() => Drop());
                }
                else
                {
                    Drop();
                }
            }
        }

        void Drop()
        {
            // This object needs a SpriteRenderer; it is hidden once the obstacle spawns.
            GetComponent<SpriteRenderer>().enabled = false;
            GameObject obj = Instantiate(m_minigameObstacle);
            // Setting the parent first makes localPosition relative to this object. That matches
            // m_spawnPoint.localPosition only when the spawn point is a direct child.
            obj.transform.SetParent(transform);
            obj.transform.localPosition = m_spawnPoint.localPosition;
        }
    }
}
