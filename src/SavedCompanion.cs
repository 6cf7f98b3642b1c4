/*
 * A rescued character that walks from startingPos to targetPos once SaveTiki is called, then faces
 * the player and plays a one-time reward. Start warps the NavMeshAgent to the start and hides the
 * speech objects. Update detects arrival and drives the Animator's movement parameters from the
 * agent's velocity. Reward bobs the bubble and runs a timed sequence of messages and a collectible
 * drop.
 */
using UnityEngine;
using UnityEngine.AI;
using TMPro;

public class SavedCompanion : MonoBehaviour
{
    [SerializeField]
    private Transform targetPos;
    [SerializeField]
    private Transform startingPos;
    [SerializeField]
    private TextMeshProUGUI m_msgText;
    [SerializeField]
    private GameObject m_msgBubble;
    [SerializeField]
    private GameObject m_msgThank;
    [SerializeField]
    private GameObject m_msgFree;

    private NavMeshAgent agent;
    private bool isRewarded;
    private bool hasDestination;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.Warp(startingPos.transform.position);
        m_msgBubble.SetActive(false);
        m_msgText.text = string.Empty;
        m_msgFree.SetActive(false);
        m_msgThank.SetActive(false);
    }

    private void Update()
    {
        // remainingDistance is not reliable while a path is still being computed, so pending paths
        // are skipped.
        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                // Arrived means within stopping distance and either the path is gone or the agent
                // has stopped moving.
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                {
                    // This runs every idle frame, including before SaveTiki, so the character
                    // keeps facing the player.
                    transform.LookAt(GameController.Instance.Player.transform);
                    // hasDestination limits the reward to an arrival started by SaveTiki, and
                    // isRewarded limits it to once.
                    if (!isRewarded && hasDestination)
                    {
                        isRewarded = true;
                        Reward();
                    }
                    hasDestination = false;
                }
            }
        }

        GetComponent<Animator>().SetBool("IsMoving", agent.velocity.magnitude > 0f);
        GetComponent<Animator>().SetFloat("Moving", agent.velocity.magnitude);
    }

    public void SaveTiki()
    {
        agent.SetDestination(targetPos.transform.position);
        hasDestination = true;
    }

    private void Reward()
    {
        // The bubble bobs 0.15 up and back with 0.5 s legs, looping.
        LeanTween.moveLocalY(m_msgBubble.gameObject, m_msgBubble.transform.localPosition.y + 0.15f, 0.5f).setLoopPingPong();
        // Timeline: the bubble appears at 0 s, the free message at 0.3 s, the drop at 2.3 s, and
        // the thanks replaces the free message at 2.8 s.
        var sequence = LeanTween.sequence(true);

        sequence.append(() => m_msgBubble.SetActive(true));
        sequence.append(0.3f);
        sequence.append(() => m_msgFree.SetActive(true));
        sequence.append(2f);
        sequence.append(() => GetComponent<CollectibleDropper>().TryDrop());
        sequence.append(0.5f);
        sequence.append(() =>
        {
            m_msgThank.SetActive(true);
            m_msgFree.SetActive(false);
        });
    }
}
