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
        foreach (var e in UnityEngine.Object.FindObjectsOfType<Enemy>()) m_o.WriteLine("enemy " + e.name + " " + e.transform.position + " hp " + e.Health.Current + " inv " + e.Health.Invulnerable + " state " + StateOf(e)?.GetType().Name + " act " + e.GetComponent<GridActionData>()?.CurActionType + " throw " + e.Animator.GetBool("ThrowSpear") + " target " + e.Detector?.Target?.name + " agent " + e.Agent.enabled + "/" + e.Agent.isStopped + "/" + e.Agent.hasPath + "/" + e.Agent.speed + "/" + e.Agent.remainingDistance + " en " + e.enabled + " act " + e.gameObject.activeInHierarchy);
    }

    private void Errors() => m_o.WriteLine(string.Join("\n", m_log.ToString().Split('\n').Where(l => l.Contains("Error") || l.Contains("Exception") || l.Contains("   at ")).Take(40)));

    private static GameObject Player => GameController.Instance.Player;
    private void Kill(Enemy e) { ((IHittable)e).OnHit(Player, new HitEventArgs(e.Health.Current, e.transform.position)); }

    private void ClearWave()
    {
        for (int i = 0; i < 200 && EnemySpawner.Instance.SpawnEnemiesIsAlive; i++)
        {
            Enemy target = EnemySpawner.Instance.SpawnedEnemiesInTile.FirstOrDefault(e => e.Health.IsAlive && !e.Health.Invulnerable);
            if (target == null) { Run("frames 25"); continue; }
            Kill(target);
            Run("frames 1");
        }
        Run("frames 60");
    }
    private void RunTo(string name) { var t = Host.Find(name).transform; for (int i = 0; i < 1000 && Player.transform.position.x < t.position.x - 1f; i++) Run("frames 1"); }
    private void NextLevel()
    {
        Run("axis Horizontal 1");
        for (int i = 0; i < 100 && Player.transform.position.x < 28f; i++) Run("frames 5");
        Run("axis Horizontal 0", "send NextTileTrigger OnTriggerEnter Player(Clone)");
        Dump("next tile " + TileMgr.Instance.CurrentTile.name + " wall " + TileMgr.Instance.PreviousTile.GetPoints().TileBoundary.transform.localPosition);
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 30");
        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
    }

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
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
    [Fact]
    public void Scratch()
    {
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
        for (int lvl = 1; lvl <= 13; lvl++)
        {
            m_o.WriteLine("level " + LevelManager.Instance.CurLevel + " boss " + EnemySpawner.Instance.CurBoss?.name + " diff " + EnemySpawner.Instance.CurrentDifficulty + " t " + Time.time + " err " + EngineHost.ErrorCount + " tile " + TileMgr.Instance.CurrentTile.name + " " + TileMgr.Instance.CurrentTile.GetComponent<Game.TileEncounter>().MapType + " hp " + Player.GetComponent<Health>().Current);
            ClearWave();
            if (EnemySpawner.Instance.SpawnEnemiesIsAlive) { Dump("stuck"); break; }
            NextLevel();
        }
        Errors();
    }
}
