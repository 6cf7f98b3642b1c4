/*
 * Base tile component that holds the tile's serialized markers and a list of terrain mesh
 * colliders. SetUpTile adds an instanced terrain mesh to that list, Init passes the list to the
 * TileConnector on the same object, and Unload destroys the terrain objects and empties the list.
 * GetPoints and GetMinigamePoints return the tile's encounter or minigame marker component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Base class for tiles
/// </summary>
namespace Game
{
    public class TileSet : MonoBehaviour
    {
        [SerializeField] private TileType m_tileType;
        [SerializeField] private List<MeshCollider> m_meshTerrains;

        [Header("[Tile Markers]")]
        [SerializeField] private Trigger m_tileCollider;        // To determine when to spawn new tiles
        [SerializeField] private Transform m_nextTileSetTriggerPos;
        [SerializeField] private Transform m_camDefaultPos;
        [SerializeField] private Transform m_playerDefaultPos;
        [SerializeField] private Transform m_tileParent;


        public Action<TileSet> TileDisabled;

        public TileType TileType { get { return m_tileType; } }
        public Trigger TileCollider
        {
            get { return m_tileCollider; }
            set { m_tileCollider = value; }
        }
        public Transform TileParent { get { return m_tileParent; } }
        public Transform NextTileTriggerPos { get { return m_nextTileSetTriggerPos; } }
        public Transform CameraDefaultPos
        {
            get { return m_camDefaultPos; }
        }
        public Transform PlayerDefaultPos
        {
            get { return m_playerDefaultPos; }
        }
        public List<MeshCollider> MeshTerrain { get { return m_meshTerrains; } }

        public virtual void Init()
        {
            // Requires a TileConnector on the same GameObject; it receives the terrain collider
            // list built by SetUpTile.
            GetComponent<TileConnector>().Init(m_meshTerrains);
        }
        public void SetUpTile(GameObject tileMesh, Material tileMaterial)
        {
            // The terrain is created at the world origin and keeps that world position when
            // parented. It gets a MeshCollider and the Ground layer, and it must carry a
            // MeshRenderer for the material to be set.
            var terrain = Instantiate(tileMesh, Vector3.zero, Quaternion.identity);
            terrain.AddComponent<MeshCollider>();
            terrain.layer = LayerMask.NameToLayer("Ground");
            terrain.transform.SetParent(m_tileParent);
            m_meshTerrains.Add(terrain.GetComponent<MeshCollider>());
            terrain.GetComponent<MeshRenderer>().material = tileMaterial;
        }

        void Update()
        {
        }

        public TileEncounterPoints GetPoints()
        {
            // Logs an error and returns null when the component is missing, so callers on other
            // tile types get null.
            if (GetComponent<TileEncounterPoints>())
            {
                return GetComponent<TileEncounterPoints>();
            }

            Debug.LogError("Tile is not a Encounter");
            return null;
        }
        public TileMinigamePoints GetMinigamePoints()
        {
            if (GetComponent<TileMinigamePoints>())
            {
                return GetComponent<TileMinigamePoints>();
            }

            Debug.LogError("Tile is not a Minigame");
            return null;
        }

        public void Unload()
        {
            // Destroys each terrain object through its collider, then clears the list so later
            // SetUpTile calls start from empty.
            m_meshTerrains.ForEach(mesh => {
                Destroy(mesh.gameObject);
            });

            m_meshTerrains.Clear();
        }
    }
}
