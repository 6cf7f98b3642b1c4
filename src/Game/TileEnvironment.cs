/*
 * Shows one environment group under a tile and hides the others, choosing by the map type of the
 * parent tile. Under a TileEncounter, each envList entry is shown only if its type equals the
 * encounter's MapType. Otherwise the code expects a TileMinigame parent. LoadTransitionEnv hides
 * every base and transition group and then shows one of them. envNextList then shows the entry for
 * the minigame's next map type, and m_objFortToTemp is hidden. Each lambda repeats the
 * GetComponentInParent lookup for every entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class TileEnvironment : MonoBehaviour
    {
        /// <summary>
        /// Pairs a map type with the group object to show for it.
        /// </summary>
        [Serializable]
        class TileEnvData
        {
            public TileMapType type;
            public Transform groupEnvObj;
        }

        [SerializeField] private List<TileEnvData> envList;

        [Space(10)]
        [Header("Minigame Only")]
        [SerializeField] private List<TileEnvData> envNextList;

        [Header("Minigame Transition")]
        [SerializeField] private List<TileEnvData> envTransitionList;
        [SerializeField] private GameObject m_objFortToTemp;

        private void Start()
        {
            // GetComponentInParent also checks this object itself before searching its parents.
            if (GetComponentInParent<TileEncounter>())
            {
                envList.ForEach(item =>
                {
                    // If several entries share the matching type, all of them are shown.
                    if (item.type == GetComponentInParent<TileEncounter>().MapType)
                        item.groupEnvObj.gameObject.SetActive(true);
                    else
                        item.groupEnvObj.gameObject.SetActive(false);

                });
            }
            else
            {
                LoadTransitionEnv();

                envNextList.ForEach(item =>
                {
                    if (item.type == GetComponentInParent<TileMinigame>().MapType.GetMapNextTile)
                        item.groupEnvObj.gameObject.SetActive(true);
                    else
                        item.groupEnvObj.gameObject.SetActive(false);

                });
                m_objFortToTemp.SetActive(false);
            }

        }

        /// <summary>
        /// Everything is hidden first, so at most one group from either list is active afterward.
        /// </summary>
        private void LoadTransitionEnv()
        {
            envList.ForEach(item =>
            {
                item.groupEnvObj.gameObject.SetActive(false);
            });

            envTransitionList.ForEach(item =>
            {
                item.groupEnvObj.gameObject.SetActive(false);
            });

            TileEnvData curEnvData = null;

            // For a single-biome transition, the envList entry for the minigame's next map type is
            // chosen, not the transition type, and the last match wins. Each combined type takes
            // the first matching entry in envTransitionList.
            switch (GetComponentInParent<TileMinigame>().TransitionMapType)
            {
                case TileMapType.Beach:
                case TileMapType.Jungle:
                case TileMapType.Cave:
                case TileMapType.Temple:

                    envList.ForEach(item =>
                    {
                        if (item.type == GetComponentInParent<TileMinigame>().MapType.GetMapNextTile)
                            curEnvData = item;
                    });

                    break;

                case TileMapType.Beace_Jungle:

                    curEnvData = envTransitionList.Find(item => item.type == TileMapType.Beace_Jungle);
                    break;

                case TileMapType.Jungle_Cave:

                    curEnvData = envTransitionList.Find(item => item.type == TileMapType.Jungle_Cave);
                    break;

                case TileMapType.Cave_Temple:

                    curEnvData = envTransitionList.Find(item => item.type == TileMapType.Cave_Temple);
                    break;

                case TileMapType.Temple_Beach:

                    curEnvData = envTransitionList.Find(item => item.type == TileMapType.Temple_Beach);
                    break;
            }

            DebugMode.Log(GetComponentInParent<TileMinigame>().TransitionMapType.ToString());
            if (curEnvData != null)
                DebugMode.Log(curEnvData.groupEnvObj.name);


            // With no match, including a type the switch does not handle, every group stays
            // hidden.
            if (curEnvData != null)
            {
                curEnvData.groupEnvObj.gameObject.SetActive(true);
            }
        }
    }
}
