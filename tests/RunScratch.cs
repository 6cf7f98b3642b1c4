using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RunScratch : GameTest
{
    private readonly ITestOutputHelper m_o;
    public RunScratch(ITestOutputHelper o) { m_o = o; }
    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    private static Vector2 ScreenPoint(Vector3 world)
    {
        Transform cam = Camera.main.transform;
        Vector3 v = world - cam.position;
        float halfH = (float)Math.Tan(Math.PI / 6) * Dot(v, cam.forward);
        float halfW = halfH * Screen.width / Screen.height;
        return new Vector2((Dot(v, cam.right) / halfW * 0.5f + 0.5f) * Screen.width, (Dot(v, cam.up) / halfH * 0.5f + 0.5f) * Screen.height);
    }
    private void Where(string name)
    {
        var go = Host.Find(name);
        var sp = ScreenPoint(go.transform.position);
        m_o.WriteLine(name + " " + go.transform.position + " screen " + Math.Round(sp.x) + " " + Math.Round(sp.y));
    }

    [Fact]
    public void Scratch()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
        Where("LightFootTiki"); Where("HeavyFootTiki"); Where("Cover(Clone)"); Where("CoverTrigger");
        Run("frames 50");
        Where("LightFootTiki"); Where("HeavyFootTiki");
        m_o.WriteLine("ground center screen " + ScreenPoint(new Vector3(20, 0, 0)));
    }
}
