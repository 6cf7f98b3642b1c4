using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RunScratch : GameTest
{
    private readonly ITestOutputHelper m_o;
    public RunScratch(ITestOutputHelper o) { m_o = o; }

    private void Dump(string label)
    {
        m_o.WriteLine("== " + label + " t=" + Time.time + " errors=" + EngineHost.ErrorCount + " mode=" + GameManager.Instance.GameType);
        var p = GameController.Instance.Player;
        if (p != null) m_o.WriteLine("player " + p.transform.position + " hp " + p.GetComponent<Health>().Current);
        foreach (var e in UnityEngine.Object.FindObjectsOfType<Enemy>()) m_o.WriteLine("enemy " + e.name + " " + e.transform.position + " hp " + e.Health.Current + " inv " + e.Health.Invulnerable);
        m_o.WriteLine(m_host.Screen());
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    private static Vector2 ScreenPoint(Vector3 world)
    {
        Transform cam = Camera.main.transform;
        Vector3 v = world - cam.position;
        float halfH = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfW = halfH * Screen.width / Screen.height;
        return new Vector2((Dot(v, cam.right) / halfW * 0.5f + 0.5f) * Screen.width, (Dot(v, cam.up) / halfH * 0.5f + 0.5f) * Screen.height);
    }

    [Fact]
    public void Scratch()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 40");
        Dump("started");
        Run("frames 60");
        Dump("walked");
        Run("frames 200");
        Dump("later");
        var heavy = Host.Find("HeavyFootTiki").GetComponent<Enemy>();
        for (int k = 0; k < 60 && !heavy.Animator.GetBool("ThrowSpear"); k++)
        {
            Run("frames 10");
        }
        m_o.WriteLine("throw trigger at t=" + Time.time + " action " + heavy.GetComponent<GridActionData>().CurActionType);
        Run("send HeavyFootTiki OnAnimationKey");
        var sp = GameObject.Find("EnemySpear(Clone)");
        m_o.WriteLine("spear " + (sp != null ? sp.transform.position + " v " + sp.GetComponent<Rigidbody>().velocity : "none"));
        Run("frames 20");
        if (sp != null) m_o.WriteLine("spear " + sp.transform.position);
        Run("send EnemySpear(Clone) OnTriggerEnter Player(Clone)");
        Dump("hit by enemy");
        m_o.WriteLine(m_log.ToString().Split('\n').Where(l => l.Contains("Error") || l.Contains("Exception") || l.Contains("   at ")).Take(40).Aggregate("", (a, b) => a + b + "\n"));
    }
}
