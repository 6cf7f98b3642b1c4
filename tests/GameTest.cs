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
        GameObject spear = EngineHost.AllObjects(true).Last(g => g.name == "Spear(Clone)");
        spear.SendMessage("OnCollisionEnter", target.GetComponent<Collider>());
        Run("frames 1");
    }

    public void Dispose()
    {
        if (Directory.Exists(m_dataPath))
        {
            Directory.Delete(m_dataPath, true);
        }
    }
}
