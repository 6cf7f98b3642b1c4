/*
 * Shared base for the enemies: Awake caches their Collider, DetectTarget, Dodger and Stats
 * components and hooks OnDeath to Health.Death, so a subclass must call base.Awake before
 * SetTransitions reads Detector and Dodger. ApplyPresetStats copies a MinionData record into
 * health, the serialized EnemyStats and the Stats component, then renames the object and sets the
 * navigation agent speed. OnDeath shows the bounty as a floating score.
 */
using UnityEngine;

public abstract class Enemy : Unit, IStatScalable
{
    protected StateMachine stateMachine;
    [SerializeField] private EnemyStats enemyStats = new EnemyStats ();

    public Collider[] Colliders { get; protected set; }
    public EnemyStats EnemyStat { get { return enemyStats; }}
    public DetectTarget Detector { get; private set; }
    public Dodger Dodger { get; private set; }
    public int ShotFired { get; set; }
    /// <summary>
    /// Must be assigned in the Inspector; Awake subscribes to its Death event without a null check.
    /// </summary>
    [SerializeField] protected Health health;

    [SerializeField] private GameObject m_scoreObj;

    [SerializeField]
    protected Transform buffParent;

    private MovementBounds bounds;
    public MovementBounds Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public Health Health { get { return health; } }

    protected abstract void SetTransitions ();

    protected virtual void Awake ()
    {
        Colliders = GetComponents<Collider> ();
        Detector = GetComponent<DetectTarget> ();
        Dodger = GetComponent<Dodger> ();
        stats = GetComponent<Stats> ();

        // Subscribed before any subclass handler, so the score popup fires first on death.
        health.Death += OnDeath;
    }

    public void ScaleStats (int level)
    {

    }

    public void MinionLookAt (Transform objToLookAt)
    {
        transform.LookAt (objToLookAt);
    }

    public void DefaultRotation ()
    {
        Quaternion newRotation = Quaternion.Euler (0, -90, 0);
        transform.rotation = newRotation;
    }

    public void ApplyPresetStats (MinionData mData)
    {
        // A fractional health is truncated by the cast, so 12.7 gives a max HP of 12.
        health.UpdateMaxHP ((int) mData.health);
        enemyStats.name = mData.name;
        enemyStats.minionType = mData.minionType;
        enemyStats.enemyType = mData.enemyType;
        enemyStats.enemyCategory = mData.enemyCategory;

        stats.health = mData.health;
        stats.idleMinTime = mData.idleMinTime;
        stats.idleMaxTime = mData.idleMaxTime;
        stats.atkInterval = mData.atkInterval;
        stats.atkRange = mData.atkRange;
        stats.bountyPoints = mData.bountyPoints;
        stats.spreadCnt = mData.spreadCnt;
        stats.chargeRadius = mData.chargeRadius;
        stats.chargeTime = mData.chargeTime;
        stats.chargeSpeed = mData.chargeSpeed;
        // Fresh Stat objects replace the existing ones rather than updating them.
        stats.AtkDuration = new Stat (mData.atkDuration);
        stats.MoveSpeed = new Stat (mData.moveSpeed);

        gameObject.name = enemyStats.name;
        // Read back through MoveSpeed.Value so the agent uses the value the new Stat reports.
        agent.speed = stats.MoveSpeed.Value;
    }

    public void OnDeath ()
    {
        if (m_scoreObj != null)
        {
            // One unit above the enemy's position.
            Vector3 spawnPos = new Vector3 (transform.position.x, transform.position.y + 1, transform.position.z);
            GameObject go = Instantiate (m_scoreObj, spawnPos, Quaternion.identity);
            TextMeshFader tmFader = go.GetComponent<TextMeshFader> ();
            tmFader.ShowScore (stats.bountyPoints);
        }
    }
}
