using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Scratch (not for commit): drives each boss fight with host lines only, writes the script, then replays it.
public class BossScriptGen : GameTest
{
    private readonly ITestOutputHelper m_o;
    public BossScriptGen(ITestOutputHelper o) { m_o = o; }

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

    private static readonly Dictionary<string, string> s_notes = new Dictionary<string, string>
    {
        { "BatAttack", "BatAttack: it turns to the player and sends a wing slash each shot (the clip's start, throw and end keys)" },
        { "BatSweep", "BatSweep: each sweep sends a sonic wave from either wing" },
        { "BatAttackPattern", "BatAttackPattern: it leaps to its attack cell, then slashes down the lanes" },
        { "JumpBoss", "A jump to another cell; it lands with a shockwave on the covers near it" },
        { "GorillaAttack", "GorillaAttack: throws at the player, each landing marked" },
        { "GorillaAtkPattern", "GorillaAtkPattern: rapid throws at the tiles of a hit pattern, each marked RedWide" },
        { "GorillaInstantShoot", "GorillaInstantShoot (Hard): straight after the pattern, throws at the player" },
        { "ToadAttack", "ToadAttack: bubbles at the player" },
        { "ToadSweep", "ToadSweep: a sweep of bubbles across the player's side" },
        { "ToadInstantAttack", "ToadInstantAttack: the lane warning, then the tongue" },
        { "DamagedBoss", "Ten spear hits while it idled: it flinches" },
        { "WarchiefAttack", "WarchiefAttack: lobbed orbs at the player, each landing marked" },
        { "WarchiefSpread", "WarchiefSpread: orbs spread beside the player, marked RedWide" },
        { "WarchiefHoming", "WarchiefHoming: magic balls that seek the player" },
        { "WarchiefSummon", "WarchiefSummon: smoke, sparks to the cells, minions behind his barrier (chargers on Hard)" },
        { "WarchiefTeleport", "WarchiefTeleport: he vanishes in smoke and lands on another cell" },
        { "Death", "Death: it falls; the stage clears when the totem follows it" },
    };

    private readonly List<string> m_lines = new List<string>();
    private int m_pending;
    private readonly HashSet<string> m_seen = new HashSet<string>();
    private readonly Queue<string> m_keys = new Queue<string>();
    private Enemy m_boss;
    private string m_lastState;

    private void Flush()
    {
        if (m_pending > 0) { m_lines.Add("frames " + m_pending); m_pending = 0; }
    }
    private void L(params string[] lines)
    {
        foreach (string line in lines)
        {
            if (line.StartsWith("frames ") && !line.StartsWith("frames 30x")) { m_pending += int.Parse(line.Substring(7)); Run(line); continue; }
            Flush();
            m_lines.Add(line);
            if (line.StartsWith("#")) continue;
            if (line.StartsWith("set ")) { DoSet(line); continue; }
            Run(line);
        }
    }
    private void Note(string comment) { Flush(); m_lines.Add("# " + comment); }

    public static void DoSet(string line)
    {
        string[] w = line.Split(' ');
        var spawner = EnemySpawner.Instance;
        object value = w[3] == "true" ? (object)true : GameScene.EnemyPrefabs.Values.First(p => p.name == w[3]);
        GameScene.Set(spawner, w[2], value);
    }

    private static string StateOf(Enemy boss) => ((StateMachine)typeof(Enemy).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(boss)).CurrentState.GetType().Name;

    private void Start(string boss, int harder, string title)
    {
        var words = title.Split(' ');
        string row = "#";
        foreach (string word in words)
        {
            if (row.Length + word.Length > 110) { L(row); row = "#"; }
            row += " " + word;
        }
        L(row);
        L("# A returning player (the tutorial done) starts a run on the boss's stage: the spawner's debug switch, as the",
          "# scene sets it (isDebugBoss and the boss to test), makes the first level that boss's.",
          "pref IsDoneTutorial 1", "restart", "frames 400", "tap Tap", "frames 200",
          "set EnemySpawner isDebugBoss true", "set EnemySpawner m_testBoss " + boss, "tap StartBtn", "frames 150");
        if (harder > 0)
        {
            L("# The difficulty cheat keys raise it before the boss picks its first pattern (" + (GameDifficulty)harder + ").");
            for (int i = 0; i < harder; i++) L("key KeypadPlus");
        }
        L("screen");
        m_boss = EnemySpawner.Instance.CurBoss;
        L("# Its intro clip's events.");
        string[] intro = m_boss is WarchiefShaman ? new[] { "OnIntro", "OnTaunt", "OnEffect", "OnJumping", "OnLand", "OnCompleteAnimKey" } : new[] { "OnIntro", "OnTaunt" };
        L(intro.Select(k => "send Boss " + k).ToArray());
        m_lastState = null;
    }

    private void Play(int frames, Func<bool> done = null)
    {
        for (int f = 0; f < frames && m_boss != null && !(done?.Invoke() ?? false); f++)
        {
            string st = StateOf(m_boss);
            m_seen.Add(st);
            if (st != m_lastState && s_notes.TryGetValue(st, out string note))
            {
                Note(note);
            }
            m_lastState = st;
            Animator animator = m_boss.Animator;
            string trigger = m_keys.Count == 0 ? s_clips.Keys.FirstOrDefault(animator.GetBool) : null;
            if (trigger != null)
            {
                animator.ResetTrigger(trigger);
                m_seen.Add(trigger);
                s_clips[trigger].ToList().ForEach(m_keys.Enqueue);
            }
            if (m_keys.Count > 0 && f % 4 == 0)
            {
                string key = m_keys.Dequeue();
                L(key.StartsWith("frames") ? key : "send Boss " + key);
                m_seen.UnionWith(EngineHost.AllObjects(true).Select(o => o.name).Where(n => n.EndsWith("(Clone)")));
                continue;
            }
            if (animator.GetBool("Damaged"))
            {
                animator.ResetTrigger("Damaged");
                L("# The Damaged state plays and is left.", "state Boss Damaged exit");
                continue;
            }
            L("frames 1");
        }
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    private void Spear(Enemy target)
    {
        for (int i = 0; i < 300 && Host.Find(target.name) != target.gameObject; i++) Play(1);
        Transform cam = Camera.main.transform;
        Vector3 v = target.transform.position - cam.position;
        float halfHeight = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfWidth = halfHeight * Screen.width / Screen.height;
        float x = (Dot(v, cam.right) / halfWidth * 0.5f + 0.5f) * Screen.width, y = (Dot(v, cam.up) / halfHeight * 0.5f + 0.5f) * Screen.height;
        L(FormattableString.Invariant($"touch {x} {y}"), "send PlayerModel OnAnimationKey");
        Play(29);
        L("send Spear(Clone) OnCollisionEnter " + target.name);
    }

    private static Enemy[] Minions() => EnemySpawner.Instance.SpawnedEnemiesInTile.Where(e => e != null && e.Health.IsAlive && (e.EnemyStat.enemyType == EnemyType.LFT_L || e.EnemyStat.enemyType == EnemyType.Charger_H)).ToArray();

    private void Kill()
    {
        Note("Spears until it falls (the minions first while they shield it).");
        for (int i = 0; i < 200 && m_boss.Health.IsAlive; i++)
        {
            Spear(Minions().FirstOrDefault() ?? m_boss);
            if (i % 10 == 9) L("screen");
        }
    }

    private void Write(string file)
    {
        Flush();
        File.WriteAllLines(Path.Combine("/work/main/example/scripts", file), m_lines);
        m_o.WriteLine(file + ": " + m_lines.Count + " lines, errors " + EngineHost.ErrorCount);
    }

    [Fact]
    public void Bat()
    {
        Start("Bat", 1, "J24: the bat boss. On Normal it draws from all three patterns: BatAttack (a volley of wing slashes at the player), BatSweep (a sonic wave from each wing) and BatAttackPattern (it leaps to its attack cell and slashes down the lanes); after each, idle or a jump. Spears bring it down: the boss bar empties, KillBat and KillBatWithSpear count, the stage is cleared.");
        Play(4000, () => m_seen.IsSupersetOf(new[] { "BatAttack", "BatSweep", "BatAttackPattern", "JumpBoss" }));
        L("screen");
        Kill();
        Play(300);
        L("frames 100", "screen");
        Write("j24-bat-boss.txt");
    }

    [Fact]
    public void Gorilla()
    {
        Start("Gorilla", 2, "J25: the gorilla boss. On Hard: the pattern throw (rocks at the boss hit pattern's tiles, each marked RedWide), then at once the instant shot at the player; consecutive throws; its jumps land with a shockwave that breaks the enemy covers near it. Spears bring it down.");
        int covers = GameObject.FindGameObjectsWithTag("EnemyCovers").Length;
        Play(6000, () => GameObject.FindGameObjectsWithTag("EnemyCovers").Length < covers && m_seen.IsSupersetOf(new[] { "GorillaAtkPattern", "GorillaInstantShoot", "GorillaAttack" }));
        L("screen");
        Kill();
        Play(300);
        L("frames 100", "screen");
        Write("j25-gorilla-boss.txt");
    }

    [Fact]
    public void Toad()
    {
        Start("Toad", 2, "J26: the toad boss. On Hard: the sweep of bubbles, then the tongue along a lane warned by its indicator (it lashes the player: health 2/3), the bubble volley at the player; jumps between. Spears bring it down (ten hits while it idles make it flinch).");
        Play(3000, () => Host.Find("Toad(Clone)").transform.Find("Tongue").gameObject.activeSelf);
        L("send Tongue OnTriggerEnter Player(Clone)", "screen");
        Play(4000, () => m_seen.IsSupersetOf(new[] { "ToadAttack", "ToadSweep", "JumpBoss" }));
        Kill();
        Play(300);
        L("frames 100", "screen");
        Write("j26-toad-boss.txt");
    }

    [Fact]
    public void Warchief()
    {
        Start("WarchiefShaman", 2, "J27: the warchief boss. On Hard: he summons (smoke, sparks to the cells, grid tikis behind his barrier, then chargers), is shielded until they die; throws, spreads and homing magic balls; teleports. His death opens the temple door and the companion behind it walks out, thanks the player and drops a reward.");
        Play(4000, () => m_boss.transform.Find("Barrier").gameObject.activeSelf && Minions().Any(e => e.EnemyStat.enemyType == EnemyType.Charger_H));
        L("screen");
        Note("The minions, then the boss, to spears.");
        for (int i = 0; i < 50 && Minions().Length > 0; i++) Spear(Minions()[0]);
        Play(4000, () => m_seen.Contains("Teleport"));
        Kill();
        Play(300);
        L("frames 500", "screen");
        m_o.WriteLine("thank " + Host.Find("MsgThank").activeSelf);
        Write("j27-warchief-boss.txt");
    }

    [Theory]
    [InlineData("j24-bat-boss.txt")]
    [InlineData("j25-gorilla-boss.txt")]
    [InlineData("j26-toad-boss.txt")]
    [InlineData("j27-warchief-boss.txt")]
    public void Replay(string file)
    {
        var sw = new StringWriter();
        var host = new Host(sw);
        foreach (string line in File.ReadAllLines(Path.Combine("/work/main/example/scripts", file)))
        {
            if (line.StartsWith("set ")) { DoSet(line); continue; }
            host.Run(line);
        }
        m_o.WriteLine(file + " errors " + EngineHost.ErrorCount + " boss " + (EnemySpawner.Instance.CurBoss == null ? "gone" : "alive") + " level " + LevelManager.Instance.CurLevel);
        m_o.WriteLine(string.Join("\n", sw.ToString().Split('\n').Where(l => l.StartsWith("[InGame") || l.StartsWith("player") || l.Contains("Error")).TakeLast(6)));
    }
}
