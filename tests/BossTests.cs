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
        { "IsJumping", new[] { "OnStartAnimKey", "OnJumping", "OnLand", "OnStompEffect", "OnCompleteAnimKey" } },
        { "ShootAttack", new[] { "OnStartAnimKey", "OnPrepareShoot", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "SweepAttack", new[] { "OnPrepareShoot", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "IsIntroPattern", new[] { "OnIntro" } },
        { "TriggerPattern", new[] { "OnStartAnimKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "ThrowSpear", new[] { "OnStartAnimKey", "OnPrepareShoot", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "ThrowRapid", new[] { "OnPrepareShoot", "OnStartAnimKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnAnimationKey", "OnCompleteAnimKey" } },
        { "InstantAttack", new[] { "OnPrepareShoot", "OnInstant", "OnInstantComplete" } },
        { "Teleport", new[] { "OnStartAnimKey", "OnEffect", "OnTeleporting", "OnLand", "OnCompleteAnimKey" } },
        { "Summon", new[] { "OnEffect", "OnJumping", "OnLand", "OnAnimationKey" } },
        { "SummonWOTele", new[] { "OnAnimationKey" } },
        { "SummonDown", new[] { "OnJumping" } },
        { "SummonCharger", new[] { "OnSummonCharger" } },
    };

    private readonly HashSet<string> m_seen = new HashSet<string>();
    private Enemy m_boss;

    private static string StateOf(Enemy boss) => ((StateMachine)typeof(Enemy).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(boss)).CurrentState.GetType().Name;

    /// <summary>Starts a run on the boss's stage; the difficulty cheat key (KeypadPlus) raises it before the boss's first choice.</summary>
    private void StartBoss(EnemyType type, GameDifficulty difficulty = GameDifficulty.Easy)
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200");
        GameScene.Set(EnemySpawner.Instance, "isDebugBoss", true);
        GameScene.Set(EnemySpawner.Instance, "m_testBoss", GameScene.EnemyPrefabs[type]);
        Run("tap StartBtn", "frames 150");
        for (int i = 0; i < (int)difficulty; i++)
        {
            Run("key KeypadPlus");
        }
        m_boss = EnemySpawner.Instance.CurBoss;
        // Its intro clip plays as it appears.
        m_boss.Animator.gameObject.SendMessage("OnShowBossHP", 1);
        string[] intro = m_boss is WarchiefShaman ? new[] { "OnIntro", "OnTaunt", "OnEffect", "OnJumping", "OnLand", "OnCompleteAnimKey" } : new[] { "OnIntro", "OnTaunt" };
        Run(intro.Select(key => "send Boss " + key).ToArray());
    }

    /// <summary>Runs frames with the boss's animator playing, until done says so (or the frames run out); notes the states and clones seen.</summary>
    private void Play(int frames, Func<bool> done = null)
    {
        for (int f = 0; f < frames && m_boss != null && !(done?.Invoke() ?? false); f++)
        {
            m_seen.Add(StateOf(m_boss));
            Animator animator = m_boss.Animator;
            string trigger = s_clips.Keys.FirstOrDefault(animator.GetBool);
            if (trigger == null)
            {
                m_host.Frames(1);
                if (animator.GetBool("Damaged"))
                {
                    // The Damaged state plays out and is left.
                    animator.ResetTrigger("Damaged");
                    Run("frames 10");
                    animator.GetBehaviours<StateMachineEventReceiver>()[0].OnStateExit(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
                }
                continue;
            }
            animator.ResetTrigger(trigger);
            m_seen.Add(trigger);
            foreach (string key in s_clips[trigger])
            {
                Run("frames 4", "send Boss " + key);
                m_seen.UnionWith(EngineHost.AllObjects(true).Select(o => o.name).Where(n => n.EndsWith("(Clone)")));
            }
        }
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    /// <summary>A spear thrown at the boss (a touch on the ground under it), landing on it while the fight goes on.</summary>
    private void Spear()
    {
        Transform cam = Camera.main.transform;
        Vector3 v = m_boss.transform.position - cam.position;
        float halfHeight = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfWidth = halfHeight * Screen.width / Screen.height;
        float x = (Dot(v, cam.right) / halfWidth * 0.5f + 0.5f) * Screen.width, y = (Dot(v, cam.up) / halfHeight * 0.5f + 0.5f) * Screen.height;
        Run(FormattableString.Invariant($"touch {x} {y}"), "send PlayerModel OnAnimationKey");
        Play(29);
        Run("send Spear(Clone) OnCollisionEnter " + m_boss.name);
    }

    private void KillWithSpears()
    {
        for (int i = 0; i < 200 && m_boss.Health.IsAlive; i++)
        {
            Spear();
        }
    }

    private static float Progress(string id) => AchievementMgr.Instance.GetAchievementSaveDataList().SaveDataList.First(a => a.achievementId == id).currentCount;

    private string Boss(string ending) => "placeholder_achievement_kill_" + ending;

    [Fact]
    public void BatFightsWithItsThreePatternsAndDiesToSpears()
    {
        StartBoss(EnemyType.Bat_N, GameDifficulty.Normal);
        Assert.Contains("BossBarCount=2", m_host.Screen());

        Play(4000, () => m_seen.IsSupersetOf(new[] { "BatAttack", "BatSweep", "BatAttackPattern", "JumpBoss" }));
        Assert.Subset(m_seen, new HashSet<string> { "IdleBoss", "BatAttack", "BatSweep", "BatAttackPattern", "JumpBoss", "WingSlash(Clone)", "SonicWave(Clone)" });

        KillWithSpears();
        Assert.True(!m_boss.Health.IsAlive, m_boss.Health.Current + " " + m_host.Screen() + string.Join("\n", m_log.ToString().Split((char)10).Where(l => l.Contains("Error")).Take(10)));
        Assert.Contains("BossBarCount=0", m_host.Screen());
        Play(300);
        Assert.True(m_boss == null);
        Assert.Equal(1, Progress(Boss("1_bat")));
        Assert.Equal(1, Progress(Boss("bat_using_spear_only")));
        Assert.True(Host.Find("NextLevelPointer").activeSelf);
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
