/*
 * A minigame obstacle that makes a player stumble on trigger entry. It also shows only the
 * environment group that matches the next tile's map type. Awake hooks the Trigger's entry event.
 * Start runs only when the current tile is under a TileMinigame: it activates the group whose type
 * equals GetMapNextTile and hides all others.
 */
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RaltaTix.Minigame
{
    [RequireComponent(typeof(Trigger))]
    public class Obstacle : MonoBehaviour
    {
        private Trigger trigger;

        [SerializeField]
        List<TileEnvData> envList;

        [System.Serializable]
        class TileEnvData
        {
            public TileMapType type;
            public Transform groupEnvObj;            
        }

        void Awake()
        {
            trigger = GetComponent<Trigger>();
            trigger.TriggerEntered += OnCollide;
        }

        private void Start()
        {
            if (TileMgr.Instance.CurrentTile.GetComponentInParent<TileMinigame>())
            {
                envList.ForEach(item =>
                {
                    if (item.type == TileMgr.Instance.CurrentTile.GetComponentInParent<TileMinigame>().MapType.GetMapNextTile)
                    {
                        item.groupEnvObj.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.groupEnvObj.gameObject.SetActive(false);
                    }
                });
            }
        }

        void OnCollide(Collider collider)
        {
           // Every entering collider must carry Player; any other collider gives null here.
           Player player = collider.GetComponent<Player>();
           // Deals 1 damage through the stumble path, which ignores invulnerability and starts no
           // blink.
           player.OnStumble(gameObject, new HitEventArgs(1));
        }        
    }
}
