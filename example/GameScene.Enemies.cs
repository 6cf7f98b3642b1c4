using System;
using System.Collections.Generic;
using Chronos;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The enemy prefabs: grid tikis, the spread-shot tiki, the tutorial tiki, the grid charger, the
/// free-roaming Lieutenant and Spearman, the totem, and the event charger; each with the states,
/// relays and child objects its Awake and states look up. States sit on a "States" child, as the
/// states that read transform.parent expect.
/// </summary>
public static partial class GameScene
{
    /// <summary>Layer of the enemies' bodies (the player's spear and bomb hit them).</summary>
    public const int EnemyLayer = 12;
    /// <summary>Layer of the enemies' dodge areas: the player's aim ray (Shooter's targeted receivers) reports to them.</summary>
    public const int EnemyAimLayer = 13;
    /// <summary>Layer of the spears the enemies throw.</summary>
    public const int EnemyProjectileLayer = 14;
    /// <summary>Layers the enemies look for and hurt: the player's.</summary>
    public const int PlayerMask = 1 << PlayerLayer;
    /// <summary>What a charger's damage trigger meets: the player (a shield on it stops the charger) and the covers of both sides.</summary>
    public const int ChargerTargets = PlayerMask | 1 << PlayerCoverLayer | 1 << EnemyCoverLayer;

    /// <summary>Enemy prefabs by the preset minion type the totem summons (PresetMinionData).</summary>
    public static readonly Dictionary<MinionType, Enemy> MinionPrefabs = new Dictionary<MinionType, Enemy>();
    /// <summary>The charger that charger events send down a lane (EventMgr's object to spawn).</summary>
    public static GameObject EventChargerPrefab { get; private set; }
    /// <summary>The warning mark of charger events (EventMgr's exclamation mark).</summary>
    public static GameObject ExclamationMarkPrefab { get; private set; }
    /// <summary>The spear the enemies throw.</summary>
    public static GameObject EnemySpearPrefab { get; private set; }

    static partial void BuildEnemyPrefabs()
    {
        MinionPrefabs.Clear();
        EnemySpearPrefab = Spear("EnemySpear");
        GameObject score = Prefab("ScorePopup", typeof(TextMeshFader));
        Set(score.GetComponent<TextMeshFader>(), "m_scoreTMP", Text(score, "ScoreText"));
        GameObject hit = Prefab("HitFx", typeof(DestroyObject));

        Enemy gridTiki = GridTikiPrefab<GridTiki, GridShoot>("GridTiki", EnemyType.LFT_N, 2, "gridShoot", score, hit);
        Enemy spreadShot = GridTikiPrefab<GridSpreadShotTiki, GridSpreadShoot>("SpreadShotTiki", EnemyType.SpreadShot_N, 3, "gridSpreadShoot", score, hit);
        Enemy tutorialTiki = TutorialTikiPrefab(score, hit);
        Enemy charger = ChargerPrefab(score);
        Enemy lieutenant = RoamerPrefab<Lieutenant>("Lieutenant", EnemyType.Lieutenant_N, score, hit);
        Enemy spearman = RoamerPrefab<Spearman>("Spearman", EnemyType.LFT_N, score, hit);
        Enemy totem = TotemPrefab(score);
        EventChargerPrefab = EventCharger();

        EnemyPrefabs[EnemyType.Totem] = totem;
        EnemyPrefabs[EnemyType.TutorialTiki] = tutorialTiki;
        foreach (EnemyType type in new[] { EnemyType.LFT_L, EnemyType.LFT_N, EnemyType.LFT_H, EnemyType.HFT_L, EnemyType.HFT_N, EnemyType.HFT_H })
        {
            EnemyPrefabs[type] = gridTiki;
        }
        EnemyPrefabs[EnemyType.SpreadShot_L] = EnemyPrefabs[EnemyType.SpreadShot_N] = EnemyPrefabs[EnemyType.SpreadShot_H] = spreadShot;
        EnemyPrefabs[EnemyType.Charger_L] = EnemyPrefabs[EnemyType.Charger_N] = EnemyPrefabs[EnemyType.Charger_H] = charger;
        EnemyPrefabs[EnemyType.Lieutenant_L] = EnemyPrefabs[EnemyType.Lieutenant_N] = EnemyPrefabs[EnemyType.Lieutenant_H] = lieutenant;

        MinionPrefabs[MinionType.NoobTiki] = MinionPrefabs[MinionType.LightFootTiki] = MinionPrefabs[MinionType.HeavyFootTiki] = spearman;
        MinionPrefabs[MinionType.ShooterTiki] = spearman;
        MinionPrefabs[MinionType.Lieutenant] = MinionPrefabs[MinionType.GridLieutenant] = lieutenant;
        MinionPrefabs[MinionType.LightCharger] = MinionPrefabs[MinionType.HeavyCharger] = charger;
        MinionPrefabs[MinionType.Totem] = totem;
        MinionPrefabs[MinionType.TutorialTiki] = tutorialTiki;
        MinionPrefabs[MinionType.GridLightFootTiki] = MinionPrefabs[MinionType.GridHeavyFootTiki] = gridTiki;
        MinionPrefabs[MinionType.GridDoubleShotTiki] = MinionPrefabs[MinionType.GridBomberTiki] = gridTiki;
        MinionPrefabs[MinionType.GridSpreadShotTiki] = spreadShot;

        // The totem summons from the preset list; its prefabs are the ones above.
        var preset = Asset<PresetMinionData>("PresetMinionData");
        LinkPrefabs(preset);
        Set(totem, "m_minionPreset", preset);
    }

    /// <summary>Points each entry of a preset list at its prefab (by the entry's place, a MinionType).</summary>
    public static void LinkPrefabs(PresetMinionData preset)
    {
        var entries = (MinionData[])typeof(PresetMinionData).GetField("minionDataList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(preset);
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].minionPrefab = MinionPrefabs.TryGetValue((MinionType)i, out Enemy prefab) ? prefab : null;
        }
    }

    // ---- Parts shared by the enemies ----

    /// <summary>Puts the object on the "Enemy" clock: its Timeline slows its animator and agent under slow motion.</summary>
    private static void OnEnemyClock(GameObject go)
    {
        var timeline = go.AddComponent<Timeline>();
        timeline.mode = TimelineMode.Global;
        timeline.globalClockKey = "Enemy";
    }

    /// <summary>
    /// An enemy's body: agent, animator (with the "Damaged" state's receiver), health, hit collider,
    /// buffs, drops, the animation-event relay, its timeline on the "Enemy" clock (slow motion slows it), its
    /// "States" child and the enemy class.
    /// </summary>
    private static T EnemyBody<T>(string name, EnemyType type, EnemyCategory category, int hp, GameObject score) where T : Enemy
    {
        GameObject go = Prefab(name, typeof(NavMeshAgent), typeof(Animator), typeof(Health), typeof(CapsuleCollider),
            typeof(BuffHandler), typeof(CollectibleDropper), typeof(AnimationEventHelper));
        go.layer = EnemyLayer;
        OnEnemyClock(go);
        Obj("States", go);
        Obj("Body", go, typeof(MeshRenderer));
        GameObject buffs = Obj("Buffs", go);
        Set(go.GetComponent<BuffHandler>(), "m_buffParent", buffs.transform);

        var receiver = ScriptableObject.CreateInstance<StateMachineEventReceiver>();
        receiver.name = "Damaged";
        Set(receiver, "stateName", "Damaged");
        go.GetComponent<Animator>().behaviours.Add(receiver);

        Health health = go.GetComponent<Health>();
        health.Max = hp;
        health.Current = hp;
        Set(health, "m_sfxDeath", new[] { Clip("sfx_tiki_death") });

        T enemy = go.AddComponent<T>();
        Set(enemy, "agent", go.GetComponent<NavMeshAgent>());
        Set(enemy, "animator", go.GetComponent<Animator>());
        Set(enemy, "health", health);
        Set(enemy, "m_scoreObj", score);
        Set(enemy, "buffParent", buffs.transform);
        enemy.EnemyStat.name = name;
        enemy.EnemyStat.enemyType = type;
        enemy.EnemyStat.enemyCategory = category;
        return enemy;
    }

    private static S State<S>(Enemy enemy) where S : State => enemy.transform.Find("States").gameObject.AddComponent<S>();

    /// <summary>A state that moves the enemy by its agent.</summary>
    private static S AgentState<S>(Enemy enemy) where S : State
    {
        S state = State<S>(enemy);
        Set(state, "agent", enemy.Agent);
        return state;
    }

    /// <summary>The grid tikis' last states (damaged, death, stun), hit effect and grid data.</summary>
    private static void GridCommon(Enemy tiki, GameObject hit)
    {
        Set(tiki, "damaged", State<Damaged>(tiki));
        Set(tiki, "death", State<Death>(tiki));
        Set(tiki, "stun", State<Stun>(tiki));
        Set(tiki, "hitPrefab", hit);
        Set(tiki, "gridEnemyData", tiki.GetComponent<GridActionData>());
    }

    private static Transform Point(GameObject parent, string name, Vector3 local)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = local;
        return go.transform;
    }

    /// <summary>The thrower's states: projectile, the animation relay of its root, layer and hand.</summary>
    private static void Thrower(State state, Enemy enemy, Transform hand)
    {
        Set(state, "projectilePrefab", EnemySpearPrefab);
        Set(state, "shootAnimationEvent", enemy.GetComponent<AnimationEventHelper>());
        Set(state, "projectileLayer", EnemyProjectileLayer);
        Set(state, "throwingPoint", hand);
    }

    private static GameObject Spear(string name)
    {
        GameObject go = Prefab(name, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Projectile));
        go.GetComponent<CapsuleCollider>().isTrigger = true;
        go.GetComponent<CapsuleCollider>().radius = 0.1f;
        Set(go.GetComponent<Projectile>(), "m_sfxThrow", new[] { Clip("sfx_spear_throw") });
        Obj("Model", go, typeof(MeshRenderer));
        return go;
    }

    /// <summary>The dodge area the player's aim ray meets, and the enemy's Dodger on it.</summary>
    private static void DodgeArea(Enemy enemy)
    {
        GameObject area = Obj("DodgeArea", enemy.gameObject, typeof(SphereCollider), typeof(Trigger));
        area.layer = EnemyAimLayer;
        area.GetComponent<SphereCollider>().radius = 1f;
        Dodger dodger = enemy.gameObject.AddComponent<Dodger>();
        Set(dodger, "trigger", area.GetComponent<Trigger>());
    }

    // ---- The enemies ----

    /// <summary>A grid tiki (plain or spread-shot): intro, idle, movement, its shot, then the common states.</summary>
    private static Enemy GridTikiPrefab<T, S>(string name, EnemyType type, int hp, string shootField, GameObject score, GameObject hit)
        where T : Enemy where S : State
    {
        T tiki = EnemyBody<T>(name, type, EnemyCategory.Normal, hp, score);
        tiki.gameObject.AddComponent<GridActionData>();
        Transform hand = Point(tiki.gameObject, "ThrowingPoint", new Vector3(0f, 1.5f, 0f));
        var intro = AgentState<GridIntro>(tiki);
        var move = AgentState<GridMovement>(tiki);
        var shoot = State<S>(tiki);
        Thrower(shoot, tiki, hand);
        if (shoot is GridSpreadShoot)
        {
            Set(shoot, "agent", tiki.Agent);
        }
        Set(tiki, "gridIntro", intro);
        Set(tiki, "gridIdle", State<GridIdle>(tiki));
        Set(tiki, "gridMovement", move);
        Set(tiki, shootField, shoot);
        GridCommon(tiki, hit);
        return tiki;
    }

    private static Enemy TutorialTikiPrefab(GameObject score, GameObject hit)
    {
        GridTutorialTiki tiki = EnemyBody<GridTutorialTiki>("TutorialTiki", EnemyType.TutorialTiki, EnemyCategory.Normal, 1, score);
        tiki.gameObject.AddComponent<GridActionData>();
        Transform hand = Point(tiki.gameObject, "ThrowingPoint", new Vector3(0f, 1.5f, 0f));
        var intro = AgentState<GridTutorialIntro>(tiki);
        var shoot = State<GridTutorialShoot>(tiki);
        Thrower(shoot, tiki, hand);
        Set(tiki, "gridIntro", intro);
        Set(tiki, "gridIdle", State<GridTutorialIdle>(tiki));
        Set(tiki, "gridShoot", shoot);
        GridCommon(tiki, hit);
        return tiki;
    }

    /// <summary>Lieutenant (shoots then moves) or Spearman (shoots in place): patrol, chase, dodge, hit, stun, death.</summary>
    private static Enemy RoamerPrefab<T>(string name, EnemyType type, GameObject score, GameObject hit) where T : Enemy
    {
        T enemy = EnemyBody<T>(name, type, EnemyCategory.Normal, 2, score);
        // The spawner sets a grid action on every minion it places; these ones have no grid states to follow it.
        enemy.gameObject.AddComponent<GridActionData>();
        DetectTarget_Sphere detector = enemy.gameObject.AddComponent<DetectTarget_Sphere>();
        Set(detector, "detectableLayers", (LayerMask)PlayerMask);
        DodgeArea(enemy);
        Transform hand = Point(enemy.gameObject, "ThrowingPoint", new Vector3(0f, 1.5f, 0f));
        var patrol = AgentState<Patrol>(enemy);
        Set(patrol, "waypointCount", 2);
        var dodge = State<Dodge>(enemy);
        Set(dodge, "dodgeStats", new DodgeStats { minReactTime = 0.1f, maxReactTime = 0.3f, hitRadius = 1f, dodgeDistance = 2f });
        Set(enemy, "idle", State<Idle>(enemy));
        Set(enemy, "patrol", patrol);
        Set(enemy, "chase", State<Chase>(enemy));
        if (enemy is Lieutenant)
        {
            var shootThenMove = State<ShootThenMove>(enemy);
            Thrower(shootThenMove, enemy, hand);
            Set(enemy, "shootThenMove", shootThenMove);
        }
        else
        {
            var shoot = State<Shoot>(enemy);
            Thrower(shoot, enemy, hand);
            Set(enemy, "shoot", shoot);
        }
        Set(enemy, "dodge", dodge);
        Set(enemy, "damaged", State<Damaged>(enemy));
        Set(enemy, "stun", State<Stun>(enemy));
        Set(enemy, "death", State<Death>(enemy));
        Set(enemy, "hitPrefab", hit);
        return enemy;
    }

    private static Enemy ChargerPrefab(GameObject score)
    {
        Charger charger = EnemyBody<Charger>("GridCharger", EnemyType.Charger_N, EnemyCategory.Special, 3, score);
        charger.gameObject.AddComponent<AudioSource>();
        // It looks down its lane, to the left where the player stands.
        DetectTarget_Cube detector = charger.gameObject.AddComponent<DetectTarget_Cube>();
        Set(detector, "detectableLayers", (LayerMask)PlayerMask);
        Set(detector, "bounds", new Bounds(new Vector3(-15f, 0f, 0f), new Vector3(30f, 2f, 1f)));
        GameObject damage = Obj("DamageTrigger", charger.gameObject, typeof(CapsuleCollider), typeof(Trigger));
        damage.GetComponent<Trigger>().LayerMask = ChargerTargets;

        var charge = State<Charge>(charger);
        charge.dashEffect = Prefab("DashFx");
        charge.attentionMarker = Marker("AttentionMarker");
        charge.laneIndicator = Prefab("ChargerLaneIndicator", typeof(SpriteRenderer), typeof(ChargerLaneIndicator)).GetComponent<ChargerLaneIndicator>();
        charge.damageTrigger = damage.GetComponent<Trigger>();
        charge.chargerPrepEvent = charger.GetComponent<AnimationEventHelper>();
        Set(charge, "m_audioSource", charger.GetComponent<AudioSource>());
        Set(charge, "m_sfxClips", new[] { Clip("sfx_charger_prep"), Clip("sfx_charger_dash") });
        Set(charge, "exclamationAnchor", Point(charger.gameObject, "ExclamationAnchor", new Vector3(0f, 2.5f, 0f)));
        Set(charge, "dashFxAnchor", Point(charger.gameObject, "DashFxAnchor", Vector3.zero));

        Set(charger, "idle", State<Idle>(charger));
        Set(charger, "charge", charge);
        Set(charger, "death", State<Death>(charger));
        Set(charger, "stun", State<Stun>(charger));
        return charger;
    }

    /// <summary>A warning mark: its first child carries the sprite that bobs.</summary>
    private static GameObject Marker(string name)
    {
        GameObject go = Prefab(name);
        Obj("Sprite", go, typeof(SpriteRenderer));
        return go;
    }

    private static Enemy TotemPrefab(GameObject score)
    {
        Totem totem = EnemyBody<Totem>("Totem", EnemyType.Totem, EnemyCategory.Special, 5, score);
        GameObject go = totem.gameObject;
        totem.Health.Invulnerable = true;
        totem.GetComponent<Stats>().bountyPoints = 5;
        totem.GetComponent<CollectibleDropper>().HasDrop = false;

        // Children by place: the tutorial lights child 8 once the barrier is down.
        var parts = new List<TotemPartsData>();
        for (int i = 0; i < 3; i++)
        {
            GameObject part = Obj("Part" + i, go);
            part.transform.localPosition = new Vector3(0f, i, 0f);
            parts.Add(new TotemPartsData { name = "Part" + i, totemPart = part, point = Point(part, "Point", Vector3.up) });
        }
        GameObject head = Obj("Head", parts[0].point.gameObject, typeof(MeshRenderer));
        Transform target = Point(go, "ParticleTarget", new Vector3(0f, 2f, 0f));
        GameObject pointer = Obj("TutorialPointer", go);
        pointer.SetActive(false);
        GameObject hint = Obj("TutorialHint", go);
        hint.SetActive(false);
        GameObject barrier = Obj("Barrier", go, typeof(MeshRenderer));

        GameObject summonSpark = Prefab("SummonSpark", typeof(ParticleAbsorb));
        GameObject soulSpark = Prefab("SoulSpark", typeof(ParticleAbsorb));
        GameObject boom = Prefab("SummonBoom");

        Set(totem, "idle", State<Idle>(totem));
        Set(totem, "damaged", State<Damaged>(totem));
        Set(totem, "death", State<Death>(totem));
        Set(totem, "m_particleSpawn", soulSpark.GetComponent<ParticleAbsorb>());
        Set(totem, "m_particleBoom", boom);
        Set(totem, "m_summonEvent", totem.GetComponent<AnimationEventHelper>());
        Set(totem, "m_hitPrefab", Prefab("TotemHitFx", typeof(DestroyObject)));
        Set(totem, "m_barrierObj", barrier);
        Set(totem, "m_particleAbsorb", summonSpark.GetComponent<ParticleAbsorb>());
        Set(totem, "m_particleTarget", target);
        Set(totem, "m_colorPattern", new[] { Color.red, new Color(0.6f, 0f, 1f, 1f) });
        Set(totem, "m_sfxBarrierOn", Clip("sfx_barrier_on"));
        Set(totem, "m_sfxBarrierOff", Clip("sfx_barrier_off"));
        Set(totem, "m_sfxSummon", Clip("sfx_summon"));
        Set(totem, "m_totemHead", head);
        Set(totem, "m_totemParts", parts);
        Set(totem, "m_tutorialPointer", pointer);
        return totem;
    }

    /// <summary>The charger of charger events: warns down its lane, then runs it right to left; on the "Enemy" clock too.</summary>
    private static GameObject EventCharger()
    {
        GameObject go = Prefab("EventCharger", typeof(Animator), typeof(AudioSource), typeof(AutoCharge));
        go.layer = EnemyLayer;
        OnEnemyClock(go);
        Obj("Body", go, typeof(MeshRenderer));
        GameObject damage = Obj("DamageTrigger", go, typeof(CapsuleCollider), typeof(Trigger));
        damage.GetComponent<Trigger>().LayerMask = ChargerTargets;
        AutoCharge auto = go.GetComponent<AutoCharge>();
        Set(auto, "damage", 1);
        Set(auto, "m_animator", go.GetComponent<Animator>());
        Set(auto, "m_chargingTime", 2f);
        Set(auto, "m_chargeRadius", 0.5f);
        Set(auto, "m_moveSpeed", 10f);
        auto.dashEffect = Prefab("EventDashFx");
        auto.attentionMarker = Marker("EventAttentionMarker");
        auto.damageTrigger = damage.GetComponent<Trigger>();
        auto.laneIndicator = Prefab("LaneIndicator", typeof(SpriteRenderer));
        Set(auto, "m_audioSource", go.GetComponent<AudioSource>());
        Set(auto, "m_sfxClips", new[] { Clip("sfx_charger_prep"), Clip("sfx_charger_dash") });
        Set(auto, "exclamationAnchor", Point(go, "ExclamationAnchor", new Vector3(0f, 2.5f, 0f)));
        Set(auto, "dashFxAnchor", Point(go, "DashFxAnchor", Vector3.zero));
        ExclamationMarkPrefab = Marker("ExclamationMark");
        return go;
    }
}
