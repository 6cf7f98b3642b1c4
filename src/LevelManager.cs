/*
 * Tracks the level number and starts each level's tile pattern. Clearing minions or defeating the
 * boss frees the player to roam the tile, clears charger events and stops the pending pattern. The
 * minigame then raises CurLevel when it starts, and when it ends it starts the next level, unless
 * a restart or return to the menu is under way. Each level start calls EnemySpawner.OnNextLevel
 * and, 2.5 s later, runs the tile grid's Idle pattern.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
   [SerializeField] private GameHud gameHud;
   [SerializeField] private RaltaTix.Minigame.Minigame minigame;
    private Coroutine patternStart;

   public RaltaTix.Minigame.Minigame GetMinigame { get => minigame; }

   public int CurLevel { get; private set; }

   private void Awake()
   {
      Singleton<EnemySpawner>.Instance.MinionsCleared += OnWaveCleared;
      Singleton<EnemySpawner>.Instance.BossDefeated += OnWaveCleared;
      minigame.MinigameEnded += OnEndMiniGame;
      minigame.MinigameStarted += OnStartMinigame;
   }

    /// <summary>
    /// On the first play, moves CurLevel from 0 to 1 and advances the tile, then clears IsFirstPlay
    /// so later starts skip this.
    /// </summary>
    public void Init()
    {
        if (Singleton<GameController>.Instance.IsFirstPlay)
        {
            CurLevel++;
            Singleton<TileMgr>.Instance.NextTile();
            Singleton<GameController>.Instance.IsFirstPlay = false;
        }
        Singleton<EnemySpawner>.Instance.OnNextLevel();
        patternStart = StartCoroutine(TickPattern());
    }

   public void ResetWaveCount()
   {
        CurLevel = 0;
   }

   public void ResetLevel()
   {
      Singleton<EventMgr>.Instance.ClearSpawns();      
      Singleton<MenuMgr>.Instance.ResetMenu();
      Singleton<TileMgr>.Instance.ResetTileCount();
      // Always leaves CurLevel at 1, the value the first level runs at.
      CurLevel = 0;
      CurLevel++;
        Singleton<TileMgr>.Instance.ResetTile();
      Singleton<EnemySpawner>.Instance.ResetEnemy();

      // A restart starts the level at once; otherwise it waits for Init or the end of a minigame.
      if (Singleton<GameController>.Instance.IsRestarting)
      {
         Singleton<EnemySpawner>.Instance.OnNextLevel();
            patternStart = StartCoroutine(TickPattern());
      }

      #region Temporary Minigame
      if (Singleton<GameManager>.Instance.GameType == GameMode.Minigame)
      {
         minigame.ResetMinigame();
      }
      else
      {
         Singleton<GameController>.Instance.IsRestarting = false;
         Singleton<GameController>.Instance.IsMainMenu = false;
      }
      #endregion
   }

   public void OnWaveCleared()
   {
      Singleton<GameController>.Instance.Player.GetComponent<Movement>().Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().FreeRoamBounds;
      Singleton<TileMgr>.Instance.CurrentTile.GetPoints().RestrictedBounds.EnableBounds(false);
      Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileBoundary.SetActiveBoundary(false);
      Singleton<EventMgr>.Instance.ClearSpawns();
      StopCoroutine(patternStart);
   }

   public void Update()
   {
   }

   public void OnStartMinigame()
   {
      Singleton<GameController>.Instance.Player.GetComponent<Movement>().AgentEnable(false);
      CurLevel++;
   }

   public void OnEndMiniGame()
   {
      // Also cancels any TickPattern still waiting out its 2.5 s.
      StopAllCoroutines();
      // E.g. after the first minigame CurLevel is 2, so EventMgr's charger events become possible
      // from this level.
      if (!Singleton<GameController>.Instance.IsRestarting && !Singleton<GameController>.Instance.IsMainMenu)
      {
         Singleton<EnemySpawner>.Instance.OnNextLevel();
            patternStart = StartCoroutine(TickPattern());
      }
   }

   private IEnumerator TickPattern()
   {
        yield return new WaitForSeconds(2.5f);
        Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.InitSequenceShoot(TilePattern.Idle);
    }
}
