using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Places a connector point at the far end of this tile's terrain so that the next tile can
    /// snap its origin onto it.
    /// </summary>
    public class TileConnector : MonoBehaviour
    {
        [SerializeField] private Transform m_connector;
        private float offsetX;

        public Transform Connector => m_connector;
        public void Start()
        {
            // Tiles with a TileSet are expected to call Init with their mesh list instead.
            if (!GetComponent<TileSet>())
            {
                Init();
            }
        }
        private void Init()
        {
            var terrainMesh = GetComponentInChildren<MeshCollider>();
            m_connector.transform.localPosition = new Vector3(terrainMesh.bounds.size.x - offsetX, 0);
        }

        public void Init(List<MeshCollider> meshTerrains)
        {
            var terrainMesh = meshTerrains[meshTerrains.Count - 1];
            m_connector.transform.localPosition = new Vector3(terrainMesh.bounds.size.x - offsetX, 0);

            ConnectMultipleTile(meshTerrains);
        }

        public void ConnectToTile(Transform tileConnector)
        {
            transform.position = tileConnector.GetComponent<TileConnector>().m_connector.position;
        }

        /// <summary>
        /// Each mesh after the first sits at the running total of the widths before it. The
        /// connector goes to the running total plus the current width. For widths 10, 12 and 8 with
        /// zero offset, the meshes sit at 0, 10 and 22 and the connector at 30.
        /// </summary>
        private void ConnectMultipleTile(List<MeshCollider> meshTerrains)
        {
            var count = 0;
            float totalPosX = 0f;

            foreach (var meshTerrain in meshTerrains)
            {
                if (count > 0)
                {
                    meshTerrain.transform.localPosition = new Vector3(totalPosX, 0);
                    m_connector.transform.localPosition = new Vector3(totalPosX + meshTerrain.bounds.size.x, 0);
                }

                totalPosX += meshTerrain.bounds.size.x - offsetX;

                count++;
            }
        }
    }
}
