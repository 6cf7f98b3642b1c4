/*
 * Runs a totem enemy that sits behind a barrier and summons minions. Its idle, damaged and death
 * states change through Health events, not through listed transitions. A looping coroutine sets
 * the Summon trigger while fewer than five minions are counted; the animation's key event calls
 * SpawnMinion, which places a collidable marker on a random tile and sends an absorb particle
 * toward it, and the marker's collision spawns the minion after half a second. When the counted
 * minions drop to zero, the barrier sinks, the totem becomes vulnerable and summoning starts; on
 * death, every tracked minion is killed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Serialized so each part can be set in the inspector; point is the anchor SetTotemTop moves the
/// head onto.
/// </summary>
[Serializable]
public class TotemPartsData
{
    public string name;
    public GameObject totemPart;
    public Transform point;
}

public class Totem : Enemy, IHittable, IBuffable
{
    #region private field
    [Space(10f)]
    [Header("States")]
    [SerializeField]
    private Idle idle;
    [SerializeField]
    private Damaged damaged;
    [SerializeField]
    private Death death;

    [Space(10f)]
    [Header("Spawning Minion")]
    [SerializeField]
    private ParticleAbsorb m_particleSpawn;
    [SerializeField]
    private GameObject m_particleBoom;
    [SerializeField]
    private AnimationEventHelper m_summonEvent;
    [SerializeField]
    private List<Enemy> m_minionList = new List<Enemy>();
    [SerializeField]
    private PresetMinionData m_minionPreset;
    [SerializeField]
    private bool m_isSpawningMinion = false;

    [Space(10f)]
    [Header("Hit FX")]
    [SerializeField]
    private GameObject m_hitPrefab;

    [Space(10f)]
    [Header("Totem FX")]
    [SerializeField]
    private GameObject m_barrierObj;
    [SerializeField]
    private ParticleAbsorb m_particleAbsorb;
    [SerializeField]
    private Transform m_particleTarget;
    [SerializeField]
    private Color[] m_colorPattern;

    [Space(10f)]
    [Header("Totem SFX")]
    [SerializeField]
    private AudioClip m_sfxBarrierOn;
    [SerializeField]
    private AudioClip m_sfxBarrierOff;
    [SerializeField]
    private AudioClip m_sfxSummon;

    [Space(10f)]
    [Header("Totem Parts")]
    [SerializeField]
    private GameObject m_totemHead;
    [SerializeField]
    private List<TotemPartsData> m_totemParts;

    [Space(10f)]
    [Header("Tutorial")]
    [SerializeField]
    private GameObject m_tutorialPointer;

    /// <summary>
    /// Counts minions: raised when a summon lands, lowered in OnRemoveMinion, and reset to 0 in
    /// Awake and OnRemoveBoss; StartSpawning compares it against maxSpawnMinion.
    /// </summary>
    [HideInInspector]
    public int m_minionCnt;

    /// <summary>
    /// The integer values, Red 0 and Violet 1, index m_colorPattern, so that array needs at least
    /// two colors.
    /// </summary>
    private enum BarrierColor
    {
        Red,
        Violet
    }
    #endregion

    #region public field
    public bool IsSpawningMinion
    {
        get { return m_isSpawningMinion; }
        set { m_isSpawningMinion = value; }
    }	

    /// <summary>
    /// Its minions take lethal damage and the list is cleared in OnRemoveAllMinion, together with
    /// m_minionList.
    /// </summary>
    public List<Enemy> MinionSSList
    {
        get { return m_minionSSList; }
        set { m_minionSSList = value; }
    }

    public GameObject TutorialPointer
    {
        get { return m_tutorialPointer; }
    }

    public bool IsAlive
    {
        get { return Health.Current > 0; }
    }

    /// <summary>
    /// The coroutine sets the summon trigger only while m_minionCnt is below this; with 5 counted,
    /// it skips that cycle and checks again after spawnInterval.
    /// </summary>
    private int maxSpawnMinion = 5;

    [SerializeField]
    private List<Enemy> m_minionSSList = new List<Enemy>();

    /// <summary>
    /// Seconds between checks in StartSpawning, whether or not a summon was triggered.
    /// </summary>
    private float spawnInterval = 5.0f;
    #endregion

    #region Setter & Getter
    #endregion

    #region Methods
    protected override void Awake()
    {
        base.Awake();
        SetTransitions();

        stateMachine = new StateMachine(
            this.gameObject,
            new State[] {
                idle, damaged, death
            },
            idle
        );

        // The summon animation's key event calls SpawnMinion, so minions appear in step with the
        // animation.
        m_summonEvent.AnimationKeyed += SpawnMinion;

        m_minionCnt = 0;

        if (Singleton<EnemySpawner>.Instance.IsBossStage)
        {
            SetBarrierColor(BarrierColor.Violet);
        }
        else
        {
            SetBarrierColor(BarrierColor.Red);
        }

        // On a boss stage the totem's death sound is cleared.
        if (Singleton<EnemySpawner>.Instance.IsBossStage)
        {
            GetComponent<Health>().ClearDeathSFX();
        }
    }

    private void Update()
    {
        stateMachine.Update();
    }

    protected override void SetTransitions()
    {
        damaged.DamageAnimStateExited += () =>
        {
            if (health.IsAlive)
            {
                stateMachine.ChangeState(idle);
            }
        };

        // Every damage event forces the damaged state; the handler above returns to idle after the
        // animation if the totem is still alive.
        health.Damaged += (obj, args) =>
        {
            stateMachine.ChangeState(damaged);
        };

        // Death handlers run in the order they were added: death state first, then the minion
        // kill-off, then hiding the tutorial pointer.
        health.Death += () =>
        {
            stateMachine.ChangeState(death);
        };

        health.Death += () =>
        {
            OnRemoveAllMinion();
        };

        health.Death += () =>
        {
            m_tutorialPointer.SetActive(false);
        };
    }

    private void SpawnMinion()
    {
        // Clears the flag StartSpawning set when it triggered the summon.
        animator.SetBool("IsSpawning", false);

        List<Transform> path = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TotemMinionSpawningPoints.ToList();
        Vector3 spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RandomTileGrid();
        // An empty object at a random tile position serves as the collision target; OnSpawnMinion
        // runs when its CollidableSummon raises CollideTarget.
        GameObject target = new GameObject();

        target.transform.position = spawnPosition;
        target.layer = LayerMask.NameToLayer("ParticlleCollidable");
        target.name = "SpawnMinion";
        target.AddComponent<SphereCollider>();

        CollidableSummon collidable = target.AddComponent<CollidableSummon>();
        collidable.CollideTarget += OnSpawnMinion;

        ParticleAbsorb particleAbsorb = Instantiate(m_particleAbsorb, m_particleTarget.position, Quaternion.identity);
        particleAbsorb.target = target.transform;
        particleAbsorb.transform.SetParent(transform);
    }

    private void OnSpawnMinion(Vector3 spawnPosition)
    {
        // The count rises here, half a second before the minion exists, so StartSpawning already
        // counts a summon that is still arriving.
        ++m_minionCnt;

        //Effect
        GameObject particleBoom = Instantiate(m_particleBoom, spawnPosition, Quaternion.identity);

        // sfx
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxSummon);
        Destroy(particleBoom, 1.0f);

        LeanTween.delayedCall(gameObject, 0.5f, () =>
        {
            // The int overload of Random.Range excludes its upper bound, so every index of
            // TotemMinionSet can be picked; the set must not be empty.
            MinionType type = m_minionPreset.TotemMinionSet[UnityEngine.Random.Range(0, m_minionPreset.TotemMinionSet.Count)];
            Enemy minion = Instantiate(m_minionPreset.GetEnemyPrefab(type), spawnPosition, Quaternion.identity);

            m_minionList.Add(minion);

            // Add TileObject so that the minions are destroyed when the tile is destroyed.
            minion.gameObject.AddComponent<TileObject>().SetTile(Singleton<TileMgr>.Instance.CurrentTile);
            // The minion becomes a sibling of the totem rather than its child.
            minion.transform.SetParent(transform.parent);

            minion.DefaultRotation();

            //Set Minion
            minion.GetComponent<CollectibleDropper>().HasDrop = false;
            minion.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyBounds;

            // fixes if player cannot shoot their initial enemies
            Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Add(minion);

            //Totem Minion Death Event
            minion.Health.Death += () =>
            {
                Singleton<EnemySpawner>.Instance.OnRemoveSpawn(minion);
            };

            minion.ApplyPresetStats(m_minionPreset.GetMinionData(type));
            // Bounty is 1, which OnRemoveMinion later adds to the player's kills.
            minion.GetComponent<Stats>().bountyPoints = 1;

            // If the totem died during the half-second delay, the new minion is killed at once.
            if (!health.IsAlive)
            {
                minion.GetComponent<Health>().TakeDamage(9999, gameObject);
            }
        });
    }


    private void OnDestroy()
    {
        // Cancels pending delayed calls on this object, so none runs after the totem is gone.
        LeanTween.cancel(gameObject);
        // Destroys every tracked minion still there.
        m_minionList.ForEach(t => { if (t != null) Destroy(t.gameObject); });
        m_minionList.Clear();
    }

    public void OnRemoveAllMinion()
    {
        foreach (var obj in m_minionList)
        {
            if (obj != null)
            {
                obj.GetComponent<Health>().TakeDamage(9999, gameObject);
            }
        }

        m_minionList.Clear();

        foreach (var obj in m_minionSSList)
        {
            if (obj != null)
            {
                obj.GetComponent<Health>().TakeDamage(9999, gameObject);
            }
        }

        m_minionSSList.Clear();
    }

    /// <summary>
    /// Barrier drops and spawning starts one second after the count first reaches zero; the
    /// Damaged trigger plays only when the last minion had a killer.
    /// </summary>
    public void OnRemoveMinion(Enemy minion)
    {
        // The count is lowered on every call and may go below zero. m_isSpawningMinion is never
        // cleared here, so only the first time it reaches zero schedules the barrier drop and
        // spawning. Example: 1 becomes 0 with the flag false, the flag is set and the one-second
        // call scheduled; a later call taking 0 to -1 schedules nothing.
        m_minionCnt--;

        if (m_minionCnt <= 0 && !m_isSpawningMinion)
        {
            m_isSpawningMinion = true;
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                if (m_barrierObj != null)
                    RemoveBarrier();

                if (minion.Health.Killer != null)
                {
                    animator.SetTrigger("Damaged");
                }

                StartCoroutine(StartSpawning());
            });
        }

        // Only a minion with a killer sends a particle back to the totem and adds its bounty and
        // an achievement count.
        if (minion.Health.Killer != null)
        {
            ParticleAbsorb particleAbsorb = Instantiate(m_particleSpawn, minion.transform.position, Quaternion.identity);
            particleAbsorb.target = m_particleTarget;
            particleAbsorb.transform.SetParent(transform);

            Singleton<GameController>.Instance.PlayerData.AddKill(minion.GetComponent<Stats>().bountyPoints);

            // update get X achievements
            Singleton<AchievementMgr>.Instance.CountEnemyKilled(minion.EnemyStat.enemyType, 1);
        }
    }

    public void OnRemoveBoss(Enemy boss)
    {
        // Resets the count and drops invulnerability right away, then after one second plays
        // Damaged and deals 9999 damage with no hitter.
        m_minionCnt = 0;
        health.Invulnerable = false;

        RemoveBarrier();

        LeanTween.delayedCall(gameObject, 1.0f, () =>
        {
            animator.SetTrigger("Damaged");
            health.TakeDamage(9999, null);
        });
    }

    /// <summary>
    /// The same barrier drop and spawning start as in OnRemoveMinion, without the Damaged trigger
    /// or the m_isSpawningMinion flag.
    /// </summary>
    public void TutorialRemoveBarrier()
    {
        LeanTween.delayedCall(gameObject, 1.0f, () =>
        {
            if (m_barrierObj != null)
                RemoveBarrier();

            StartCoroutine(StartSpawning());
        });
    }

    private void RemoveBarrier()
    {
        //sfx
        Singleton<AudioMgr>.Instance.PlaySFX(m_sfxBarrierOff);

        //Visual
        Material material = m_barrierObj.GetComponent<Renderer>().material;

        // Sinks the barrier 10 units over 1.5 seconds; only when the tween completes is it hidden
        // and the totem made vulnerable.
        LeanTween.move(m_barrierObj, new Vector3(m_barrierObj.transform.position.x,
                                                 m_barrierObj.transform.position.y - 10.0f,
                                                 m_barrierObj.transform.position.z), 1.5f)
                                     .setOnComplete(() =>
                                     {
                                         m_barrierObj.SetActive(false);
                                         health.Invulnerable = false;

                                         if (GameConfig.IS_TUTORIAL)
                                         {
                                             transform.GetChild(8).gameObject.SetActive(true);

                                             // The tutorial's wait is released only when the
                                             // barrier tutorial step is the current one.
                                             if (Singleton<Tutorial.TutorialMgr>.Instance.CurrentTutorialSequence.name == "Tutorial4TotemRemoveBarrier")
                                             {
                                                 Singleton<Tutorial.TutorialMgr>.Instance.IsWaitDone = true;
                                             }
                                         }
                                     });
    }

    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        Instantiate(m_hitPrefab, args.hitPoint, Quaternion.identity);
        health.TakeDamage(args.damage, hitter);
    }

    public void OnBuff(GameObject buffObject, BuffEventArgs args)
    {
        // Without a BuffHandler on this object the buff is ignored.
        if (GetComponent<BuffHandler>())
        {
            GetComponent<BuffHandler>().ApplyBuff(buffObject, args);
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator StartSpawning()
    {
        // With the one-second delay before it starts, the first summon check comes 1.75 seconds
        // after the last minion is removed.
        yield return new WaitForSeconds(0.75f);

        // Loops while the totem has health left; each pass only sets animator parameters, and the
        // minion itself is spawned through the animation event.
        while (health.Current > 0)
        {
            if (m_minionCnt < maxSpawnMinion)
            {
                animator.SetBool("IsSpawning", true);
                animator.SetTrigger("Summon");
            }

            yield return new WaitForSeconds(spawnInterval);
        }
    }
    #endregion

    #region Extensions
    public void SetTotemTop(int index)
    {
        // Shows parts 0 to index and hides the rest; for example, index 2 with four parts shows
        // parts 0, 1 and 2 and hides part 3.
        for (int i = 0; i < m_totemParts.Count; i++)
        {
            if (index >= i)
            {
                m_totemParts[i].totemPart.SetActive(true);
            }
            else
            {
                m_totemParts[i].totemPart.SetActive(false);
            }

        }

        // The head moves onto the chosen part's point, so index must be below m_totemParts.Count.
        m_totemHead.transform.SetParent(m_totemParts[index].point.transform);
        m_totemHead.transform.localPosition = Vector3.zero;

        // Heads on parts 0 and 1 get the fixed rotation (-90, 90, 0); higher parts keep an
        // identity local rotation.
        if (index <= 1)
        {
            m_totemHead.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
        }
        else
        {
            m_totemHead.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        m_barrierObj.transform.SetParent(transform);

    }

    private void SetBarrierColor(BarrierColor barrierColor)
    {
        // Renderer.material returns this renderer's own material instance, so changing its color
        // leaves other objects that share the material unchanged.
        Material material = m_barrierObj.GetComponent<Renderer>().material;
        material.color = m_colorPattern[(int)barrierColor];
    }

    #endregion
}
