/*
 * Builds the boss prefabs and the manager for the effects a boss's landing leaves. Every boss goes
 * through the same steps: BossBody makes the root and its model "Boss", BossCommon adds the shared
 * states, the boss's own shooters, movers and pattern states go onto the "States" child, and
 * BossRegister closes it. All of a boss's states subscribe to the same AnimationEventHelper and
 * boss relay on the model, so one animation key can reach several states. BossSelector and
 * BossTier turn each boss's per-difficulty pattern lists into its selector's tier list.
 * BossRegister must come last for each boss, because it walks every State already on "States" and
 * then files the boss in EnemyPrefabs under its type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The four bosses: one prefab each (Gorilla, Toad, Bat, WarchiefShaman) with its states on a "States" child, its
/// model "Boss" (the animator and the animation-event relays its states subscribe to) and the projectiles and
/// effects their fields take. Animation keys are the host's messages to "Boss" (send Boss OnAnimationKey).
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Creates the effects manager and then the four bosses in a fixed order. Each Build call ends
    /// in BossRegister, so after this method EnemyPrefabs holds the Gorilla_N, Toad_N, Bat_N and
    /// WarchiefShaman_N entries, and each replaces any earlier prefab of that type.
    /// </summary>
    static partial void BuildBossPrefabs()
    {
        // The effects a boss's landing (and a chest's smoke) leave, in the order of InGameEffectType.
        var effects = Obj("InGameEffectsMgr").AddComponent<InGameEffectsMgr>();
        Set(effects, "effectList", new List<GameObject>
        {
            Prefab("SmokePoofSmall", typeof(ParticleSystem)),
            Prefab("SmokePoofBig", typeof(ParticleSystem)),
            Prefab("BossLand", typeof(ParticleSystem)),
        });

        BuildGorilla();
        BuildToad();
        BuildBat();
        // The Warchief's summon reads MinionPoll, which loads the run data the first time it is
        // asked for during a scene build.
        BuildWarchief();
    }

    // ---- Bat ----

    private static void BuildBat()
    {
        // The Bat is the only boss built here with 20 health; the other three get 30. BossBody
        // returns the "States" child and the model through its out parameters, and the model
        // already carries the AnimationEventBat relay whose type is passed here.
        GameObject root = BossBody("Bat", EnemyType.Bat_N, 20, typeof(AnimationEventBat), out GameObject states, out GameObject model);
        // Both relays live on the model next to its Animator, because Unity delivers animation
        // events to components on the animator's own object.
        var helper = model.GetComponent<AnimationEventHelper>();
        var relay = model.GetComponent<AnimationEventBat>();
        // One WingSlash prefab feeds both BatAttack and BatAttackPattern; SonicWave is used only
        // by BatSweep.
        GameObject wingSlash = BossProjectile<WingSlash>("WingSlash", 1f, "sfx_bat_wingslash");
        GameObject sonicWave = BossProjectile<SonicWave>("SonicWave", 1f, "sfx_bat_sonicwave");

        var bat = root.AddComponent<Bat>();
        // The Bat keeps its jump state in the field "jump". The Gorilla and the Warchief name that
        // field differently, which is why BossCommon takes the field name as an argument.
        BossCommon(bat, states, model, relay, "sfx_bat", "jump");

        // No offset is set on ShootPoint here, unlike the wing points below.
        BossShooter<BatAttack>(bat, "batAttack", states, wingSlash, helper, Obj("ShootPoint", model).transform);

        var sweep = states.AddComponent<BatSweep>();
        Set(sweep, "projectilePrefab", sonicWave);
        Set(sweep, "shootAnimationEvent", helper);
        // The wing points mirror each other. BossPoint puts LeftWing at local x -1 turned -30° and
        // RightWing at x +1 turned +30°, so the two sonic waves fan out from the model's forward.
        Set(sweep, "shootingPoints", new[] { BossPoint("LeftWing", model, -30f), BossPoint("RightWing", model, 30f) });
        Set(sweep, "m_sfxThrowList", new[] { Clip("sfx_bat_screech") });
        Set(bat, "batSweep", sweep);

        var pattern = states.AddComponent<BatAttackPattern>();
        Set(pattern, "projectilePrefab", wingSlash);
        Set(pattern, "animEventBat", relay);
        Set(pattern, "shootAnimationEvent", helper);
        // The trails are made as children of the model so they move with it, and the pattern state
        // receives the TrailRenderer components rather than the objects that hold them.
        Set(pattern, "m_leftTrail", Obj("LeftTrail", model, typeof(TrailRenderer)).GetComponent<TrailRenderer>());
        Set(pattern, "m_rightTrail", Obj("RightTrail", model, typeof(TrailRenderer)).GetComponent<TrailRenderer>());
        Set(bat, "batAttackPattern", pattern);

        // Tiers are listed Easy, Normal, Hard. Easy draws from two patterns and Normal from all
        // three. Hard drops the plain BatAttack and keeps the sweep and the attack pattern.
        BossSelector(bat, states,
            new[] { BossPatternState.BatAttack, BossPatternState.BatSweep },
            new[] { BossPatternState.BatAttack, BossPatternState.BatSweep, BossPatternState.BatAttackPattern },
            new[] { BossPatternState.BatSweep, BossPatternState.BatAttackPattern });
        BossRegister(bat, EnemyType.Bat_N);
    }

    // ---- Gorilla ----

    private static void BuildGorilla()
    {
        // 30 health. The model carries AnimationEventGorilla as its relay.
        GameObject root = BossBody("Gorilla", EnemyType.Gorilla_N, 30, typeof(AnimationEventGorilla), out GameObject states, out GameObject model);
        var helper = model.GetComponent<AnimationEventHelper>();
        var relay = model.GetComponent<AnimationEventGorilla>();
        // There are two rocks: the plain one (radius 1) for single throws, and the wide, radiating
        // one (radius 1.5) that the pattern and instant states take as their pattern projectile.
        GameObject rock = BossProjectile<Projectile>("GorillaRock", 1f, "sfx_gorilla_throw");
        GameObject patternRock = BossProjectile<Projectile>("GorillaRockWide", 1.5f, "sfx_gorilla_radiate");
        // One warning-mark prefab, with a sprite child, serves all three throw states, which share
        // the same anchor.
        GameObject exclamation = Prefab("Exclamation");
        Obj("Sprite", exclamation, typeof(SpriteRenderer));
        Transform throwPoint = Obj("ThrowPoint", model).transform;
        // This offset is in the model's local space. BossBody scales the root by 2, so in the
        // world the hand sits 4 up and 1 forward of the pivot.
        throwPoint.localPosition = new Vector3(0f, 2f, 0.5f);
        Transform anchor = Obj("ExclamationAnchor", model).transform;

        var gorilla = root.AddComponent<Gorilla>();
        BossCommon(gorilla, states, model, relay, "sfx_gorilla", "gorillaJump");

        // PatrolBoss is the Gorilla's extra mover, added alongside the shared jump state. It uses
        // the same agent and relays.
        Set(gorilla, "patrolBoss", BossMover<PatrolBoss>(states, root.GetComponent<NavMeshAgent>(), relay, helper));

        // The three throws leave from the hand, after the warning mark over the head.
        var attack = BossShooter<GorillaAttack>(gorilla, "gorillaAttack", states, rock, helper, throwPoint, "throwingPoint");
        Set(attack, "exclamationAnchor", anchor);
        Set(attack, "exclamationMarker", exclamation);

        // The pattern state gets both rocks: the plain rock through BossShooter and the wide rock
        // as its pattern projectile. It also gets its own grunt sound.
        var pattern = BossShooter<GorillaAtkPattern>(gorilla, "gorillaAtkPattern", states, rock, helper, throwPoint, "throwingPoint");
        Set(pattern, "projectilePatternPrefab", patternRock);
        Set(pattern, "exclamationAnchor", anchor);
        Set(pattern, "exclamationMarker", exclamation);
        Set(pattern, "m_sfxThrows", new[] { Clip("sfx_gorilla_grunt") });

        var instant = BossShooter<GorillaInstantShoot>(gorilla, "gorillaInstantShoot", states, rock, helper, throwPoint, "throwingPoint");
        Set(instant, "projectilePatternPrefab", patternRock);
        Set(instant, "exclamationAnchor", anchor);
        Set(instant, "exclamationMarker", exclamation);

        // Easy only throws in a row. Normal and Hard draw from the same two patterns, so for the
        // Gorilla those two tiers hold the same list.
        BossSelector(gorilla, states,
            new[] { BossPatternState.ConsecutiveThrow },
            new[] { BossPatternState.ConsecutiveThrow, BossPatternState.PatternThrow },
            new[] { BossPatternState.ConsecutiveThrow, BossPatternState.PatternThrow });
        BossRegister(gorilla, EnemyType.Gorilla_N);
    }

    // ---- Toad ----

    private static void BuildToad()
    {
        // 30 health. The model carries AnimationEventToad.
        GameObject root = BossBody("Toad", EnemyType.Toad_N, 30, typeof(AnimationEventToad), out GameObject states, out GameObject model);
        var helper = model.GetComponent<AnimationEventHelper>();
        var relay = model.GetComponent<AnimationEventToad>();
        // One Bubble prefab is shared by the plain attack and the sweep.
        GameObject bubble = BossProjectile<Bubble>("Bubble", 1f, "sfx_toad_bubble");
        Transform mouth = Obj("Mouth", model).transform;
        // This becomes (0, 2, 2) from the pivot once the root's scale of 2 is applied. The same
        // point serves all three toad attacks.
        mouth.localPosition = new Vector3(0f, 1f, 1f);

        var toad = root.AddComponent<Toad>();
        BossCommon(toad, states, model, relay, "sfx_toad", "jump");

        BossShooter<ToadAttack>(toad, "toadAttack", states, bubble, helper, mouth);
        var sweep = BossShooter<ToadSweep>(toad, "toadSweep", states, bubble, helper, mouth);
        // The sweep is the only shooter with a sound of its own beyond the bubble's throw sound.
        Set(sweep, "m_sfx_sweep", Clip("sfx_toad_sweep"));

        // The tongue: a trigger that the tongue attack's keys switch on and off.
        GameObject tongue = Obj("Tongue", root, typeof(BoxCollider));
        // As a trigger, the tongue reports overlaps without blocking anything it passes through.
        tongue.GetComponent<BoxCollider>().isTrigger = true;
        tongue.AddComponent<Tongue>();
        // It is left inactive in the prefab, so the tongue touches nothing until the attack turns
        // it on.
        tongue.SetActive(false);
        GameObject lane = Prefab("TongueLaneIndicator", typeof(SpriteRenderer));
        var instant = states.AddComponent<ToadInstantAttack>();
        Set(instant, "toadAnimationEvent", relay);
        Set(instant, "shootAnimationEvent", helper);
        // After the tongue attack, the boss goes on to either idle or jump.
        Set(instant, "m_nextState", new[] { BossNextState.Idle, BossNextState.Jump });
        Set(instant, "m_attackPoint", mouth);
        Set(instant, "m_attackCollider", tongue);
        Set(instant, "m_sfx_tongue", Clip("sfx_toad_tongue"));
        // laneIndicator is a public field, so it is assigned directly instead of by name.
        instant.laneIndicator = lane.AddComponent<ChargerLaneIndicator>();
        Set(toad, "toadInstantAttack", instant);

        // The same tier lists as the Gorilla's: Easy only attacks, while Normal and Hard add the
        // sweep.
        BossSelector(toad, states,
            new[] { BossPatternState.ToadAttack },
            new[] { BossPatternState.ToadAttack, BossPatternState.SweepAttack },
            new[] { BossPatternState.ToadAttack, BossPatternState.SweepAttack });
        BossRegister(toad, EnemyType.Toad_N);
    }

    // ---- Warchief ----

    private static void BuildWarchief()
    {
        // 30 health. The model carries AnimationEventWarchief, whose staff sound is set just
        // below.
        GameObject root = BossBody("WarchiefShaman", EnemyType.WarchiefShaman_N, 30, typeof(AnimationEventWarchief), out GameObject states, out GameObject model);
        var helper = model.GetComponent<AnimationEventHelper>();
        var relay = model.GetComponent<AnimationEventWarchief>();
        Set(relay, "m_sfxStaff", Clip("sfx_warchief_staff"));
        var agent = root.GetComponent<NavMeshAgent>();
        // The orb feeds the plain attack and the spread. The MagicBall feeds only the homing
        // state.
        GameObject orb = BossProjectile<Projectile>("WarchiefOrb", 1f, "sfx_warchief_throw");
        GameObject magicBall = BossProjectile<MagicBall>("MagicBall", 1f, "sfx_warchief_magic");
        // One smoke prefab is shared by the intro, the summon and the teleport.
        GameObject smoke = Prefab("TeleportSmoke", typeof(ParticleSystem));
        Transform smokeRef = Obj("SmokeRef", model).transform;
        // One unit up from the model's pivot (two in the world after the root's scale). The summon
        // and the teleport share this point for their smoke.
        smokeRef.localPosition = new Vector3(0f, 1f, 0f);
        Transform staff = Obj("Staff", model).transform;
        // The staff tip is both the shooting point of the three shooters and the target the
        // summon's particles fly to.
        staff.localPosition = new Vector3(0.5f, 2f, 0.5f);

        var warchief = root.AddComponent<WarchiefShaman>();
        // A null sfx makes BossCommon skip its plain Intro; the WarchiefIntro below fills the
        // "intro" field instead. The Warchief's jump state is kept in "move".
        BossCommon(warchief, states, model, relay, null, "move");

        var intro = states.AddComponent<WarchiefIntro>();
        Set(intro, "agent", agent);
        Set(intro, "m_sfxIntro", Clip("sfx_warchief_intro"));
        Set(intro, "m_sfxTaunt", Clip("sfx_warchief_taunt"));
        Set(intro, "m_smokePrefab", smoke);
        // He rises out of the smoke at his feet; teleports and summons wrap him in it.
        Set(intro, "m_smokeRef", Obj("IntroSmokeRef", model).transform);
        Set(intro, "animationEventHelper", helper);
        Set(intro, "bossAnimationEvent", relay);
        Set(warchief, "intro", intro);

        BossShooter<WarchiefAttack>(warchief, "warchiefAttack", states, orb, helper, staff);
        BossShooter<WarchiefSpread>(warchief, "warchiefSpread", states, orb, helper, staff);
        BossShooter<WarchiefHoming>(warchief, "warchiefHoming", states, magicBall, helper, staff);

        GameObject barrier = Obj("Barrier", root, typeof(MeshRenderer));
        // The barrier starts inactive, and only the summon state holds a reference to it.
        barrier.SetActive(false);
        GameObject spark = Prefab("SummonParticle", typeof(ParticleSystem));
        var absorb = spark.AddComponent<ParticleAbsorb>();
        var summon = states.AddComponent<WarchiefSummon>();
        Set(summon, "m_summonEvent", helper);
        Set(summon, "m_bossEvent", relay);
        Set(summon, "m_barrier", barrier);
        // Reading MinionPoll triggers LoadRunData if the run data hasn't been loaded for the
        // current Prefabs yet.
        Set(summon, "m_minionDataPoll", MinionPoll);
        Set(summon, "m_particleTarget", staff);
        Set(summon, "m_particleBoom", Prefab("SummonBoom", typeof(ParticleSystem)));
        Set(summon, "m_particleSpawn", absorb);
        Set(summon, "m_particleAbsorb", absorb);
        Set(summon, "m_smokePrefab", smoke);
        Set(summon, "m_smokeRef", smokeRef);
        Set(warchief, "warchiefSummon", summon);

        // The teleport is built like the jump state (agent and both relays), with its own vanish
        // and appear sounds and the shared smoke.
        var teleport = BossMover<WarchiefTeleport>(states, agent, relay, helper);
        Set(teleport, "m_sfxMove", Clip("sfx_warchief_vanish"));
        Set(teleport, "m_sfxLand", Clip("sfx_warchief_appear"));
        Set(teleport, "m_smokePrefab", smoke);
        Set(teleport, "m_smokeRef", smokeRef);
        Set(warchief, "warchiefTeleport", teleport);

        // The summon is listed twice: each teleport takes one out of the draw (WarchiefPatternSelector).
        var patterns = states.AddComponent<WarchiefPatternSelector>();
        // Short local names for the two patterns that every tier repeats.
        const BossPatternState shoot = BossPatternState.WarchiefAttack, call = BossPatternState.SummonMinion;
        // Easy has only the shot and two summons. Normal adds the scatter, and Hard adds both
        // scatter and homing.
        BossTier(patterns, GameDifficulty.Easy, shoot, call, call);
        BossTier(patterns, GameDifficulty.Normal, shoot, BossPatternState.WarchiefScatter, call, call);
        BossTier(patterns, GameDifficulty.Hard, shoot, BossPatternState.WarchiefScatter, BossPatternState.WarchiefHoming, call, call);
        Set(warchief, "warchiefPatternSelector", patterns);
        Set(warchief, "bossPatternSelector", states.AddComponent<BossPatternSelector>());
        BossRegister(warchief, EnemyType.WarchiefShaman_N);
    }

    // ---- Shared parts ----

    /// <summary>
    /// A boss's body: collider, agent, health and stats on the root; its model "Boss" with the animator (its
    /// "Damaged" state's receiver) and the animation-event relays; an empty "States" child for its states; both root
    /// and model on the "Enemy" clock.
    /// </summary>
    private static GameObject BossBody(string name, EnemyType type, int hp, Type relay, out GameObject states, out GameObject model)
    {
        // The box collider, agent, health and stats all sit on the root. The model is a child, so
        // anything placed on the model moves with the root.
        GameObject root = Prefab(name, typeof(BoxCollider), typeof(NavMeshAgent), typeof(Health), typeof(Stats));
        root.layer = EnemyLayer;
        // This scales the whole boss, model and points included. Every local offset set on the
        // model afterwards lands twice as far out in world space.
        root.transform.localScale = new Vector3(2f, 2f, 2f);
        var health = root.GetComponent<Health>();
        health.Max = hp;
        // The boss starts at full health: the maximum and the current value are both set to hp.
        health.Current = hp;
        // The death clip's name comes from the prefab name, lower-cased: "WarchiefShaman" gives
        // "sfx_warchiefshaman_death".
        Set(health, "m_sfxDeath", new[] { Clip("sfx_" + name.ToLowerInvariant() + "_death") });
        var stats = root.GetComponent<Stats>();
        // Idle lasts between 2 and 3, and each kill is worth 50 bounty points; every boss gets the
        // same values.
        stats.idleMinTime = 2f;
        stats.idleMaxTime = 3f;
        stats.bountyPoints = 50;
        // The relay type passed in is added as a component here, which is why the Build methods
        // can then fetch it from the model by its concrete type.
        model = Obj("Boss", root, typeof(Animator), typeof(AnimationEventHelper), relay);
        var damaged = ScriptableObject.CreateInstance<StateMachineEventReceiver>();
        damaged.name = "Damaged";
        // The receiver is keyed to the Animator state "Damaged" through its stateName field; the
        // asset's own name is only a label.
        Set(damaged, "stateName", "Damaged");
        model.GetComponent<Animator>().behaviours.Add(damaged);
        states = Obj("States", root);
        // Both the root and the model are put on the enemy clock, so the agent-driven root and the
        // animated model follow the same time.
        OnEnemyClock(root);
        OnEnemyClock(model);
        return root;
    }

    /// <summary>
    /// The states every boss has (idle, jump, damaged, death; the plain intro when sfx names its sounds) and the
    /// Enemy's references.
    /// </summary>
    private static void BossCommon(Enemy boss, GameObject states, GameObject model, AnimationEventBoss relay, string sfx, string jumpField)
    {
        // The root is the enemy's own object, so its agent and health come from the components
        // BossBody added there.
        GameObject root = boss.gameObject;
        var agent = root.GetComponent<NavMeshAgent>();
        var helper = model.GetComponent<AnimationEventHelper>();
        Set(boss, "health", root.GetComponent<Health>());
        Set(boss, "agent", agent);
        Set(boss, "animator", model.GetComponent<Animator>());
        Set(boss, "buffParent", Obj("Buffs", root).transform);
        // Every boss shares the single hit effect that BossHitEffect caches.
        Set(boss, "hitPrefab", BossHitEffect());
        // If Prefabs has no "ScorePopup" child yet, the ?. leaves the field null instead of
        // throwing.
        Set(boss, "m_scoreObj", Prefabs.transform.Find("ScorePopup")?.gameObject);
        if (sfx != null)
        {
            var intro = states.AddComponent<Intro>();
            Set(intro, "agent", agent);
            Set(intro, "introAnimationEvent", helper);
            Set(intro, "bossAnimationEvent", relay);
            // The sound names are built from the prefix: "sfx_toad" gives "sfx_toad_intro" and
            // "sfx_toad_taunt".
            Set(intro, "m_sfxIntro", Clip(sfx + "_intro"));
            Set(intro, "m_sfxTaunt", Clip(sfx + "_taunt"));
            Set(boss, "intro", intro);
        }
        Set(boss, "idle", states.AddComponent<IdleBoss>());
        // Every boss gets the same jump and land sounds; only the field that holds the state
        // differs.
        var jump = BossMover<JumpBoss>(states, agent, relay, helper);
        Set(jump, "m_sfxMove", Clip("sfx_boss_jump"));
        Set(jump, "m_sfxLand", Clip("sfx_boss_land"));
        Set(boss, jumpField, jump);
        Set(boss, "damagedBoss", states.AddComponent<DamagedBoss>());
        Set(boss, "death", states.AddComponent<Death>());
    }

    /// <summary>A state that moves the boss: its agent and the relays of its move's keys.</summary>
    private static T BossMover<T>(GameObject states, NavMeshAgent agent, AnimationEventBoss relay, AnimationEventHelper helper) where T : State
    {
        // The agent and both relays go into fields whose names every mover type must have, since
        // they are passed as strings.
        var state = states.AddComponent<T>();
        Set(state, "agent", agent);
        Set(state, "animEventBoss", relay);
        Set(state, "animEventComplete", helper);
        return state;
    }

    /// <summary>A state that shoots the projectile from the point on the shoot key; the boss's field holds it.</summary>
    private static T BossShooter<T>(Enemy boss, string field, GameObject states, GameObject projectile, AnimationEventHelper helper,
        Transform point, string pointField = "shootingPoint") where T : State
    {
        var state = states.AddComponent<T>();
        Set(state, "projectilePrefab", projectile);
        Set(state, "shootAnimationEvent", helper);
        // pointField defaults to "shootingPoint"; the Gorilla passes "throwingPoint".
        Set(state, pointField, point);
        // The state is also stored on the boss under the given field name, so callers that don't
        // need the state can ignore the return value.
        Set(boss, field, state);
        return state;
    }

    /// <summary>A thrown or fired boss projectile: a trigger with a body (moved by hand where the class says so).</summary>
    private static GameObject BossProjectile<T>(string name, float radius, string sfx) where T : Projectile
    {
        GameObject go = Prefab(name, typeof(SphereCollider), typeof(Rigidbody));
        // The sphere is a trigger, so a projectile reports hits without bouncing off what it
        // touches.
        go.GetComponent<SphereCollider>().isTrigger = true;
        var projectile = go.AddComponent<T>();
        // radius is set on the Projectile component, apart from the collider's own radius, which
        // is left at its default here.
        projectile.radius = radius;
        // The throw sound goes in as a one-element array, matching the array field the projectile
        // expects.
        Set(projectile, "m_sfxThrow", new[] { Clip(sfx) });
        return go;
    }

    /// <summary>
    /// The single hit-effect prefab that every boss receives.
    /// </summary>
    private static GameObject s_bossHitEffect;

    /// <summary>The spark a hit on a boss leaves, gone after a second.</summary>
    private static GameObject BossHitEffect()
    {
        // Unity's == null is also true for a destroyed object, so the effect is rebuilt if the
        // cached one has been destroyed.
        if (s_bossHitEffect == null)
        {
            s_bossHitEffect = Prefab("BossHitEffect", typeof(ParticleSystem), typeof(DestroyObject));
        }
        return s_bossHitEffect;
    }

    /// <summary>A point on the model turned by yaw degrees, for shots that leave along its forward.</summary>
    private static Transform BossPoint(string name, GameObject parent, float yaw)
    {
        Transform t = Obj(name, parent).transform;
        // The sign of yaw picks the side: -30 gives (-1, 1, 0.5) and 30 gives (1, 1, 0.5). A yaw
        // of 0 counts as the right side.
        t.localPosition = new Vector3(yaw < 0 ? -1f : 1f, 1f, 0.5f);
        t.localRotation = Quaternion.Euler(0f, yaw, 0f);
        return t;
    }

    /// <summary>Adds a difficulty tier to a pattern selector's list (its tier class is private: built from JSON as the scene file holds it).</summary>
    private static void BossTier(State selector, GameDifficulty difficulty, params BossPatternState[] patterns)
    {
        // The selector must already hold a non-null patternTier list; this method only appends to
        // it.
        var field = selector.GetType().GetField("patternTier", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        var tiers = (IList)field.GetValue(selector);
        // For the Warchief's Easy tier this builds {"name":"Easy","difficultyLevel":<Easy's
        // number>,"bossPatternBehaviour":[<shot>,<summon>,<summon>]}, with every enum written as
        // its integer, the way JsonUtility stores enums.
        string json = "{\"name\":\"" + difficulty + "\",\"difficultyLevel\":" + (int)difficulty
            + ",\"bossPatternBehaviour\":[" + string.Join(",", patterns.Select(p => ((int)p).ToString())) + "]}";
        // The tier's element type is taken from the list's generic argument, then filled by
        // JsonUtility and appended.
        tiers.Add(JsonUtility.FromJson(json, field.FieldType.GetGenericArguments()[0]));
    }

    /// <summary>The boss's pattern selector with its patterns for each difficulty.</summary>
    private static void BossSelector(Enemy boss, GameObject states, BossPatternState[] easy, BossPatternState[] normal, BossPatternState[] hard)
    {
        // Each call adds a new BossPatternSelector component to "States" and fills it with exactly
        // three tiers, in the order Easy, Normal, Hard.
        var selector = states.AddComponent<BossPatternSelector>();
        BossTier(selector, GameDifficulty.Easy, easy);
        BossTier(selector, GameDifficulty.Normal, normal);
        BossTier(selector, GameDifficulty.Hard, hard);
        Set(boss, "bossPatternSelector", selector);
    }

    /// <summary>Names the boss's type, puts the shots of its states on the enemies' projectile layer and registers it.</summary>
    private static void BossRegister(Enemy boss, EnemyType type)
    {
        // Only the direct child "States" is searched, and GetComponents returns every State
        // subclass on it, shooters and movers alike.
        foreach (State state in boss.transform.Find("States").GetComponents<State>())
        {
            var layer = state.GetType().GetField("projectileLayer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // States without a projectileLayer field get a null FieldInfo and are skipped by the
            // ?.
            layer?.SetValue(state, EnemyProjectileLayer);
        }
        // The stat takes the prefab's object name, so the Gorilla's is "Gorilla".
        boss.EnemyStat.name = boss.gameObject.name;
        boss.EnemyStat.enemyType = type;
        boss.EnemyStat.enemyCategory = EnemyCategory.Boss;
        // This overwrites any prefab already stored for the type, so the last registration wins.
        EnemyPrefabs[type] = boss;
    }
}
