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
        ClearWave();
        WalkToTheNextTile();
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 200");
        Assert.Equal(GameMode.Minigame, GameManager.Instance.GameType);
        Assert.Equal(2, LevelManager.Instance.CurLevel);

        // A right swipe drifting up goes one lane right.
        float z = Player.transform.position.z;
        Swipe(120f, 40f);
        Run("frames 30");
        Assert.Equal(z - 1f, Player.transform.position.z, 2);

        float coins = GameController.Instance.PlayerData.AcquiredCoins;
        Run("send PlayerPicker OnTriggerEnter MinigameSeaShell(Clone)");
        Assert.True(GameController.Instance.PlayerData.AcquiredCoins > coins);
        foreach (Transform lane in TileMgr.Instance.CurrentTile.GetMinigamePoints().PatternLanes) Console.Error.WriteLine(lane.name + ": " + string.Join(",", lane.Cast<Transform>().Select(t => t.name + "@" + t.localPosition.x).Where(n => !n.StartsWith("MinigameSeaShell"))));
        int health = Player.GetComponent<Health>().Current;
        GameObject rock = EngineHost.AllObjects(true).First(g => g.GetComponent<RaltaTix.Minigame.Obstacle>() != null);
        Run("send " + rock.name + " OnTriggerEnter Player(Clone)");
        Assert.Equal(health - 1, Player.GetComponent<Health>().Current);

        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)", "frames 100", "send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
        Assert.Equal(GameMode.Encounter, GameManager.Instance.GameType);
        Assert.Equal("Tile 2", TileMgr.Instance.CurrentTile.name);
        Assert.Contains(EnemySpawner.Instance.SpawnedEnemiesInTile, e => e.Health.IsAlive);
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
