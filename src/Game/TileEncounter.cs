/*
 * Configures an encounter tile on top of TileSet. Init runs the base setup and builds the grid
 * from the tile's points. It then toggles the cave cover and temple door, stops the smoke, and on
 * a temple boss stage may replace the ground. ShowNextLevelPointer animates an arrow whose sprite
 * depends on the level. OpenDoor runs a timed door sequence that ends by calling SaveTiki on the
 * saved companion.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TileEncounter : TileSet
    {
        [Space(10)]
        [Header("Tile Map Type")]
        [SerializeField] TileMapType m_tileMapType;
        [SerializeField] GameObject m_caveCover;

        [Header("Temple Tile")]
        [SerializeField] GameObject m_templeDoor;
        [SerializeField] GameObject m_templeTile;
        [SerializeField] ParticleSystem m_particleSmoke;
        [SerializeField] SpriteRenderer m_nextLevelArrowPointer;
        [SerializeField] Sprite[] m_nextLevelSprites;
        [SerializeField] SavedCompanion m_savedTiki;
        public TileMapType MapType { get => m_tileMapType; set => m_tileMapType = value; }

        private void OnEnable()
        {
            // Runs on every enable, not only the first, so the restricted bounds start switched
            // off each time the tile becomes active.
            GetPoints().RestrictedBounds.EnableBounds(false);
        }

        public void ShowNextLevelPointer()
        {
            m_nextLevelArrowPointer.gameObject.SetActive(true);
            // Example: CurLevel 3 gives (3 + 1) % 4 = 0 and a boss sprite, while CurLevel 4 gives
            // 1 and sprite 0.
            int curLeveltype = (Singleton<LevelManager>.Instance.CurLevel + 1) % 4;
            int idxBoss = Singleton<EnemySpawner>.Instance.BossIndex;

            SpriteRenderer infoRender = m_nextLevelArrowPointer.transform.GetChild(0).GetComponentInChildren<SpriteRenderer>();
            if (curLeveltype != 0)
            {
                infoRender.sprite = m_nextLevelSprites[0];
            }
            else
            {
                // Element 0 belongs to the non-boss case, so BossIndex 2 reads element 3, and the
                // array needs at least BossIndex + 2 entries.
                infoRender.sprite = m_nextLevelSprites[idxBoss + 1];
            }

            LeanTween.moveLocalX(m_nextLevelArrowPointer.gameObject, m_nextLevelArrowPointer.transform.localPosition.x + 1, 1)
                    .setLoopPingPong()
                    .setEase(LeanTweenType.easeInQuad);
            
        }
        public override void Init()
        {
            base.Init();

            GetPoints().TileGrid.Init();

            if (m_tileMapType == TileMapType.Cave)
            {
                m_caveCover.SetActive(true);
            } else
            {
                m_caveCover.SetActive(false);
            }

            if (Singleton<GameController>.Instance.Is4by3)
            {
                m_templeDoor.SetActive(false);
            } else
            {
                m_templeDoor.SetActive(true);
            }

            m_particleSmoke.Stop();

            CheckIfTemple();
        }

        public void CheckIfTemple()
        {
            if (m_tileMapType == TileMapType.Temple && Singleton<EnemySpawner>.Instance.IsBossStage)
            {
                Material mat = null;
                List<GameObject> existingTile = new List<GameObject>();
                for(int i=0; i<TileParent.childCount; i++)
                {
                    existingTile.Add(TileParent.GetChild(i).gameObject);

                    // All children are queued for destruction, but mat ends up as the material of
                    // the last active child, or stays null if none is active.
                    if (TileParent.GetChild(i).gameObject.activeSelf)
                    {
                        mat = TileParent.GetChild(i).gameObject.GetComponent<Renderer>().material;
                    }
                }


                if (mat != null)
                {
                    // Created after the children were collected, so it is not in existingTile and
                    // survives the cleanup.
                    GameObject newTile = Instantiate(m_templeTile, TileParent);
                    newTile.GetComponent<MeshRenderer>().material = mat;
                    newTile.AddComponent<MeshCollider>();
                    newTile.layer = LayerMask.NameToLayer("Ground");

                    newTile.transform.SetParent(TileParent); 
                    MeshTerrain.Add(newTile.GetComponent<MeshCollider>());
                    newTile.transform.localPosition = Vector3.zero;


                    // Destroy is deferred to the end of the frame, so the old children still exist
                    // for the rest of this call.
                    existingTile.ForEach(go => Destroy(go));
                }
            }


        }

        public void OpenDoor()
        {
            // After 1 second the smoke starts and the camera shakes. The door then slides to local
            // y -2.1 over 3 seconds, and only when that move completes does the smoke stop and
            // SaveTiki run.
            LeanTween.delayedCall(m_templeDoor.gameObject, 1f, delegate() {
                m_particleSmoke.Play();

                StartCoroutine(CameraShake.Shake(Camera.main, 3f, 0.05f));

                LeanTween.moveLocalY(m_templeDoor.gameObject, -2.1f, 3f).setOnComplete(delegate () {
                    m_particleSmoke.Stop();
                    m_savedTiki.SaveTiki();
                });
            });
        }
    }
}
