/*
 * Holds inspector-assigned minigame markers: camera start and end transforms, entry and finish
 * triggers, and the starting and pattern lane arrays, with the private ones exposed through
 * read-only properties.
 */
using UnityEngine;

public class TileMinigamePoints : MonoBehaviour
{
    [Header("[MiniGame Markers]")]
    [SerializeField] public Transform camStart;
    public Transform camEnd;

    [Header("Minigame Triggers")]
    public Trigger minigameCollider;
    [SerializeField] Trigger minigameFinishLine;

    [Header("Minigame Point")]
    [SerializeField] Transform[] m_startingLanes;
    [SerializeField] Transform[] m_patternLanes;

    public Transform[] StartingLanes => m_startingLanes;
    public Transform[] PatternLanes => m_patternLanes;
    public Trigger MinigameFinishLine => minigameFinishLine;

}
