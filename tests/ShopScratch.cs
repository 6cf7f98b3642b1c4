using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ShopScratch : GameTest
{
    private readonly ITestOutputHelper m_o;
    public ShopScratch(ITestOutputHelper o) { m_o = o; }

    [Fact]
    public void Scratch()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        GooglePlayGames.PlayGamesLocalUser.SignInSucceeds = true;
        try {
        Restart();
        Run("frames 400", "tap Tap", "frames 60", "tap StartBtn", "frames 200");
        var p = GameController.Instance.Player;
        p.GetComponent<Player>().OnHit(null, new HitEventArgs(3));
        Run("frames 100");
        m_o.WriteLine(m_host.Screen());
        Run("tap ReviveBtn", "frames 100");
        m_o.WriteLine(m_host.Screen());
        p.GetComponent<Player>().OnHit(null, new HitEventArgs(3));
        Run("frames 100");
        m_o.WriteLine(m_host.Screen());
        } finally { GooglePlayGames.PlayGamesLocalUser.SignInSucceeds = false; }
        m_o.WriteLine("errors " + EngineHost.ErrorCount);
        m_o.WriteLine(string.Join("\n", m_log.ToString().Split('\n').Where(l => l.Contains("Error") || l.Contains("[Ads]") || l.Contains("[Play") || l.Contains("  at ")).Take(60)));
    }
}
