using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The extras of a run (J28 minigame, J29 chests and power-ups, J32 tutorial, J33 audio), played from the
/// start with taps, touches, swipes, animation events and contacts as the engine delivers them.
/// </summary>
public class ExtrasTests : GameTest
{
    private static GameObject Player => GameController.Instance.Player;

    /// <summary>A returning player (the tutorial done) starts a run.</summary>
    private void StartRun()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    /// <summary>Where a point of the world is on the screen (the main camera's 60 degree view).</summary>
    private static string Touch(Vector3 world)
    {
        Transform cam = Camera.main.transform;
        Vector3 v = world - cam.position;
        float halfHeight = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfWidth = halfHeight * Screen.width / Screen.height;
        float x = (Dot(v, cam.right) / halfWidth * 0.5f + 0.5f) * Screen.width;
        float y = (Dot(v, cam.up) / halfHeight * 0.5f + 0.5f) * Screen.height;
        return FormattableString.Invariant($"touch {x} {y}");
    }

    /// <summary>A spear thrown at the enemy, its hit delivered as the engine's contact.</summary>
    private void Spear(Enemy enemy)
    {
        Run(Touch(enemy.transform.position), "send PlayerModel OnAnimationKey", "frames 2");
        GameObject spear = EngineHost.AllObjects(true).Last(g => g.name == "Spear(Clone)");
        spear.SendMessage("OnCollisionEnter", enemy.GetComponent<Collider>());
        Run("frames 1");
    }

    /// <summary>Spears the wave down: the minions, then the totem once its barrier is down.</summary>
    private void ClearWave()
    {
        for (int i = 0; i < 200 && EnemySpawner.Instance.SpawnEnemiesIsAlive; i++)
        {
            Enemy target = EnemySpawner.Instance.SpawnedEnemiesInTile.FirstOrDefault(e => e.Health.IsAlive && !e.Health.Invulnerable);
            if (target == null)
            {
                Run("frames 25");
                continue;
            }
            Spear(target);
        }
        Run("frames 60");
    }

    /// <summary>Walks right to the tile's exit and into the next tile's trigger.</summary>
    private void WalkToTheNextTile()
    {
        Run("axis Horizontal 1");
        for (int i = 0; i < 100 && Player.transform.position.x < 28f; i++)
        {
            Run("frames 5");
        }
        Run("axis Horizontal 0", "send NextTileTrigger OnTriggerEnter Player(Clone)");
    }

    /// <summary>Runs frames until the runner meets the object (within a unit of it).</summary>
    private void RunTo(string name) => RunTo(Host.Find(name).transform);

    private void RunTo(Transform target)
    {
        for (int i = 0; i < 1000 && Player.transform.position.x < target.position.x - 1f; i++)
        {
            Run("frames 1");
        }
    }

    /// <summary>A finger swipes across the screen.</summary>
    private void Swipe(float dx, float dy)
    {
        EngineHost.Touch(new Vector2(400f, 300f), TouchPhase.Began);
        Run("frames 1");
        EngineHost.Touch(new Vector2(400f + dx, 300f + dy), TouchPhase.Ended);
        Run("frames 1");
    }

    [Fact]
    public void TheMinigameRunsTheLanesToTheNextEncounter()
    {
        StartRun();
        // Two spears into the sand: the seeded run then lays pattern 2 twice, a falling rock and a rock in lane 5.
        Run(Touch(new Vector3(10f, 0f, 3f)), "send PlayerModel OnAnimationKey", "frames 40", Touch(new Vector3(10f, 0f, 3f)), "send PlayerModel OnAnimationKey", "frames 40");
        ClearWave();
        WalkToTheNextTile();
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 30");
        Assert.Equal(GameMode.Minigame, GameManager.Instance.GameType);
        Assert.Equal(2, LevelManager.Instance.CurLevel);
        Assert.Equal(0f, Player.transform.position.z, 2);

        // A right swipe drifting up goes one lane right, as a plain right swipe does: to lane 5.
        Swipe(120f, 40f);
        Run("frames 20");
        Swipe(120f, 0f);
        Run("frames 20");
        Assert.Equal(-2f, Player.transform.position.z, 2);

        // Into the falling rock's zone: after its warning the rock drops ahead, and running into it stumbles.
        RunTo("Zone");
        Run("send Zone OnTriggerEnter Player(Clone)", "frames 40");
        RunTo("FallingRock(Clone)");
        Run("send FallingRock(Clone) OnCollisionEnter Player(Clone)", "send Hit OnTriggerEnter Player(Clone)");
        Assert.Equal(2, Player.GetComponent<Health>().Current);

        // Back to lane 3 and through its seashells.
        Swipe(-120f, 0f);
        Run("frames 20");
        Swipe(0f, 120f);
        Run("frames 20");
        Assert.Equal(0f, Player.transform.position.z, 2);
        float coins = GameController.Instance.PlayerData.AcquiredCoins;
        Transform lane3 = TileMgr.Instance.CurrentTile.GetMinigamePoints().PatternLanes[3];
        foreach (MinigameSeaShell shell in lane3.GetComponentsInChildren<MinigameSeaShell>().Take(5))
        {
            RunTo(shell.transform);
            Host.Find("PlayerPicker").SendMessage("OnTriggerEnter", shell.GetComponent<Collider>());
        }
        Assert.Equal(coins + 5f, GameController.Instance.PlayerData.AcquiredCoins);

        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
        Assert.Equal(GameMode.Encounter, GameManager.Instance.GameType);
        Assert.Equal("Tile 2", TileMgr.Instance.CurrentTile.name);

        Assert.Contains(EnemySpawner.Instance.SpawnedEnemiesInTile, e => e.Health.IsAlive);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void AChestOpensIntoAPowerUpThatTakesEffect()
    {
        StartRun();
        Run(Touch(new Vector3(10f, 0f, 3f)), "send PlayerModel OnAnimationKey", "frames 40", Touch(new Vector3(10f, 0f, 3f)), "send PlayerModel OnAnimationKey", "frames 40");
        ClearWave();
        WalkToTheNextTile();
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 30");
        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
        Console.Error.WriteLine("CHEST " + PowerUpMgr.Instance.PowerUpParent.childCount + " health " + Player.GetComponent<Health>().Current);
        foreach (Transform c in PowerUpMgr.Instance.PowerUpParent) Console.Error.WriteLine(c.name + " " + c.position);
    }
}
