/*
 * The tests drive boss fights frame by frame while standing in for the boss's animator. StartBoss
 * must run first in each test, since it sets m_boss, which every other helper reads. Play watches
 * the animator for a set trigger from s_clips, queues that clip's event names in m_keys and sends
 * them in turn, recording states, triggers and clones in m_seen and state entries in m_entries.
 * Spear and KillWithSpears build hits on top of Play. The tests wait on done predicates over this
 * record and then assert on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss fights (J24-J27): a returning player starts a run with the spawner's debug switch on (isDebugBoss and
/// the boss to test, as set in the scene), so the first level is that boss's stage. The boss's animator plays its
/// clips as the engine would: each trigger its states set plays that clip's animation events on "Boss".
/// </summary>
public class BossTests : GameTest
{
    /// <summary>The animation events of the bosses' clips, by the trigger that plays the clip.</summary>
    private static readonly Dictionary<string, string[]> s_clips = new Dictionary<string, string[]>
    {
        { "IsJumping", new[] { "OnStartAnimKey", "OnJumping", "OnLand", "OnShockwave", "OnStompEffect", "OnCompleteAnimKey" } },
        { "ShootAttack", new[] { "OnStartAnimKey", "OnPrepareShoot", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "SweepAttack", new[] { "OnPrepareShoot", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "IsIntroPattern", new[] { "OnIntro" } },
        { "TriggerPattern", new[] { "OnStartAnimKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "ThrowSpear", new[] { "OnStartAnimKey", "OnPrepareShoot", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "ThrowRapid", new[] { "OnPrepareShoot", "OnStartAnimKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "InstantAttack", new[] { "OnPrepareShoot", "frames 30", "OnInstant", "OnInstantComplete" } },
        { "Teleport", new[] { "OnStartAnimKey", "OnEffect", "OnTeleporting", "OnLand", "OnCompleteAnimKey" } },
        { "Summon", new[] { "OnEffect", "OnJumping", "OnLand", "OnAnimationKey" } },
        { "SummonWOTele", new[] { "OnAnimationKey" } },
        { "SummonDown", new[] { "OnJumping" } },
        { "SummonCharger", new[] { "OnSummonCharger" } },
    };

    /// <summary>
    /// Everything Play has observed: state type names, the triggers it consumed, "Damaged" and the
    /// names of objects ending in "(Clone)". It is never cleared within a test, so a later wait
    /// also sees what came earlier.
    /// </summary>
    private readonly HashSet<string> m_seen = new HashSet<string>();
    /// <summary>
    /// While this queue holds keys, no new trigger is read, so two clips never overlap. An entry
    /// that starts with "frames" (InstantAttack's pause) is run as it stands instead of being sent
    /// to Boss.
    /// </summary>
    private readonly Queue<string> m_keys = new Queue<string>();
    /// <summary>How many times the boss entered each state, and the state it is in.</summary>
    private readonly Dictionary<string, int> m_entries = new Dictionary<string, int>();
    /// <summary>
    /// The state type name from the previous frame Play looked at. A different name counts as a
    /// fresh entry in m_entries.
    /// </summary>
    private string m_state;
    /// <summary>
    /// Play stops once this compares equal to null, which the bat test expects after the boss's
    /// death.
    /// </summary>
    private Enemy m_boss;

    /// <summary>
    /// Starts a run on the boss's stage (with hp, the boss built with that much health); the difficulty cheat key
    /// (KeypadPlus) raises it before the boss's first choice.
    /// </summary>
    private void StartBoss(EnemyType type, GameDifficulty difficulty = GameDifficulty.Easy, int hp = 0)
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200");
        // These are set by field name after the title taps and before StartBtn, so the run's first
        // level spawns the chosen boss.
        GameScene.Set(EnemySpawner.Instance, "isDebugBoss", true);
        GameScene.Set(EnemySpawner.Instance, "m_testBoss", GameScene.EnemyPrefabs[type]);
        if (hp > 0)
        {
            // This changes the prefab itself, before the boss is spawned from it. The chained
            // assignment gives Current and Max the same value, and hp 0 leaves the prefab's own
            // health.
            GameScene.EnemyPrefabs[type].Health.Max = GameScene.EnemyPrefabs[type].Health.Current = hp;
        }
        Run("tap StartBtn", "frames 150");
        // The key is pressed once per unit of the difficulty enum's integer value.
        for (int i = 0; i < (int)difficulty; i++)
        {
            Run("key KeypadPlus");
        }
        // Its intro clip plays as it appears.
        m_boss = EnemySpawner.Instance.CurBoss;
        m_boss.Animator.gameObject.SendMessage("OnShowBossHP", 1);
        // Only the warchief's intro goes on past the taunt into an effect, jump and landing.
        string[] intro = m_boss is WarchiefShaman ? new[] { "OnIntro", "OnTaunt", "OnEffect", "OnJumping", "OnLand", "OnCompleteAnimKey" } : new[] { "OnIntro", "OnTaunt" };
        Run(intro.Select(key => "send Boss " + key).ToArray());
    }

    /// <summary>
    /// Runs frames with the boss's animator playing (a clip's events four frames apart), until done says so or the
    /// frames run out; notes the states, clips and clones seen.
    /// </summary>
    private void Play(int frames, Func<bool> done = null)
    {
        // The done predicate is checked before every frame, so a condition that already holds runs
        // no frame at all. A null predicate counts as false.
        for (int f = 0; f < frames && m_boss != null && !(done?.Invoke() ?? false); f++)
        {
            string state = StateOf(m_boss).GetType().Name;
            // Entries are counted only when the state changes between the frames Play looks at.
            // For example, IdleBoss, then BatAttack, then IdleBoss gives IdleBoss 2 and BatAttack
            // 1, while a state entered and left inside a single Run goes uncounted.
            if (m_seen.Add(state) || state != m_state)
            {
                m_entries[state] = m_entries.GetValueOrDefault(state) + 1;
                m_state = state;
            }
            Animator animator = m_boss.Animator;
            // This takes the first trigger in s_clips that the animator has set, and reads one
            // only after the previous clip's keys are all sent.
            string trigger = m_keys.Count == 0 ? s_clips.Keys.FirstOrDefault(animator.GetBool) : null;
            if (trigger != null)
            {
                // The trigger is reset before its keys are queued, so the same clip is not read
                // again when the queue runs dry.
                animator.ResetTrigger(trigger);
                m_seen.Add(trigger);
                s_clips[trigger].ToList().ForEach(m_keys.Enqueue);
            }
            // A key is sent on every fourth loop pass, counted from 0 within each Play call. The
            // passes between them each advance one host frame, so a six-key clip spans about 21
            // loop passes.
            if (m_keys.Count > 0 && f % 4 == 0)
            {
                string key = m_keys.Dequeue();
                Run(key.StartsWith("frames") ? key : "send Boss " + key);
                // Clone names are recorded right after each key, so projectiles that a key spawns
                // are caught even if they are gone before the next check.
                m_seen.UnionWith(EngineHost.AllObjects(true).Select(o => o.name).Where(n => n.EndsWith("(Clone)")));
                continue;
            }
            // This is checked only on passes that send no key, so a pending clip delays the
            // flinch's exit.
            if (animator.GetBool("Damaged"))
            {
                // The Damaged state plays and is left.
                animator.ResetTrigger("Damaged");
                m_seen.Add("Damaged");
                Run("state Boss Damaged exit");
                continue;
            }
            // This is the pass's one plain frame; the key and Damaged branches above skip it
            // through continue.
            m_host.Frames(1);
        }
    }

    /// <summary>A spear thrown at an enemy (a touch on the ground under it), landing on it while the fight goes on.</summary>
    private void Spear(Enemy target = null)
    {
        // With no target, the spear goes at the boss.
        target = target ?? m_boss;
        // The throw is a touch on the ground under the target, then the player's throw key.
        Run(Touch(target.transform.position), "send PlayerModel OnAnimationKey");
        // The fight goes on for 29 frames of the spear's flight.
        Play(29);
        // The hit is delivered directly, so it lands whatever the spear's flight did.
        ThrownSpear.SendMessage("OnCollisionEnter", target.GetComponent<Collider>());
        m_host.Frames(1);
    }

    /// <summary>The warchief's summoned minions still alive.</summary>
    private static Enemy[] Minions() => EnemySpawner.Instance.SpawnedEnemiesInTile.Where(e => e != null && e.Health.IsAlive && (e.EnemyStat.enemyType == EnemyType.LFT_L || e.EnemyStat.enemyType == EnemyType.Charger_H)).ToArray();

    /// <summary>Spears until the boss is dead (first the minions that shield it).</summary>
    private void KillWithSpears()
    {
        // The loop is capped at 200 spears so that a fight that never ends fails the assertions
        // instead of hanging. When no minion is left, FirstOrDefault gives null and Spear aims at
        // the boss.
        for (int i = 0; i < 200 && m_boss.Health.IsAlive; i++)
        {
            Spear(Minions().FirstOrDefault());
        }
    }

    /// <summary>
    /// For example, Boss("1_bat") gives "placeholder_achievement_kill_1_bat".
    /// </summary>
    private static string Boss(string ending) => "placeholder_achievement_kill_" + ending;

    [Fact]
    public void BatFightsWithItsThreePatternsAndDiesToSpears()
    {
        StartBoss(EnemyType.Bat_N, GameDifficulty.Normal);
        Assert.Contains("BossBarCount=2", m_host.Screen());

        // This waits up to 4000 frames until all four states have been seen, then checks the idle
        // state and both projectiles as well.
        Play(4000, () => m_seen.IsSupersetOf(new[] { "BatAttack", "BatSweep", "BatAttackPattern", "JumpBoss" }));
        Assert.Empty(new[] { "IdleBoss", "BatAttack", "BatSweep", "BatAttackPattern", "JumpBoss", "WingSlash(Clone)", "SonicWave(Clone)" }.Except(m_seen));

        KillWithSpears();
        Assert.False(m_boss.Health.IsAlive);
        Assert.DoesNotContain("BossBarCount", m_host.Screen());
        // The frames after the kill let the death play out until m_boss compares null.
        Play(300);
        Assert.True(m_boss == null);
        Assert.Equal(1, Progress(Boss("1_bat")));
        // Only spears are used in this fight, so the spear-only achievement is expected alongside
        // the kill.
        Assert.Equal(1, Progress(Boss("bat_using_spear_only")));
        Assert.True(Host.Find("NextLevelPointer").activeSelf);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Theory]
    [InlineData(EnemyType.Bat_N, typeof(BatSweep))]
    [InlineData(EnemyType.Toad_N, typeof(ToadSweep))]
    public void ABossSweepsAgainWhileItsShotsAreShortOfItsCount(EnemyType type, Type sweep)
    {
        StartBoss(type, GameDifficulty.Normal);
        // This waits for the sweep trigger but leaves the clip to be played by hand below.
        Play(4000, () => m_boss.Animator.GetBool("SweepAttack"));

        // A sweep whose clip has one shot key: fewer shots than the sweeps' count.
        m_boss.Animator.ResetTrigger("SweepAttack");
        // The clip is played with a single OnAnimationKey where SweepAttack lists four.
        Run("send Boss OnPrepareShoot", "frames 3", "send Boss OnAnimationKey", "frames 3", "send Boss OnCompleteAnimKey");
        // Play takes over the animator again, and the test passes once the boss leaves the sweep
        // state within 300 frames.
        Play(300, () => StateOf(m_boss).GetType() != sweep);
        Assert.NotEqual(sweep, StateOf(m_boss).GetType());
    }

    [Fact]
    public void ABossWithHealthPastItsLastWholeBarTakesEveryHitToItsDeath()
    {
        // On Easy, with 25 health, the boss still shows two bars.
        StartBoss(EnemyType.Bat_N, hp: 25);
        Assert.Contains("BossBarCount=2", m_host.Screen());
        KillWithSpears();
        Assert.False(m_boss.Health.IsAlive);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void GorillaThrowsAtThePatternTilesThenAtOnceOnHardAndItsLandingBreaksCovers()
    {
        StartBoss(EnemyType.Gorilla_N, GameDifficulty.Hard);
        var pattern = m_boss.GetComponentInChildren<GorillaAtkPattern>();
        // Only x and z are compared, so the heights of the markers and tiles do not matter.
        var tiles = TileMgr.Instance.CurrentTile.GetPoints().BossHitPattern.GetComponentsInChildren<Transform>().Select(t => (t.position.x, t.position.z)).ToList();
        // This picks the projectile markers whose projector material is named "RedWide".
        Func<ProjectileMarker[]> wide = () => UnityEngine.Object.FindObjectsOfType<ProjectileMarker>().Where(m => m.GetComponent<Projector>().material.name == "RedWide").ToArray();

        Play(3000, () => wide().Length > 0);
        Assert.All(wide(), m => Assert.Contains((m.transform.position.x, m.transform.position.z), tiles));
        Play(3000, () => StateOf(m_boss).GetType().Name == "GorillaInstantShoot");
        Play(50);
        // A few frames after the instant shot, no next pattern state is pending.
        Assert.Equal(BossNextState.Null, pattern.PatternNext);

        // Each pattern throw aims at a fresh pattern, whatever its length.
        int covers = GameObject.FindGameObjectsWithTag("EnemyCovers").Length;
        // This waits for a broken cover, a GorillaAttack and at least three pattern entries
        // together.
        Play(6000, () => GameObject.FindGameObjectsWithTag("EnemyCovers").Length < covers && m_seen.Contains("GorillaAttack") && m_entries["GorillaAtkPattern"] >= 3);
        Assert.Empty(new[] { "GorillaAtkPattern", "GorillaInstantShoot", "GorillaAttack", "JumpBoss", "GorillaRockWide(Clone)", "GorillaRock(Clone)" }.Except(m_seen));
        Assert.True(GameObject.FindGameObjectsWithTag("EnemyCovers").Length < covers);

        KillWithSpears();
        Play(300);
        Assert.Equal(1, Progress(Boss("1_gorilla")));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ToadBlowsBubblesSweepsAndLashesItsTongueAlongAWarnedLane()
    {
        StartBoss(EnemyType.Toad_N, GameDifficulty.Hard);
        // The tongue's sound effect marks the start of the lash.
        Func<bool> tongueSound = () => AudioMgr.Instance.AudioSources.Any(a => a.clip != null && a.clip.name == "sfx_toad_tongue");

        Play(3000, tongueSound);
        Play(100, () => Host.Find("Toad(Clone)").transform.Find("Tongue").gameObject.activeSelf);
        // The player is hit by a trigger on the Tongue child.
        Run("send Tongue OnTriggerEnter Player(Clone)");
        // The player's health is 2 after the lash.
        Assert.Equal(2, GameController.Instance.Player.GetComponent<Health>().Current);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ChargerLaneIndicator>());

        Play(4000, () => m_seen.IsSupersetOf(new[] { "ToadAttack", "ToadSweep", "JumpBoss" }));
        Assert.Empty(new[] { "ToadSweep", "ToadAttack", "ToadInstantAttack", "JumpBoss", "Bubble(Clone)" }.Except(m_seen));

        KillWithSpears();
        Play(300);
        Assert.Equal(1, Progress(Boss("1_toad")));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ToadFlinchesAtTheTenthSpearWhenIdleAndJumpsAway()
    {
        StartBoss(EnemyType.Toad_N);
        // Ten spears are thrown back to back, each with its 29 frames of play.
        for (int i = 0; i < 10; i++)
        {
            Spear();
        }
        Play(1000, () => m_seen.Contains("Damaged"));
        Assert.Contains("DamagedBoss", m_seen);
        Assert.Equal("JumpBoss", StateOf(m_boss).GetType().Name);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ToadStillJumpsWhenItsFlinchEndsJustAfterItsLastBubble()
    {
        StartBoss(EnemyType.Toad_N);
        for (int i = 0; i < 10; i++)
        {
            Spear();
        }
        // The flinch clip plays on while the toad, stuck, blows its five bubbles; it ends just after.
        for (int i = 0; i < 1000 && m_boss.ShotFired < 5; i++)
        {
            if (m_boss.Animator.GetBool("ShootAttack"))
            {
                m_boss.Animator.ResetTrigger("ShootAttack");
                Run("send Boss OnStartAnimKey", "send Boss OnPrepareShoot", "send Boss OnAnimationKey", "send Boss OnCompleteAnimKey");
            }
            m_host.Frames(1);
        }
        // The flinch ends only now, right after the fifth bubble.
        Run("state Boss Damaged exit");
        Play(300, () => !(StateOf(m_boss) is JumpBoss));
        Assert.IsType<IdleBoss>(StateOf(m_boss));
    }

    private GameObject[] Smokes() => EngineHost.AllObjects(true).Where(o => o.name == "TeleportSmoke(Clone)").ToArray();

    [Fact]
    public void WarchiefSummonsBehindABarrierTeleportsAndHisDeathFreesTheCompanion()
    {
        StartBoss(EnemyType.WarchiefShaman_N, GameDifficulty.Hard);
        int cleared = 0;
        // This counts how many times BossDefeated fires, expected exactly once.
        EnemySpawner.Instance.BossDefeated += () => cleared++;
        Transform smoke = m_boss.transform.Find("Boss/SmokeRef");

        // The summon: smoke, sparks to the cells, minions behind his barrier; chargers on Hard.
        Play(4000, () => m_seen.Contains("Summon") && Smokes().Length > 0);
        // Every smoke stands at the boss's SmokeRef.
        Assert.All(Smokes(), s => Assert.Equal(smoke.position, s.transform.position));
        Play(600, () => m_boss.transform.Find("Barrier").gameObject.activeSelf && Minions().Any(e => e.EnemyStat.enemyType == EnemyType.Charger_H));
        Assert.True(m_boss.Health.Invulnerable);
        Assert.Contains(Minions(), e => e.EnemyStat.enemyType == EnemyType.Charger_H);
        Assert.Contains(Minions(), e => e.EnemyStat.enemyType == EnemyType.LFT_L);
        // Up to 50 spears, one at a time, go at the first live minion until none is left.
        for (int i = 0; i < 50 && Minions().Length > 0; i++)
        {
            Spear(Minions()[0]);
        }
        Play(50);
        Assert.False(m_boss.transform.Find("Barrier").gameObject.activeSelf);
        Assert.False(m_boss.Health.Invulnerable);

        // A teleport lands with its sound.
        Func<bool> landed = () => AudioMgr.Instance.AudioSources.Any(a => a.clip != null && a.clip.name == "sfx_warchief_appear");
        Play(4000, landed);
        Assert.True(landed());

        // His death clears the stage once, opens the temple door and frees the companion behind it.
        KillWithSpears();
        Play(300);
        // Extra frames give the door and the companion time after the death.
        Run("frames 500");
        Assert.Equal(1, cleared);
        Assert.True(Host.Find("MsgThank").activeSelf);
        Assert.Equal(1, Progress(Boss("1_warchief_shaman")));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void WarchiefMinionsOnTheirWayStayTikisWhenHeCallsChargers()
    {
        StartBoss(EnemyType.WarchiefShaman_N, GameDifficulty.Hard);
        // These are the cells marked for incoming minions.
        Func<GameObject[]> cells = () => EngineHost.AllObjects(true).Where(o => o.name == "SpawnMinion").ToArray();
        Play(4000, () => cells().Length > 0);
        int called = cells().Length;

        Play(600, () => m_seen.Contains("SummonCharger"));
        Play(150);
        // Each called cell yields a tiki (LFT_L), even after the charger call.
        Assert.Equal(called, EnemySpawner.Instance.SpawnedEnemiesInTile.Count(e => e.EnemyStat.enemyType == EnemyType.LFT_L));
    }

    [Fact]
    public void WarchiefSummonsNoMoreOnceTwoTeleportsHaveTakenBothSummonsOut()
    {
        StartBoss(EnemyType.WarchiefShaman_N);
        // A state that was never entered counts as 0.
        Func<string, int> entries = state => m_entries.GetValueOrDefault(state);
        // This runs up to 300 rounds of 50 frames, spearing one minion per round, until two
        // teleports have been entered.
        for (int i = 0; i < 300 && entries("WarchiefTeleport") < 2; i++)
        {
            Play(50);
            if (Minions().Length > 0)
            {
                Spear(Minions()[0]);
            }
        }
        int summons = entries("WarchiefSummon"), attacks = entries("WarchiefAttack");
        Play(6000, () => entries("WarchiefAttack") >= attacks + 6);
        // After six more attacks, the summon count has not moved.
        Assert.True(entries("WarchiefAttack") >= attacks + 6);
        Assert.Equal(summons, entries("WarchiefSummon"));
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
