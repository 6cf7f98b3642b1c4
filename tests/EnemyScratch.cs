using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EnemyScratch : GameTest
{
    private readonly ITestOutputHelper m_o;
    public EnemyScratch(ITestOutputHelper o) { m_o = o; }

    private static State StateOf(Enemy e) => ((StateMachine)typeof(Enemy).GetField("stateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e)).CurrentState;

    private void Dump(string label)
    {
        m_o.WriteLine("== " + label + " t=" + Time.time + " errors=" + EngineHost.ErrorCount + " mode=" + GameManager.Instance.GameType + " level " + LevelManager.Instance.CurLevel);
        var p = GameController.Instance.Player;
        if (p != null) m_o.WriteLine("player " + p.transform.position + " hp " + p.GetComponent<Health>().Current);
        foreach (var e in UnityEngine.Object.FindObjectsOfType<Enemy>()) m_o.WriteLine("enemy " + e.name + " " + e.transform.position + " hp " + e.Health.Current + " inv " + e.Health.Invulnerable + " state " + StateOf(e)?.GetType().Name + " act " + e.GetComponent<GridActionData>()?.CurActionType + " throw " + e.Animator.GetBool("ThrowSpear"));
    }

    private void Errors() => m_o.WriteLine(string.Join("\n", m_log.ToString().Split('\n').Where(l => l.Contains("Error") || l.Contains("Exception") || l.Contains("   at ")).Take(40)));

    [Fact]
    public void Scratch()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
        Dump("started");
        for (int i = 0; i < 10; i++) { Run("frames 50"); Dump("t" + i); }
        Errors();
    }
}
