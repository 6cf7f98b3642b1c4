/*
 * Base component for navigating units, exposing their agent, animator, Stats and tile side;
 * RequireComponent makes Unity add a Stats component alongside it.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Stats))]
public class Unit : MonoBehaviour {

    [SerializeField] protected NavMeshAgent agent;
    [SerializeField] protected Animator animator;
	protected Stats stats;

    public NavMeshAgent Agent { get { return agent; } }
    public Animator Animator { get { return animator; } }
    public Stats Stats { get { return stats;} }

    [SerializeField] protected TileSide m_tileGridSide;

    public TileSide TileGridSide {
        get { return m_tileGridSide; }
    }
}
