/*
 * Runs the gorilla's rapid throw. The boss turns to face the player, then triggers one ThrowRapid
 * animation whose repeated shoot keys each throw a projectile. Early throws land on the current
 * tile's pattern points, each with a warning marker, and later throws aim at the player. When
 * ShotFired on the Enemy reaches maxShotCount, the handlers are removed and PatternNext is chosen
 * 0.3 s later, always InstantAttack from Hard difficulty upward.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GorillaAtkPattern : State
{
    private bool isInit;

    [SerializeField]
    private AudioClip[] m_sfxThrows;
    
    [Space(20f)]
    [Header("References")]
    [SerializeField] private GameObject projectilePatternPrefab;
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private AnimationEventHelper shootAnimationEvent;
    [SerializeField] private Transform throwingPoint;

    [Space(20)]
    [Header("Layers and Tags")]
    [Layer]
    [SerializeField] private int projectileLayer;

    private Transform target;
    private Animator animator;
    private List<Transform> targetPoints;
    private List<Vector3> m_targetPoints;
    private int targetIndex;

    [Space(20f)]
    [Header("Notification")]
    [SerializeField] private Transform exclamationAnchor;
    [SerializeField] private GameObject exclamationMarker;
    private bool m_isAnimating;

    [Header("Stats")]
    [SerializeField] private float projectileSpeed = 5f;
    [SerializeField] private int maxShotCount = 4;
    [SerializeField] private float attackDuration = 0.5f;
    [SerializeField] private float attackAnimSpeed = 1f;
    /// <summary>
    /// Hold the duration and speed captured from the last pattern throw. Player-aimed throws reuse
    /// them, and before any pattern throw they keep their initial 0.5 and 5.
    /// </summary>
    private float tempAttackDuration = 0.5f;
    private float tempProjectileSpeed = 5f;

    private Queue<Projectile> projectiles = new Queue<Projectile>();
    private Queue<Projectile> patternProjectiles = new Queue<Projectile>();

    private float rotationSpeed = 5f;
    private bool m_isPatternComplete;

    public BossNextState PatternNext { get; private set; }

    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            target = GameController.Instance.Player.transform;
            animator = stateController.Owner.GetComponent<Enemy>().Animator;
            isInit = true;
        }
        // Target points are fetched afresh on each entry, and the throw index restarts at the
        // first one.
        m_targetPoints = TileMgr.Instance.CurrentTile.GetPoints().BossHitPattern.GetVector3Points(BossPatterType.Random, false);
        targetIndex = 0;

        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        InitAnimKey();
        m_isAnimating = false;
        m_isPatternComplete = false;
    }

    public override void Execute(StateMachine stateController)
    {
        if (PatternNext != BossNextState.Null)
            return;

        // The pending delayed call is registered on gameObject, so the isTweening check stops it
        // being scheduled again on later frames.
        if (stateController.Owner.GetComponent<Enemy>().ShotFired >= maxShotCount && !LeanTween.isTweening(gameObject))
        {
            LeanTween.delayedCall(gameObject, 0.3f, () =>
            {
                UnregisterAnimKey();

                if (EnemySpawner.Instance.CurrentDifficulty >= GameDifficulty.Hard)
                {
                    PatternNext = BossNextState.InstantAttack;
                }
                else
                {
                    // Random.Range(1, 3) yields only 1 or 2.
                    PatternNext = (BossNextState)UnityEngine.Random.Range(1, 3);
                }
            });
            return;
        }

        // Execute stops for the frame when every handler event still reports empty after
        // subscribing.
        if (InitAnimKey())
        {
            DebugMode.LogAI("Gorilla Init Anim Key");
            return;
        }
            

        Vector3 dirToTarget = target.position - stateController.Owner.transform.position;
        dirToTarget.y = 0;
        Quaternion lookRotation = Quaternion.LookRotation(dirToTarget);
        stateController.Owner.transform.rotation = Quaternion.Slerp(stateController.Owner.transform.rotation, lookRotation, Time.deltaTime * rotationSpeed);

        // m_isAnimating is set here and cleared only in Enter, so ThrowRapid is triggered once per
        // entry; the throws then come from its animation keys.
        if (Vector3.Angle(dirToTarget, transform.forward) < 5 && PatternNext == BossNextState.Null && !m_isPatternComplete && !m_isAnimating)
        {
            m_isAnimating = true;
            lookRotation = Quaternion.LookRotation(dirToTarget);
            // Snaps the last few degrees so the throw starts from the exact facing.
            stateController.Owner.transform.rotation = lookRotation;
            animator.SetTrigger("ThrowRapid");
        }
    }

    public override void Exit(StateMachine stateController)
    {
        stateController.Owner.GetComponent<Enemy>().ShotFired = 0;
        PatternNext = BossNextState.Null;
        m_isPatternComplete = false;
        // Removes the shoot handler directly before UnregisterAnimKey makes its checked removals.
        shootAnimationEvent.AnimationKeyed -= OnShootAnimationKey;
        UnregisterAnimKey();
    }

    /// <summary>
    /// Example: with three pattern points and maxShotCount 4, throws one to three go to points 0, 1
    /// and 2, and the fourth targets the player.
    /// </summary>
    private void OnShootAnimationKey()
    {
        GetComponentInParent<Enemy>().ShotFired++;
        GameObject prefab = null;

        prefab = projectilePrefab;

        Vector3 targetTile;

        // The first m_targetPoints.Count shots go at the pattern tiles; later ones throw the plain
        // projectile at the player's current position, using the duration and speed from the last
        // pattern shot.
        if (GetComponentInParent<Enemy>().ShotFired <= m_targetPoints.Count)
        {
            targetTile = m_targetPoints[targetIndex];
            tempAttackDuration = attackDuration;
            tempProjectileSpeed = projectileSpeed;

            prefab = projectilePatternPrefab;
        }
        else
        { 
            targetTile = target.transform.position;
        }

        // The projectile's forward is set along the throwing point's up axis.
        GameObject projectileInst = Instantiate(prefab, throwingPoint.position, Quaternion.LookRotation(throwingPoint.up, throwingPoint.forward));
        projectileInst.layer = projectileLayer;

        projectileInst.GetComponent<Projectile>().Initialize(gameObject);

        // HitTargetAtTime gets the start, target, gravity and tempAttackDuration. The marker below
        // receives the same duration and the projectile's radius, so the warning matches the
        // throw.
        projectileInst.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(projectileInst.transform.position, targetTile, Physics.gravity, tempAttackDuration);

        MarkersManager.Instance.SpawnMarker(targetTile, projectileInst.GetComponent<Projectile>(), tempAttackDuration, projectileInst.GetComponent<Projectile>().radius, ColorType.RedWide);

        // The sound is skipped when no throw clips are assigned.
        if (m_sfxThrows.Length > 0)
        {
            AudioMgr.Instance.PlaySFX(m_sfxThrows[UnityEngine.Random.Range(0, m_sfxThrows.Length)]);
        }

        // targetIndex wraps to 0; Enter starts it again at the fresh pattern's first tile.
        if (targetIndex < m_targetPoints.Count - 1)
        {
            targetIndex++;
        }
        else
        {
            targetIndex = 0;
        }
    }

    /// <summary>
    /// Adds each of the four handlers only where its event reports empty, so repeated calls add no
    /// duplicates. Returns true only when all four events still report empty.
    /// </summary>
    private bool InitAnimKey()
    {
        if (shootAnimationEvent.IsPrepareShootEmpty)
        {
            shootAnimationEvent.PrepareShootKeyed += OnPrepareShoot;
        }
        if (shootAnimationEvent.IsEmpty)
        {
            shootAnimationEvent.AnimationKeyed += OnShootAnimationKey;
        }
        if (shootAnimationEvent.IsCompleteEmpty)
        {
            shootAnimationEvent.CompleteAnimKeyed += OnCompleteShootAnimKey;
        }
        if (shootAnimationEvent.IsStartEmpty)
        {
            shootAnimationEvent.StartAnimKeyed += OnStartShootAnimKey;
        }
        return shootAnimationEvent.IsStartEmpty && shootAnimationEvent.IsCompleteEmpty && shootAnimationEvent.IsEmpty && shootAnimationEvent.IsPrepareShootEmpty;
    }

    private bool UnregisterAnimKey()
    {
        if (!shootAnimationEvent.IsPrepareShootEmpty)
        {
            shootAnimationEvent.PrepareShootKeyed -= OnPrepareShoot;
        }
        if (!shootAnimationEvent.IsEmpty)
        {
            shootAnimationEvent.AnimationKeyed -= OnShootAnimationKey;
        }
        if (!shootAnimationEvent.IsCompleteEmpty)
        {
            shootAnimationEvent.CompleteAnimKeyed -= OnCompleteShootAnimKey;
        }
        if (!shootAnimationEvent.IsStartEmpty)
        {
            shootAnimationEvent.StartAnimKeyed -= OnStartShootAnimKey;
        }
        return !shootAnimationEvent.IsStartEmpty&& !shootAnimationEvent.IsCompleteEmpty&& !shootAnimationEvent.IsEmpty && !shootAnimationEvent.IsPrepareShootEmpty;
    }

    private void OnStartShootAnimKey()
    {
        m_isPatternComplete = false;
    }

    private void OnCompleteShootAnimKey()
    {
    }

    /// <summary>
    /// Spawns the exclamation marker at its anchor and grows its sprite's Y scale from 0 to 0.15
    /// over 0.5 s with an elastic ease. The marker is destroyed when the alpha tween completes
    /// after its 0.8 s delay.
    /// </summary>
    public void ShowMarker()
    {
        var effect = Instantiate(exclamationMarker, exclamationAnchor.position, Quaternion.identity);

        var markerSprite = effect.GetComponentInChildren<SpriteRenderer>().gameObject;
        LeanTween.scaleY(markerSprite, 0, 0f);
        LeanTween.scaleY(markerSprite, .15f, 0.5f).setEase(LeanTweenType.easeInOutElastic);
        LeanTween.alpha(markerSprite, 0, 0.0001f).setDelay(0.8f).setOnComplete(() =>
        {
            Destroy(effect);
        });
    }

    /// <summary>
    /// On the prepare key, plays a random throw sound from the pattern projectile's clips when any
    /// exist.
    /// </summary>
    private void OnPrepareShoot()
    {
        AudioClip[] audioRadiateAttack = projectilePatternPrefab.GetComponent<Projectile>().GetSfxThrow;

        if (audioRadiateAttack.Length > 0)
        {
            AudioMgr.Instance.PlaySFX(audioRadiateAttack[UnityEngine.Random.Range(0, audioRadiateAttack.Length)]);
        }
    }
}
