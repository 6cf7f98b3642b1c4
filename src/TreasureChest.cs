/*
 * A breakable chest that opens when anything enters its trigger or hits it. Awake shows one random
 * chest model and takes its Animator. On death it plays that model's open animation, spawns the
 * drop 0.7 s later, plays a sound and smoke, and destroys itself after 1.5 s. A dropped power-up
 * rises, flies up, then lands over a random power-up point of the current tile.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class TreasureChest : MonoBehaviour, IHittable
{
    [SerializeField]
    private Trigger m_trigger;

    [SerializeField]
    private GameObject model;

    [SerializeField]
    private Animator m_animator;

    /// <summary>
    /// Index of the shown model; it also names the animator trigger, for example index 2 fires
    /// OpenChest2.
    /// </summary>
    private int chestIndex;
    [SerializeField]
    private AudioClip sfx_chestOpen;

    [SerializeField]
    private float gravityModifier = -9.81f;

    public Health Health { get; private set; }

    [SerializeField]
    private List<PowerUp> m_tempPowerUpList = new List<PowerUp>();

    private void Awake()
    {
        Health = GetComponent<Health>();
        Health.Death += OnDeath;

        m_trigger.TriggerEntered += OnEnter;

        // Random child index; with 3 children it is 0, 1 or 2.
        chestIndex = Random.Range(0, model.transform.childCount);
        foreach (Transform t in model.transform)
        {
            t.gameObject.SetActive(false);
        }
        model.transform.GetChild(chestIndex).gameObject.SetActive(true);

        // Replaces any Animator set in the Inspector with the chosen model's own.
        m_animator = model.transform.GetChild(chestIndex).GetComponent<Animator>();
    }

    private void OnEnter(Collider other)
    {
        // Each entry deals one damage, so a chest with one health opens on first touch.
        Health.TakeDamage(1);
    }

    private void OnDeath()
    {
        // With no spawned enemies alive, the chest drops health, a bomb or coins; otherwise it
        // drops a random power-up from PowerUpMgr, or as above when none is left to give.
        if (!Singleton<EnemySpawner>.Instance.SpawnEnemiesIsAlive)
        {
            m_animator.SetTrigger("OpenChest" + chestIndex.ToString());

            // The drop waits 0.7 s, inside the 1.5 s before the chest is destroyed.
            LeanTween.delayedCall(gameObject, 0.7f, () =>
            {
                RandomDrop();
            });
        }
        else
        {
            m_animator.SetTrigger("OpenChest" + chestIndex.ToString());

            LeanTween.delayedCall(gameObject, 0.7f, () =>
           {
               PowerUp powerUp = Singleton<PowerUpMgr>.Instance.GetRandomPowerUp();
               if (powerUp != null)
               {
                   SpawnPowerUp(powerUp.gameObject);
               }
               else
               {
                   RandomDrop();
               }
           });  
        }

        Singleton<AudioMgr>.Instance.PlaySFX(sfx_chestOpen);
        Destroy(gameObject, 1.5f);
        Singleton<InGameEffectsMgr>.Instance.SpawnEffect(InGameEffectType.SMOKE_POOF_SMALL, transform.position, 1f, 1.5f);
    }

    private void DropItem(Collectible item, Transform dropPos, bool isAbsorable)
    {
        Collectible collectible = Instantiate(item, dropPos.position, Quaternion.identity);

        collectible.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
        collectible.isAbsorbable = true;
        // Impulse gives an instant upward toss with a small random sideways spread.
        collectible.GetComponent<Rigidbody>().AddForce(AddForcePower(), ForceMode.Impulse);

        if (collectible is SeaShell)
        {
            Singleton<ItemMgr>.Instance.SetCoinColor(collectible.gameObject);
        }
    }

    Vector3 AddForcePower()
    {
        // x and z fall in -1..1 and y in 0.5..1; after the halving and the 8 scale, a roll of (1,
        // 1, -1) gives (4, 8, -4).
        float upPower = 8, xyPower = 1;
        float x = Random.Range(-xyPower, xyPower);
        float y = Random.Range(xyPower / 2, xyPower);
        float z = Random.Range(-xyPower, xyPower);

        Vector3 velocity = new Vector3(x * .5f, y, z * .5f);

        return velocity * upPower;
    }

    private void SpawnPowerUp(GameObject powerUp)
    {
        // Nothing spawns on tiles that aren't NORMAL.
        if (Singleton<TileMgr>.Instance.CurrentTile.TileType != TileType.NORMAL) return;
        Transform[] spawnPoints = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerPowerupPoints;

        // Picks one of the tile's power-up points; the integer range excludes Length, so the index
        // stays in range.
        Transform target = spawnPoints[Random.Range(0, spawnPoints.Length)];
        target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);

        GameObject powerUpObj = Instantiate(powerUp, transform.position, Quaternion.identity);
        powerUpObj.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
        // Rises 2 units over 1.5 s, then shoots 10 units up in 0.35 s while turning back to zero
        // rotation over 0.7 s.
        LeanTween.moveLocalY(powerUpObj.gameObject, powerUpObj.transform.localPosition.y + 2.0f, 1.5f)

               .setEase(LeanTweenType.easeOutCubic)
               .setOnComplete(() =>
           {
               LeanTween.moveY(powerUpObj, powerUpObj.transform.position.y + 10, .35f)
                   .setOnComplete(() =>
                   {
                       // At the top it jumps above the target point, keeping its height, then its
                       // collider is enabled and it starts blinking.
                       powerUpObj.transform.position = new Vector3(target.transform.position.x, powerUpObj.transform.position.y, target.transform.position.z);

                       powerUpObj.GetComponent<Collider>().enabled = true;
                       powerUpObj.GetComponent<PowerUp>().StartBlinking(2f, 10f);
                   });

               LeanTween.rotate(powerUpObj.gameObject, Vector3.zero, .7f);
           });
    }

    private void RandomDrop()
    {
        PlayerEquipment playerEquipment = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>();
        Health playerHealth = Singleton<GameController>.Instance.Player.GetComponent<Health>();

        // The list is rebuilt on each call, so earlier removals don't carry over.
        m_tempPowerUpList.Clear();

        m_tempPowerUpList.Add(Singleton<PowerUpMgr>.Instance.powerUpHealth);
        m_tempPowerUpList.Add(Singleton<PowerUpMgr>.Instance.powerUpBomb);

        // At full health the power-up whose name contains Life is removed from the choices, and at
        // max bombs the Bomb one; with both removed, coins drop.
        if (playerHealth.Current >= playerHealth.Max)
        {
            m_tempPowerUpList.Remove(m_tempPowerUpList.Find(x => x.PowerupName.Contains("Life")));
        }

        if (playerEquipment.BombCount >= playerEquipment.BombMax)
        {
            m_tempPowerUpList.Remove(m_tempPowerUpList.Find(x => x.PowerupName.Contains("Bomb")));
        }

        if (m_tempPowerUpList.Count > 0)
        {
            SpawnPowerUp(m_tempPowerUpList[Random.Range(0, m_tempPowerUpList.Count)].gameObject);
        }
        else
        {
           DropCoin();
        }
    }

    private void DropCoin()
    {
       
            // Ten seashell coins, each tossed with its own random impulse from the chest's
            // position.
            for (int i = 0; i < 10; i++)
            {
                DropItem(Singleton<ItemMgr>.Instance.m_seashellItem, transform, true);
            }

    }

    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        Health.TakeDamage(args.damage);
    }
}
