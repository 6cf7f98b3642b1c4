/*
 * Runs a boss summon phase as a small state machine driven by animation keys. Enter registers the
 * key handlers and starts at SummonStartWithTele. Execute turns the boss toward the player and
 * advances curSummonState, while the Summon animation's keys warp the boss, play smoke and call
 * SpawnMinion. SpawnMinion places markers, and a minion spawns wherever a marker's
 * CollidableSummon raises CollideTarget. The boss then moves to its intro point and stays
 * invulnerable behind a barrier until the minion count drops to zero. That clears the protection
 * and, 2 s later, sets PatternNext to Idle; Exit resets it and removes the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;
public class WarchiefSummon : State
{
    [SerializeField]
    private AnimationEventHelper m_summonEvent;
    [SerializeField]
    private AnimationEventWarchief m_bossEvent;
    [SerializeField]
    private GameObject m_barrier;

    //Summon
    [Header("Summon")]
    [SerializeField]
    private MinionDataPoll m_minionDataPoll;
    /// <summary>
    /// Minions spawned in this phase; OnRemoveAllMinion and OnDestroy kill the ones still alive.
    /// </summary>
    [SerializeField]
    private List<Enemy> m_minionList = new List<Enemy>();
    /// <summary>
    /// Raised per spawn and lowered per minion death; reaching zero ends the phase.
    /// </summary>
    private int m_minionCnt;

    [SerializeField]
    private Transform m_particleTarget;
    [SerializeField]
    private GameObject m_particleBoom;
    [SerializeField]
    private ParticleAbsorb m_particleSpawn;
    [SerializeField]
    private ParticleAbsorb m_particleAbsorb;
    /// <summary>
    /// Current step of the summon sequence, read by Execute and SummonUpdate.
    /// </summary>
    private SummonState curSummonState;

    //Teleport
    [Header("Teleport")]
    [SerializeField]
    private GameObject m_smokePrefab;
    [SerializeField]
    private Transform m_smokeRef;
    private Vector3 teleportPos;
    private EnemyType enemyToSpawn;

    //Rotation
    [SerializeField]
    private float rotationSpeed = 5f;
    private float moveTime = 0.3f;

    //spawn Charger
    private float mintimeSpawnCharger = 10f;
    private float maxtimeSpawnCharger = 20f;
    /// <summary>
    /// Seconds until the next charger summon while waiting; it starts at 1 so the first comes soon
    /// after Wait begins, then is redrawn between 10 and 20.
    /// </summary>
    private float tickSpawnCharger = 1f;


    /// <summary>
    /// Guards the one-time caching of agent, player transform and animator in Enter.
    /// </summary>
    private bool isInit=false;
    private Transform target;
    private Animator animator;
    private NavMeshAgent agent;
    private Vector3 targetPos;


    private enum SummonState
    {
        Initialize,
        SummonStartWithTele,
        SummonStart,
        Summon,
        SummonComplete,
        Wait
    }


    /// <summary>
    /// Stays Null while the phase runs; set to Idle 2 s after the last minion dies and reset by
    /// Exit. Execute does nothing while it is set.
    /// </summary>
    public BossNextState PatternNext { get; private set; }

    #region State Machine
    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            agent = stateController.Owner.GetComponent<Enemy>().Agent;
            if (GameController.Instance.Player)
            {
                target = GameController.Instance.Player.transform;
            }

            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }

        // Handlers are registered on every entry because Exit removes them.
        InitAnimKey();
        curSummonState = SummonState.SummonStartWithTele;
    }
    public override void Execute(StateMachine stateController)
    {
        if (PatternNext != BossNextState.Null) return;
        // InitAnimKey returns whether the summon key still has no handler, in which case the frame
        // is skipped.
        if (InitAnimKey())
        {
            return;
        }

        // The boss keeps turning toward the player on the ground plane; with rotationSpeed 5 and a
        // 0.02 s frame, each frame covers a tenth of the remaining angle.
        Vector3 direction = target.position - stateController.Owner.transform.position;
        direction.y = 0f;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, lookRotation, Time.deltaTime * rotationSpeed);

        switch (curSummonState)
        {
            case SummonState.Initialize:
                InitializeUpdate();
                break;
            case SummonState.SummonStartWithTele:
            case SummonState.SummonStart:
            case SummonState.Summon:
            case SummonState.SummonComplete:
                SummonUpdate();
                break;
            case SummonState.Wait:
                WaitUpdate();
                break;
        }
    }
    public override void Exit(StateMachine stateController)
    {
        // ShotFired on the owner is cleared when the phase ends.
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;

        UnregisterAnimKey();
    }

    private void InitializeUpdate()
    {
    }

    #region Summon Blessing



    private void SummonUpdate()
    {
        switch (curSummonState)
        {
            // The jump key later warps the boss to the grid cell (2, 2) fetched here; the state
            // then idles in Summon until SpawnMinion's delayed call moves it on.
            case SummonState.SummonStartWithTele:
                {
                    animator.SetTrigger("Summon");
                    teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(GetComponentInParent<Enemy>().gameObject, new Vector2(2, 2));
                    curSummonState = SummonState.Summon;
                    break;
                }
            // Same as above but with the SummonWOTele trigger.
            case SummonState.SummonStart:
                {
                    animator.SetTrigger("SummonWOTele");
                    teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(GetComponentInParent<Enemy>().gameObject, new Vector2(2, 2));
                    curSummonState = SummonState.Summon;
                    break;
                }
            case SummonState.Summon:
                {
                    break;
                }
            case SummonState.SummonComplete:

                // The boss is taken off the tile grid, and teleportPos now points at the intro
                // point, using the 4x3 variant when Is4by3 is set.
                Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RemoveUnit(GetComponentInParent<Enemy>().gameObject);

                if (GameController.Instance.Is4by3)
                {
                    teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().WarchiefIntroPoint4x3.transform.position;
                }
                else
                {
                    teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().WarchiefIntroPoint.transform.position;
                }

                animator.SetTrigger("SummonDown");
                // The delayed call is tied to the boss object; protection switches on 1 s later
                // only if the boss is still alive.
                LeanTween.delayedCall(GetComponentInParent<Enemy>().gameObject,1f, 
                    () =>
                    {
                        if (GetComponentInParent<Health>().IsAlive)
                        {
                            GetComponentInParent<Health>().Durable = true;
                            GetComponentInParent<Health>().Invulnerable = true;
                            m_barrier.SetActive(true);
                        }
                    });
                // Wait lasts until OnRemoveMinion ends the phase.
                curSummonState = SummonState.Wait;
                break;           
        }
    }

    private void WaitUpdate()
    {
        // Charger summons happen only at Hard difficulty or any later value.
        if (Singleton<EnemySpawner>.Instance.CurrentDifficulty >= GameDifficulty.Hard)
        {
            tickSpawnCharger -= Time.deltaTime;
            if (tickSpawnCharger <= 0)
            {
                animator.SetTrigger("SummonCharger");
                // The float Random.Range draws a delay from 10 to 20 s inclusive; the trigger's
                // animation key calls OnSummonCharger.
                tickSpawnCharger = Random.Range(mintimeSpawnCharger, maxtimeSpawnCharger);
            }
        }
    }

    private void SpawnMinion()
    {
        List<int> tempRandomList = new List<int>();
        
        enemyToSpawn = EnemyType.LFT_L;
        // The bound is redrawn on every pass, so the loop runs at least three and at most five
        // times; each id is redrawn until it is new, giving distinct cells out of 20.
        for (int i = 0; i < UnityEngine.Random.Range(3, 6); i++)
        {
            int id;
            bool isContain = false;
            do
            {
                id = Random.Range(0, 20);
                isContain = tempRandomList.Contains(id);
            } while (isContain);
            tempRandomList.Add(id);
        }

        for (int i = 0; i < tempRandomList.Count; i++)
        {
            // Each id becomes an invisible marker at that grid cell, with a 0.25 sphere collider
            // on the particle-collidable layer.
            GameObject targetPosTile = new GameObject();
            targetPosTile.transform.position = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(null, tempRandomList[i]);
            targetPosTile.layer = LayerMask.NameToLayer("ParticlleCollidable");
            targetPosTile.name = "SpawnMinion";
            targetPosTile.AddComponent<SphereCollider>().radius = .25f;
            // Copying into a local makes the lambda capture this summon's type rather than the
            // field.
            EnemyType enemy = enemyToSpawn;
            targetPosTile.AddComponent<CollidableSummon>().CollideTarget += pos => OnSpawnMinion(pos, enemy);

            // The spawn particle starts at m_particleTarget, heads for the marker and is parented
            // to this object.
            ParticleAbsorb particle = Instantiate(m_particleSpawn, m_particleTarget.position, Quaternion.identity);
            particle.target = targetPosTile.transform;
            particle.transform.SetParent(transform);
        }
        // SummonComplete follows 0.5 s after the markers are placed, whether or not any minion has
        // spawned yet.
        LeanTween.delayedCall(0.5f, ()=>
        {
            curSummonState = SummonState.SummonComplete;
        });
    }

    private void OnSpawnMinion(Vector3 spawnPosition, EnemyType enemy)
    {
        StartCoroutine(OnSpawnMinion(spawnPosition, true, enemy));
    }

    /// <summary>
    /// Spawns are staggered by a random 0 to 1 s delay, then a further 0.5 s after the burst
    /// effect. The type is the one its cell was marked for, so a later summon of another type
    /// does not change it. The hasDelay argument is not read.
    /// </summary>
    private IEnumerator OnSpawnMinion(Vector3 spawnPosition, bool hasDelay, EnemyType enemy)
    {
        //Random 
        yield return new WaitForSeconds(Random.Range(0, 1.0f));
        // Counted before the half-second wait, so a minion whose spawn is still pending is already
        // included.
        m_minionCnt++;
        GameObject boomFX = Instantiate(m_particleBoom, spawnPosition, Quaternion.identity);
        Destroy(boomFX, 1f);
        LeanTween.delayedCall(gameObject, .5f, ()=>
        {
            //There is no boss
            if (Singleton<EnemySpawner>.Instance.CurBoss == null)
            {
                // Without a boss, every pending tween on this object is cancelled and no minion is
                // made.
                LeanTween.cancel(gameObject);
                return;
            }

            Enemy minion = Instantiate(m_minionDataPoll.GetEnemyPrefab(enemy), spawnPosition, Quaternion.identity);
            m_minionList.Add(minion);
            // The minion is set up as a tile enemy: tile ownership, spawner parent, tile bounds,
            // registration with the spawner, no drop, and the preset stats for its type.
            minion.gameObject.AddComponent<TileObject>().SetTile(Singleton<TileMgr>.Instance.CurrentTile);
            minion.transform.SetParent(Singleton<EnemySpawner>.Instance.GetEnemyParent.transform);
            minion.DefaultRotation();
            minion.GetComponent<CollectibleDropper>().HasDrop = false;
            minion.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyBounds;
            EnemySpawner.Instance.SpawnedEnemiesInTile.Add(minion);
            minion.ApplyPresetStats(m_minionDataPoll.GetMinionData(enemy));

            if (minion.EnemyStat.enemyType == EnemyType.Charger_H)
            {
                // Summoned chargers start charging at once.
                minion.GetComponent<Charger>().OnForceCharge();
            }
            // Each death calls OnRemoveMinion; OnRemoveAllMinion unsubscribes this before it
            // kills.
            minion.Health.Death += OnRemoveMinion;
        });
    }

    private void OnRemoveMinion()
    {
        // Example: three spawns raise the count to 3, and the third death brings it to 0 and ends
        // the phase.
        m_minionCnt--;
        if (m_minionCnt == 0)
        {
            m_minionList.Clear();
            GetComponentInParent<Health>().Durable = false;
            GetComponentInParent<Health>().Invulnerable = false;
            m_barrier.SetActive(false);

            animator.SetTrigger("SummonDown");
            // The next teleport cell is random in rows and columns 0 to 3, since the integer
            // Random.Range excludes 4; the boss leaves the grid, and the position for cell (2, 2)
            // is fetched for it into targetPos.
            teleportPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(new Vector2(Random.Range(0, 4), Random.Range(0, 4)));
            Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RemoveUnit(GetComponentInParent<Enemy>().gameObject);
            targetPos = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(GetComponentInParent<Enemy>().gameObject, new Vector2(2, 2));

            // PatternNext becomes Idle 2 s later, which stops Execute from running the sequence.
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                PatternNext = BossNextState.Idle;
            });            
        }
    }

    /// <summary>
    /// Tweens are cancelled first so their callbacks cannot run on a destroyed object. The
    /// remaining minions are then killed; if they outlived a dead boss, they kept the stage from
    /// clearing at its death, so the spawner is asked again now that they are gone.
    /// </summary>
    private void OnDestroy()
    {
        LeanTween.cancel(gameObject);
        bool heldStage = !GetComponentInParent<Health>().IsAlive && m_minionList.Exists(m => m != null && m.Health.IsAlive);
        OnRemoveAllMinion();
        m_minionList.Clear();       
        if (heldStage)
            Singleton<EnemySpawner>.Instance.OnSpawnedUnitDeath(transform.parent.GetComponentInParent<Enemy>());
    }

    public void OnRemoveAllMinion()
    {
        // Each handler is removed before the kill so these deaths skip OnRemoveMinion's count and
        // end-of-phase steps.
        foreach(Enemy minion in m_minionList)
        {
            if (minion != null)
            {
                minion.Health.Death -= OnRemoveMinion;
                minion.GetComponent<Health>().TakeDamage(9999, gameObject);
            }
        }
    }

    #endregion
    #endregion
    #region Animation Key

    /// <summary>
    /// Each handler is added only while its event is empty, so repeated calls, including Execute's
    /// call every frame, do not stack subscriptions.
    /// </summary>
    private bool InitAnimKey()
    {
        //Summon
        if (m_summonEvent.IsEmpty)
        {
            m_summonEvent.AnimationKeyed += SpawnMinion;
        }

        if (m_bossEvent.IsJumpEmpty)
        {
            m_bossEvent.JumpAnimKeyed += OnTeleport;
        }

        if (m_bossEvent.IsLandedEmpty)
        {
            m_bossEvent.LandedAnimKeyed += OnCompleteTeleport;
        }

        if (m_summonEvent.IsEffectEmpty)
        {
            m_summonEvent.EffectKeyed += OnSmokeEffects;
        }
        if (m_bossEvent.IsSummonChargerEmpty)
        {
            m_bossEvent.SummonChargerAnimKeyed += OnSummonCharger;
        }
        return m_summonEvent.IsEmpty;
    }

    /// <summary>
    /// Mirror of InitAnimKey; it always returns true.
    /// </summary>
    private bool UnregisterAnimKey()
    {
        if (!m_summonEvent.IsEmpty)
        {
            m_summonEvent.AnimationKeyed -= SpawnMinion;
        }
        if (!m_bossEvent.IsJumpEmpty)
        {
            m_bossEvent.JumpAnimKeyed -= OnTeleport;
        }

        if (!m_bossEvent.IsLandedEmpty)
        {
            m_bossEvent.LandedAnimKeyed -= OnCompleteTeleport;
        }

        if (!m_summonEvent.IsEffectEmpty)
        {
            m_summonEvent.EffectKeyed -= OnSmokeEffects;
        }
        if (!m_bossEvent.IsSummonChargerEmpty)
        {
            m_bossEvent.SummonChargerAnimKeyed -= OnSummonCharger;
        }

        return true;
    }

    private void OnStartShootAnimKey()
    {

    }

    private void OnCompleteShootAnimKey()
    {

    }


    private void OnTeleport()
    {
        // Warp moves the NavMeshAgent straight to the stored position without a path when the
        // summon animation's jump key fires.
        agent.Warp(teleportPos);
    }

    private void OnCompleteTeleport()
    {
    }

    private void OnSmokeEffects()
    {
        // Smoke spawns at the reference point and is removed after 1 s.
        GameObject particle = Instantiate(m_smokePrefab, m_smokeRef.transform.position, Quaternion.identity);
        Destroy(particle, 1f);
    }

    private void OnSummonCharger()
    {
        List<int> tempRandomList = new List<int>();

        enemyToSpawn = EnemyType.Charger_H;
        // As in SpawnMinion the bound is redrawn each pass: the first pass always runs and a
        // second only if the redraw gives 2, so one or two chargers come from distinct cells out
        // of 20.
        for (int i = 0; i < Random.Range(1, 3); i++)
        {
            int id;
            bool isContain = false;
            do
            {
                id = Random.Range(0, 20);
                isContain = tempRandomList.Contains(id);
            } while (isContain);
            tempRandomList.Add(id);
        }

        DebugMode.LogAI(tempRandomList.Count.ToString());

        for (int i = 0; i < tempRandomList.Count; i++)
        {
            GameObject targetPosTile = new GameObject();
            targetPosTile.transform.position = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(null, tempRandomList[i]);
            targetPosTile.layer = LayerMask.NameToLayer("ParticlleCollidable");
            targetPosTile.name = "SpawnMinion";
            targetPosTile.AddComponent<SphereCollider>().radius = .25f;
            // Unlike SpawnMinion, this leaves curSummonState alone, so the boss stays in Wait.
            EnemyType enemy = enemyToSpawn;
            targetPosTile.AddComponent<CollidableSummon>().CollideTarget += pos => OnSpawnMinion(pos, enemy);

            ParticleAbsorb particle = Instantiate(m_particleSpawn, m_particleTarget.position, Quaternion.identity);
            particle.target = targetPosTile.transform;
            particle.transform.SetParent(transform);
        }
    }
    #endregion
}
