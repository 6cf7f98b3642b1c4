/*
 * Holds the scene markers, camera points, movement bounds and boundary particle of one terrain
 * tile, and exposes them to other code. Awake turns each marker parent into an array of its direct
 * children and stops the boundary particle. Every frame the tile tests its terrain mesh bounds
 * against the main camera's frustum. Once the mesh is fully out of view, the tile deactivates
 * itself unless IsCurrent is set. TileFactory.NextTile moves that flag to each newly spawned tile.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class Tile : MonoBehaviour
    {
        [SerializeField] private MeshCollider terrainMesh;

        [Header("[MiniGame Markers]")] [SerializeField]
        public Trigger minigameCollider;

        [SerializeField] private Trigger minigameFinishLine;

        [SerializeField] public Transform camStart;
        [SerializeField] public Transform camDefault;
        [SerializeField] public Transform camEnd;

        [SerializeField] private Transform[] obstacleLanes;

        [Header("[MainGame Markers]")]
        [SerializeField]
        private Transform playerStartingPosition;

        [SerializeField] private Transform playerHidingPoints;
        [SerializeField] private Transform playerPowerupPoints;

        [SerializeField] private Transform enemySpawnPoints;
        [SerializeField] private Transform enemyHidingPoints;

        [SerializeField] private Transform totemSpawnPoints;

        [SerializeField] private Transform bossHitPoints;
        [SerializeField] private Transform bossSpawnPoint;
        [SerializeField] private Transform bossIntroPoint;

        [Header("[Areas]")]
        [SerializeField]
        private MovementBounds restrictedBounds;

        [SerializeField] private MovementBounds freeRoamBounds;
        [SerializeField] private MovementBounds enemyBounds;
        [SerializeField] private MovementBounds bossBounds;

        [Header("[Boundary]")]
        [SerializeField]
        private ParticleSystem m_boundaryParticle;
        /// <summary>
        /// TileFactory adds its OnTileDisabled handler here on each spawn and removes it in that
        /// handler.
        /// </summary>
        public Action<Tile> TileDisabled;

        /// <summary>
        /// These arrays are filled in Awake and stay null until Awake has run.
        /// </summary>
        public Transform[] PlayerHidingPoints { get; private set; }
        public Transform[] PlayerPowerupPoints { get; private set; }
        public Transform[] EnemyHidingPoints { get; private set; }
        public Transform[] EnemySpawningPoints { get; private set; }
        public Transform[] TotemSpawningPoints { get; private set; }
        public Transform[] BossHitPoints { get; private set; }
        public Transform BossSpawningPoint => bossSpawnPoint;
        public Transform BossIntroPoint => bossIntroPoint;
        public Transform[] ObstacleLanes => obstacleLanes;
        public Trigger MinigameFinishLine => minigameFinishLine;
        public Transform PlayerStartingPosition => playerStartingPosition;
        public bool IsCurrent { get; set; }
        public MovementBounds RestrictedBounds => restrictedBounds;
        public MovementBounds FreeRoamBounds => freeRoamBounds;
        public MovementBounds EnemyBounds => enemyBounds;
        public MovementBounds BossBounds => bossBounds;
        public ParticleSystem BoundaryParticle => m_boundaryParticle;
        private void Awake()
        {
            // Enumerating a Transform yields only its direct children, in hierarchy order, so each
            // array has one entry per child of the marker parent and none for deeper descendants.
            PlayerHidingPoints = playerHidingPoints.Cast<Transform>().ToArray();
            PlayerPowerupPoints = playerPowerupPoints.Cast<Transform>().ToArray();

            EnemyHidingPoints = enemyHidingPoints.Cast<Transform>().ToArray();
            EnemySpawningPoints = enemySpawnPoints.Cast<Transform>().ToArray();
            
            TotemSpawningPoints = totemSpawnPoints.Cast<Transform>().ToArray();

            BossHitPoints = bossHitPoints.Cast<Transform>().ToArray();

            BoundaryParticle.Stop();
        }

        private void Update()
        {
            // The camera's six frustum planes are computed fresh every frame. TestPlanesAABB is
            // false only when the terrain's world-space bounding box lies wholly outside them.
            if (!GeometryUtility.TestPlanesAABB(
                GeometryUtility.CalculateFrustumPlanes(Camera.main), terrainMesh.bounds))
            {
                // The flag keeps the newest tile alive even off-screen, so only older tiles can
                // switch themselves off here.
                if (IsCurrent)
                {
                    return;
                }
                // Deactivating also stops this Update, so the tile stays hidden until something
                // reactivates it.
                gameObject.SetActive(false);
            }
        }


    }
}
