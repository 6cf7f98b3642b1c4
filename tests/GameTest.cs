using System;
using System.IO;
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

    public void Dispose()
    {
        if (Directory.Exists(m_dataPath))
        {
            Directory.Delete(m_dataPath, true);
        }
    }
}
