/*
 * Collects the inspector markers an encounter tile exposes: spawn, hiding, powerup and totem point
 * groups, boss and warchief points, four movement bounds, the tile boundary and the cover parent.
 * Single points and bounds are passed straight through. Each point group is a parent Transform,
 * and Awake copies its direct children into an array, so callers receive the markers themselves
 * rather than their parent.
 */
using System.Linq;
using UnityEngine;

using Game;
public class TileEncounterPoints : TilePoints
{
    [Header("[Areas]")]
    [SerializeField] Transform playerHidingLeftPoints;
    [SerializeField] Transform playerHidingRightPoints;
    [SerializeField] Transform playerPowerupPoints;
    [SerializeField] Transform playerSpawnPoint;

    [SerializeField] Transform enemyPowerupPoints;
    [SerializeField] Transform enemySpawnPoints;
    [SerializeField] Transform enemyHidingLeftPoints;
    [SerializeField] Transform enemyHidingRightPoints;

    [SerializeField] Transform totemSpawnPoints;
    [SerializeField] Transform totemBossSpawnPoints;
    [SerializeField] Transform totemMinionSpawnPoints;

    [SerializeField] HitPattern bossHitPattern;
    [SerializeField] Transform bossSpawnPoint;
    [SerializeField] Transform bossIntroPoint;
    [SerializeField] Transform warchiefIntroPoint;
    [SerializeField] Transform warchiefIntroPoint4x3;

    [Header("[Areas]")]
    [SerializeField] MovementBounds restrictedBounds;
    [SerializeField] MovementBounds freeRoamBounds;
    [SerializeField] MovementBounds enemyBounds;
    [SerializeField] MovementBounds bossBounds;

    [Header("[Boundary]")]
    [SerializeField] TileBoundary m_boundary;

    [SerializeField] Transform m_coverParent;

    public Transform PlayerSpawnPoint => playerSpawnPoint;

    /// <summary>
    /// These arrays stay null until this object's Awake has run.
    /// </summary>
    public Transform[] PlayerHidingLeftPoints { get; private set; }
    public Transform[] PlayerHidingRightPoints { get; private set; }
    public Transform[] PlayerPowerupPoints { get; private set; }

    public Transform[] EnemyPowerupPoints { get; private set; }
    public Transform[] EnemyHidingLeftPoints { get; private set; }
    public Transform[] EnemyHidingRightPoints { get; private set; }
    public Transform[] EnemySpawningPoints { get; private set; }

    public Transform[] TotemSpawningPoints { get; private set; }
    public Transform[] TotemBossSpawningPoints { get; private set; }
    public Transform[] TotemMinionSpawningPoints { get; private set; }

    public HitPattern BossHitPattern => bossHitPattern;
    public Transform BossSpawningPoint => bossSpawnPoint;
    public Transform BossIntroPoint => bossIntroPoint;
    public Transform WarchiefIntroPoint => warchiefIntroPoint;
    public Transform WarchiefIntroPoint4x3 => warchiefIntroPoint4x3;

    public MovementBounds RestrictedBounds => restrictedBounds;
    public MovementBounds FreeRoamBounds => freeRoamBounds;
    public MovementBounds EnemyBounds => enemyBounds;
    public MovementBounds BossBounds => bossBounds;
    public TileBoundary TileBoundary => m_boundary;

    public Transform CoverParent => m_coverParent;

    /// <summary>
    /// Calls GetComponent on every access, so it needs a TileGrid on this same GameObject and
    /// yields null without one.
    /// </summary>
    public TileGrid TileGrid => GetComponent<TileGrid>();
    private void Awake()
    {
        // Enumerating a Transform yields its direct children in sibling order, so grandchildren
        // are skipped. The array is a snapshot, so markers added or reordered after Awake are not
        // reflected. Example: a group with children A, B and C gives [A, B, C].
        PlayerHidingLeftPoints = playerHidingLeftPoints.Cast<Transform>().ToArray();
        PlayerHidingRightPoints = playerHidingRightPoints.Cast<Transform>().ToArray();
        PlayerPowerupPoints = playerPowerupPoints.Cast<Transform>().ToArray();

        EnemyPowerupPoints = enemyPowerupPoints.Cast<Transform>().ToArray();
        EnemyHidingLeftPoints = enemyHidingLeftPoints.Cast<Transform>().ToArray();
        EnemyHidingRightPoints = enemyHidingRightPoints.Cast<Transform>().ToArray();
        EnemySpawningPoints = enemySpawnPoints.Cast<Transform>().ToArray();

        TotemSpawningPoints = totemSpawnPoints.Cast<Transform>().ToArray();
        TotemBossSpawningPoints = totemBossSpawnPoints.Cast<Transform>().ToArray();
        TotemMinionSpawningPoints = totemMinionSpawnPoints.Cast<Transform>().ToArray();
    }
}
