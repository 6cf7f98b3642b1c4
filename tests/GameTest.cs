using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's own scene in the host on a fresh data folder, as a first start on a new phone.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "tiki-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter m_log = new StringWriter();
    protected Host m_host;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_dataPath);
        Console.SetOut(m_log);
        m_host = new Host(m_log);
    }

    /// <summary>Runs script lines through the host, as the start command does.</summary>
    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            m_host.Run(line);
        }
    }

    /// <summary>A second start of the program on the same phone.</summary>
    protected void Restart() => m_host = new Host(m_log);

    /// <summary>A returning player (the tutorial done on this phone) starts a run from the title.</summary>
    protected void StartRun(Action atMainMenu = null)
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200");
        atMainMenu?.Invoke();
        Run("tap StartBtn", "frames 150");
    }

    protected static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    /// <summary>A touch on the screen where it shows a point of the world (the main camera's 60 degree view).</summary>
    protected static string Touch(Vector3 world)
    {
        Transform cam = Camera.main.transform;
        Vector3 v = world - cam.position;
        float halfHeight = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfWidth = halfHeight * Screen.width / Screen.height;
        float x = (Dot(v, cam.right) / halfWidth * 0.5f + 0.5f) * Screen.width, y = (Dot(v, cam.up) / halfHeight * 0.5f + 0.5f) * Screen.height;
        return FormattableString.Invariant($"touch {x} {y}");
    }

    /// <summary>A spear thrown at the target, its hit delivered as the engine's contact.</summary>
    protected void Spear(Component target)
    {
        Run(Touch(target.transform.position), "send PlayerModel OnAnimationKey", "frames 2");
        ThrownSpear.SendMessage("OnCollisionEnter", target.GetComponent<Collider>());
        Run("frames 1");
    }

    /// <summary>The spear the player threw last: a special spear is named for its buff ("StunSpear(Clone)" ...).</summary>
    protected static GameObject ThrownSpear => EngineHost.AllObjects(true).LastOrDefault(g => g.GetComponent<PlayerSpearHitCallback>() != null);

    protected static GameObject Player => GameController.Instance.Player;

    /// <summary>Boots to the title and taps it (offline unless a test signs in).</summary>
    protected void ToMainMenu() => Run("frames 400", "tap Tap", "frames 60");

    /// <summary>Three times into the fire wall's flames (two seconds apart, past the blinking), then the game over.</summary>
    protected void Die()
    {
        for (int i = 0; i < 3; i++)
        {
            Run("send FireDamage OnTriggerEnter Player(Clone)", "frames 120");
        }
    }

    /// <summary>A power-up dropped at the player's feet (as a chest drops it), and the player's pickup of it.</summary>
    protected void PickUp(string powerUp)
    {
        UnityEngine.Object.Instantiate(GameScene.Prefabs.transform.Find(powerUp).gameObject, Player.transform.position, Quaternion.identity);
        Run("send PlayerPicker OnTriggerEnter " + powerUp + "(Clone)");
    }

    /// <summary>Spears the wave down: the minions, then the totem or boss once hittable.</summary>
    protected void ClearWave()
    {
        for (int i = 0; i < 300 && EnemySpawner.Instance.SpawnEnemiesIsAlive; i++)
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

    /// <summary>The state the enemy's state machine is in.</summary>
    protected static State StateOf(Enemy enemy) => ((StateMachine)typeof(Enemy).GetField("stateMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(enemy)).CurrentState;

    /// <summary>How many handlers the object's private delegate field holds.</summary>
    protected static int Handlers(object owner, string eventName) =>
        ((Delegate)owner.GetType().GetField(eventName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner)).GetInvocationList().Length;

    /// <summary>The saved count of the achievement.</summary>
    protected static float Progress(string id) => AchievementMgr.Instance.GetAchievementSaveDataList().SaveDataList.First(a => a.achievementId == id).currentCount;

    public void Dispose()
    {
        if (Directory.Exists(m_dataPath))
        {
            Directory.Delete(m_dataPath, true);
        }
    }
}
