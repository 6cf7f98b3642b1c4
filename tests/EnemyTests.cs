using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game;
using UnityEngine;
using Xunit;

/// <summary>
/// The enemies of a run (J19-J23), played from the start: a returning player (the tutorial done) starts a run
/// and meets the waves the spawner's data gives; the enemies' animation events and contacts arrive as the
/// engine delivers them (SendMessage), the end of an animator state through its state behaviours.
/// </summary>
public class EnemyTests : GameTest
{
    private static TileEncounterPoints Points => TileMgr.Instance.CurrentTile.GetPoints();

    private static IEnumerable<T> Spawned<T>() where T : Enemy => EnemySpawner.Instance.SpawnedEnemiesInTile.OfType<T>().Where(e => e != null && e.Health.IsAlive);

    /// <summary>The engine's end of the enemy's "Damaged" animator state.</summary>
    private static void EndHurtAnimation(Enemy enemy)
    {
        enemy.Animator.GetBehaviours<StateMachineEventReceiver>().First(b => b.StateName == "Damaged").OnStateExit(enemy.Animator, default, 0);
    }

    private void Until(Func<bool> done, int frames = 1500)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Run("frames 1");
        }
        Assert.True(done());
    }

    /// <summary>The runner runs on to the object: no pickup lying in its lane or beside it holds it up.</summary>
    private void RunTo(string name)
    {
        Transform target = Host.Find(name).transform;
        Until(() => Player.transform.position.x >= target.position.x - 1f);
    }

    /// <summary>From a cleared wave: out of the tile, through the runner to the next encounter.</summary>
    private void NextLevel()
    {
        Run("axis Horizontal 1");
        for (int i = 0; i < 100 && Player.transform.position.x < Points.transform.position.x + 28f; i++)
        {
            Run("frames 5");
        }
        Run("axis Horizontal 0", "send NextTileTrigger OnTriggerEnter Player(Clone)", "send MinigameStart OnTriggerEnter Player(Clone)", "frames 30");
        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
    }

    /// <summary>The enemy-grid cells the unit holds.</summary>
    private static List<Vector3> CellsOf(GameObject unit)
    {
        var cells = new List<Vector3>();
        for (int row = 0; row < 5; row++)
        {
            for (int col = 0; col < 5; col++)
            {
                if (Points.TileGrid.GetTileUnit(new Vector2(row, col)) == unit)
                {
                    cells.Add(Points.TileGrid.GetTileGridPos(new Vector2(row, col)));
                }
            }
        }
        return cells;
    }

    private static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

    [Fact]
    public void GridTikisTakeCellsThrowWithMarkersMoveSpreadAndDie()
    {
        StartRun();
        GridTiki tiki = Spawned<GridTiki>().First();

        // Its intro ends on a cell of the enemies' grid, which it holds; then it throws at the player.
        Until(() => tiki.Animator.GetBool("ThrowSpear"));
        Vector3 cell = Assert.Single(CellsOf(tiki.gameObject));
        Assert.InRange(cell.x - Points.transform.position.x, 17f, 26f);
        Assert.True(Flat(cell, tiki.transform.position) < 0.01f);
        Run("send LightFootTiki OnPrepareShoot", "send LightFootTiki OnAnimationKey");
        Assert.True(Flat(Host.Find("ProjectileMarker(Clone)").transform.position, Player.transform.position) < 0.75f);
        Run("frames 50", "send EnemySpear(Clone) OnTriggerEnter Player(Clone)");
        Assert.Equal(2, Player.GetComponent<Health>().Current);

        // Idle, then its queue moves it to another cell, the only one it holds.
        Until(() => Flat(tiki.transform.position, cell) > 1f && tiki.Agent.remainingDistance == 0f, 3000);
        Vector3 next = Assert.Single(CellsOf(tiki.gameObject));
        Assert.True(Flat(next, tiki.transform.position) < 0.01f);

        Spear(tiki);
        Assert.IsType<Death>(StateOf(tiki));
        Assert.True(tiki.Animator.GetBool("Dead"));
        Run("frames 160");
        Assert.True(tiki == null);

        // The next wave's spread-shot tiki throws three spears across the player's way, each with its marker.
        ClearWave();
        NextLevel();
        GridSpreadShotTiki spread = Spawned<GridSpreadShotTiki>().First();
        Until(() => spread.Animator.GetBool("ThrowSpear"));
        Run("send SpreadShotTiki OnAnimationKey");
        var markers = EngineHost.AllObjects(true).Where(g => g.name == "ProjectileMarker(Clone)").Select(g => g.transform.position).ToList();
        Assert.Equal(3, EngineHost.AllObjects(true).Count(g => g.name == "EnemySpear(Clone)"));
        Assert.Equal(3, markers.Count);
        Assert.Equal(1.5f, Flat(markers[0], markers[1]), 2);
        Assert.Equal(3f, Flat(markers[0], markers[2]), 2);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    /// <summary>Spears the wave's grid minions down, a second apart, leaving the totem.</summary>
    private void ClearGridMinions()
    {
        for (int i = 0; i < 20 && Spawned<GridTiki>().Any(); i++)
        {
            Spear(Spawned<GridTiki>().First());
            Run("frames 50");
        }
    }

    /// <summary>The totem's summons (its summon key, as its animation sends it) until one of the type is out.</summary>
    private T Summon<T>(Totem totem) where T : Enemy
    {
        for (int i = 0; i < 10 && !Spawned<T>().Any(); i++)
        {
            Until(() => totem.Animator.GetBool("Summon") || totem.m_minionCnt >= 5, 400);
            totem.Animator.ResetTrigger("Summon");
            Run("send Totem(Clone) OnAnimationKey", "frames 60");
        }
        Assert.True(Spawned<T>().Any(), string.Join(",", EnemySpawner.Instance.SpawnedEnemiesInTile.Select(e => e.name)));
        return Spawned<T>().First();
    }

    [Fact]
    public void TheTotemHoldsItsBarrierWhileItsMinionsLiveSummonsAndTakesThemAlong()
    {
        StartRun();
        Totem totem = Spawned<Totem>().Single();
        GameObject barrier = totem.transform.Find("Barrier").gameObject;

        // Behind its barrier it takes no spear.
        Spear(totem);
        Assert.Equal(5, totem.Health.Current);

        // Its minions fall; the barrier goes down after the last.
        ClearGridMinions();
        Assert.True(barrier.activeSelf);
        Run("frames 150");
        Assert.False(barrier.activeSelf);
        Assert.False(totem.Health.Invulnerable);

        // A summon: its spark flies to a free cell, and a minion rises there.
        Until(() => totem.Animator.GetBool("Summon"));
        Run("send Totem(Clone) OnAnimationKey");
        Vector3 at = Host.Find("SpawnMinion").transform.position;
        Until(() => GameObject.Find("SpawnMinion") == null, 200);
        Run("frames 30");
        Enemy minion = EnemySpawner.Instance.SpawnedEnemiesInTile.Last();
        Assert.True(Flat(minion.transform.position, at) < 1f);
        Assert.True(minion.Health.IsAlive);

        // Its death takes the minion with it and clears the wave.
        for (int i = 0; i < 10 && totem.Health.IsAlive; i++)
        {
            Spear(totem);
        }
        Assert.False(minion.Health.IsAlive);
        Run("frames 10");
        Assert.True(Host.Find("NextLevelPointer").activeSelf);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void LieutenantAndSpearmanPatrolChaseShootDodgeAndDie()
    {
        StartRun();
        Totem totem = Spawned<Totem>().Single();
        ClearGridMinions();
        Lieutenant lieutenant = Summon<Lieutenant>(totem);
        Spearman spearman = Summon<Spearman>(totem);

        // Alone, they patrol the enemies' ground.
        Until(() => StateOf(lieutenant) is Patrol);
        Until(() => StateOf(lieutenant) is Idle, 2000);
        Run("frames 1");
        Assert.True(Dot(lieutenant.transform.forward, (Player.transform.position - lieutenant.transform.position).normalized) > 0.99f);
        Vector3 local = lieutenant.transform.position - Points.EnemyBounds.transform.position;
        Bounds ground = Points.EnemyBounds.Bounds;
        Assert.InRange(local.x, ground.min.x, ground.max.x);
        Assert.InRange(local.z, ground.min.z, ground.max.z);

        // The player steps up: they see it, come and throw.
        Run("axis Horizontal 1", "frames 100", "axis Horizontal 0");
        Until(() => StateOf(spearman) is Shoot, 3000);
        Until(() => spearman.Animator.GetBool("ThrowSpear"));
        Vector3 stand = spearman.transform.position;
        spearman.gameObject.SendMessage("OnAnimationKey");
        Assert.True(Flat(Host.Find("ProjectileMarker(Clone)").transform.position, Player.transform.position) < 0.01f);
        Run("frames 40");
        Assert.Equal(stand, spearman.transform.position);

        Until(() => StateOf(lieutenant) is ShootThenMove, 3000);

        // Aimed at, the Lieutenant steps aside.
        Vector3 before = lieutenant.transform.position;
        Run(Touch(before));
        Until(() => StateOf(lieutenant) is Dodge, 10);
        Until(() => !(StateOf(lieutenant) is Dodge), 200);
        Assert.True(Flat(before, lieutenant.transform.position) > 1f);

        // Hit, it goes back to patrolling, and with the player stepped back out of its range it stays on patrol;
        // three spears down it.
        Run("send PlayerModel OnAnimationKey", "frames 2", "axis Horizontal -1", "frames 100", "axis Horizontal 0");
        Spear(lieutenant);
        Assert.IsType<Damaged>(StateOf(lieutenant));
        EndHurtAnimation(lieutenant);
        Assert.IsType<Patrol>(StateOf(lieutenant));
        Run("frames 100");
        Assert.False(StateOf(lieutenant) is Chase);
        Spear(lieutenant);
        Spear(lieutenant);
        Assert.IsType<Death>(StateOf(lieutenant));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    private void StepIntoLane(float z)
    {
        Run("axis Vertical " + (z > Player.transform.position.z ? "1" : "-1"));
        Until(() => Math.Abs(Player.transform.position.z - z) < 0.3f, 200);
        Run("axis Vertical 0");
    }

    [Fact]
    public void ChargersRunDownTheirLanesAndChargerEventsWarnFirst()
    {
        StartRun();
        ClearWave();
        NextLevel();

        // From level 2 the charger events come: a warning mark and the lane blinking, then chargers run the lanes.
        Until(() => UnityEngine.Object.FindObjectOfType<AutoCharge>() != null, 1000);
        AutoCharge runner = UnityEngine.Object.FindObjectOfType<AutoCharge>();
        Run("frames 1");
        Assert.NotNull(GameObject.Find("ExclamationMark(Clone)"));
        Assert.NotNull(runner.transform.Find("LaneIndicator(Clone)"));
        float from = runner.transform.position.x;
        Until(() => runner.transform.Find("LaneIndicator(Clone)") == null, 200);
        Until(() => runner.transform.position.x < from - 1f, 100);
        StepIntoLane(runner.transform.position.z);
        Until(() => runner.transform.position.x < Player.transform.position.x + 1f, 300);
        runner.damageTrigger.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Assert.Equal(2, Player.GetComponent<Health>().Current);
        Until(() => runner == null, 300);

        // The second wave's charger holds a cell and waits for the player to come into its lane.
        Charger charger = Spawned<Charger>().Single();
        Vector3 cell = Assert.Single(CellsOf(charger.gameObject));
        Assert.InRange(cell.x - Points.transform.position.x, 17f, 26f);
        Run("frames 50");
        Assert.IsType<Idle>(StateOf(charger));
        StepIntoLane(cell.z);
        Until(() => StateOf(charger) is Charge, 50);

        // Its wind-up key shows the lane; after the charge time it runs the lane and knocks the player.
        charger.gameObject.SendMessage("OnAnimationKey");
        Assert.NotNull(GameObject.Find("ChargerLaneIndicator(Clone)"));
        Until(() => charger.Animator.GetBool("MoveForward"), 100);
        // On its way it smashes the player's cover standing in its lane.
        CoverTest cover = UnityEngine.Object.FindObjectsOfType<CoverTest>().First(c => Math.Abs(c.transform.position.z - cell.z) < 1f);
        Until(() => charger.transform.position.x < cover.transform.position.x + 1f, 200);
        charger.transform.Find("DamageTrigger").SendMessage("OnTriggerEnter", cover.GetComponent<Collider>());
        Assert.False(cover.Health.IsAlive);
        Until(() => charger.transform.position.x < Player.transform.position.x, 200);
        Assert.Equal(cell.z, charger.transform.position.z, 3);
        charger.transform.Find("DamageTrigger").SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Assert.Equal(1, Player.GetComponent<Health>().Current);
        Until(() => !charger.Health.IsAlive, 300);
        Assert.Null(GameObject.Find("ChargerLaneIndicator(Clone)"));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ClearedWavesPushTheWallAndLeadThroughTilesToTheBossStage()
    {
        StartRun();
        TileBoundary wall = Points.TileBoundary;
        float start = wall.transform.localPosition.x;

        // The fire wall moves up as each minion falls.
        ClearGridMinions();
        Assert.Equal(start + 1.05f, wall.transform.localPosition.x, 2);

        // The wave cleared: the arena opens, the next-level pointer shows, the runner's tile follows the encounter.
        ClearWave();
        Assert.True(Host.Find("NextLevelPointer").activeSelf);
        Assert.False(wall.transform.Find("FireDamage").GetComponent<Collider>().enabled);
        NextLevel();
        Assert.Equal(2, LevelManager.Instance.CurLevel);
        Assert.Equal("Tile Minigame 1", TileMgr.Instance.PreviousTile.name);
        Assert.Equal("Tile 2", TileMgr.Instance.CurrentTile.name);
        Assert.Null(GameObject.Find("Tile 0"));

        // Every fourth level, the last of the map, is a boss stage (the pointer shows its sign before it): the boss, its
        // HP bar and theme; the wall stays back.
        ClearWave();
        NextLevel();
        Assert.False(EnemySpawner.Instance.IsBossStage);
        ClearWave();
        Assert.Equal("next_gorilla", Host.Find("NextLevelInfo").GetComponent<SpriteRenderer>().sprite.name);
        NextLevel();
        Assert.True(EnemySpawner.Instance.IsBossStage);
        Enemy boss = EnemySpawner.Instance.CurBoss;
        Assert.Equal("Gorilla(Clone)", boss.name);
        Assert.Contains("BossBarCount=", m_host.Screen());
        Assert.Equal("bgm_boss", AudioMgr.Instance.transform.GetChild(0).GetComponent<AudioSource>().clip.name);
        Assert.Equal(32f, Points.TileBoundary.transform.localPosition.x, 2);

        // Past the boss, after the seventh tile, the runner crosses into the next map.
        ClearWave();
        Assert.Null(EnemySpawner.Instance.CurBoss);
        Assert.Equal(GameDifficulty.Easy, EnemySpawner.Instance.CurrentDifficulty);
        NextLevel();
        Assert.Equal(TileMapType.Beace_Jungle, TileMgr.Instance.PreviousTile.GetComponent<TileMinigame>().TransitionMapType);
        Assert.Equal(TileMapType.Jungle, TileMgr.Instance.CurrentTile.GetComponent<TileEncounter>().MapType);
        Assert.Equal(5, LevelManager.Instance.CurLevel);
        Assert.Equal(0, EngineHost.ErrorCount);

        // Each difficulty plays four maps of four levels, the Warchief's the last: each table holds a wave for every one.
        foreach (MinionDifficultyData table in Resources.LoadAll("Game/EnemyDB", typeof(MinionDifficultyData)))
        {
            for (int level = 1; level <= 16; level++)
            {
                Assert.NotEmpty(table.GetMinionSetList(table.GetLevelSetData(level)));
            }
        }
    }

    /// <summary>Throws at the enemy until a throw comes up a stun spear (the others fly past), and lands that one on it.</summary>
    private void StunSpear(Enemy target)
    {
        for (int i = 0; i < 100 && ThrownSpear?.name != "StunSpear(Clone)"; i++)
        {
            Run(Touch(target.transform.position), "send PlayerModel OnAnimationKey", "frames 2");
        }
        ThrownSpear.SendMessage("OnCollisionEnter", target.GetComponent<Collider>());
        Run("frames 1");
    }

    [Fact]
    public void HurtEnemiesStayStunnedWhileStunnedAndResumeOnce()
    {
        StartRun();
        Totem totem = Spawned<Totem>().Single();

        // A grid tiki hit by a stun spear stays stunned after the hurt, until the stun wears off.
        GridTiki tiki = Spawned<GridTiki>().First(t => t.Health.Current == 2);
        StunSpear(tiki);
        EndHurtAnimation(tiki);
        Assert.IsType<Stun>(StateOf(tiki));
        Run("frames 110");
        Assert.False(StateOf(tiki) is Stun);

        // A Spearman hit twice while hurt comes back to what it was doing, once.
        ClearGridMinions();
        Spearman spearman = Summon<Spearman>(totem);
        Until(() => StateOf(spearman) is Patrol, 500);
        Spear(spearman);
        Spear(spearman);
        EndHurtAnimation(spearman);
        Assert.IsType<Patrol>(StateOf(spearman));

        // Hit by a stun spear, it stays stunned after the hurt.
        StunSpear(spearman);
        EndHurtAnimation(spearman);
        Assert.IsType<Stun>(StateOf(spearman));
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public async Task ChargerEventsUseEveryLaneAndBlinkOnlyTheirIndicator()
    {
        StartRun();
        var pattern = Host.Find("ChargerEventPatterns").GetComponent<ChargerEventPatterns>();
        Transform spawnPoint = TileMgr.Instance.CurrentTile.GetComponent<TileConnector>().Connector;

        // Seven chargers take the seven lanes.
        Task spawning = Task.Run(() => pattern.ExecutePattern(7, GameScene.EventChargerPrefab, spawnPoint));
        Assert.Same(spawning, await Task.WhenAny(spawning, Task.Delay(5000)));
        AutoCharge first = UnityEngine.Object.FindObjectOfType<AutoCharge>();
        Renderer body = first.transform.Find("Body").GetComponent<Renderer>();
        Renderer lane = null;
        float bodyAlpha = 1f, laneAlpha = 1f;
        for (int i = 0; i < 100; i++)
        {
            Run("frames 1");
            lane = lane ?? first.transform.Find("LaneIndicator(Clone)")?.GetComponent<Renderer>();
            bodyAlpha = Math.Min(bodyAlpha, body.material.color.a);
            laneAlpha = lane != null && lane ? Math.Min(laneAlpha, ((SpriteRenderer)lane).color.a) : laneAlpha;
        }
        Assert.Equal(1f, bodyAlpha);
        Assert.True(laneAlpha < 0.5f);
        Until(() => pattern.IsCurrentPatternDone, 500);
        Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<AutoCharge>().Select(c => Math.Round(c.transform.position.z, 2)).Distinct().Count());

        // Eight asked for: each of the seven lanes takes one.
        var earlier = UnityEngine.Object.FindObjectsOfType<AutoCharge>().ToList();
        spawning = Task.Run(() => pattern.ExecutePattern(8, GameScene.EventChargerPrefab, spawnPoint));
        Assert.Same(spawning, await Task.WhenAny(spawning, Task.Delay(5000)));
        Until(() => pattern.IsCurrentPatternDone, 500);
        var eight = UnityEngine.Object.FindObjectsOfType<AutoCharge>().Except(earlier).ToList();
        Assert.Equal(7, eight.Count);
        Assert.Equal(7, eight.Select(c => Math.Round(c.transform.position.z, 2)).Distinct().Count());
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
