/*
 * Handles the player's damage, healing, death and instant-kill power-up on top of a Health
 * component and a PlayerState. Hits arrive through OnHit or OnStumble, which check the alive state
 * and Health flags before dealing damage and raising HitEffects. OnHit also starts an invulnerable
 * phase, which Update counts down while blinking the toBlink objects. The Health.Death event,
 * hooked in Init, drives OnDeath: it records stats, plays a death animation and after one second
 * ends the game and shows the game-over canvas. Init must run before any hit or heal, since Health
 * and pState are only fetched there.
 */
using System;
using RaltaTix.Minigame;
using UnityEngine;

public class Player : MonoBehaviour, IHittable
{
  #region Inspector
  [SerializeField]
  private Animator animator;

  /// <summary>
  /// Seconds between blink toggles during the invulnerable phase.
  /// </summary>
  private float m_blinkDelayTime = 0.1f;
  private bool m_isBlinking;
  private float m_blinkDelayTimer;
  private GameObject m_barrier;
  #endregion

  private PlayerState pState;

  [SerializeField]
  private PlayerData pData;

  [SerializeField]
  private float invulnerableTimeAfterDamage = 2f;
  [SerializeField]
  private GameObject[] toBlink;

  public PlayerData PlayerData
  {
    get { return pData; }
    set { pData = value; }
  }

  public Health Health { get; private set; }

  public Animator Animator { get { return animator; } }

  public event Action HitEffects;
  public event Action HealEffects;

  public void Init(PlayerData pData)
  {
    DebugMode.LogPlayer("[Init] Character");
    Health = GetComponent<Health>();
    pState = GetComponent<PlayerState>();
    Health.Death += OnDeath;
    PlayerData = pData;
  }

  private void Update()
  {
    CountdownInvulnerablePhase();
  }

  /// <summary>
  /// While blinking, adds frame time to the invulnerable timer and flips the blink objects once
  /// m_blinkDelayTimer reaches m_blinkDelayTime. The flipping frame adds no time, so each cycle
  /// lasts 0.1 s plus one frame. Once the timer reaches invulnerableTimeAfterDamage (2 s by
  /// default), StopInvulnerablePhase ends it.
  /// </summary>
  void CountdownInvulnerablePhase()
  {
    if (m_isBlinking)
    {
      if (m_invulnerableTimer < invulnerableTimeAfterDamage)
      {
        m_invulnerableTimer += Time.deltaTime;

        if (m_blinkDelayTimer < m_blinkDelayTime)
        {
          m_blinkDelayTimer += Time.deltaTime;
        }
        else if (m_blinkDelayTimer >= m_blinkDelayTime)
        {
          m_blinkDelayTimer = 0;
          // Each of the first three entries inverts its own current state, so they blink in step
          // only if they start in the same state. The array needs at least three entries.
          toBlink[0].SetActive(!toBlink[0].activeInHierarchy);
          toBlink[1].SetActive(!toBlink[1].activeInHierarchy);
          toBlink[2].SetActive(!toBlink[2].activeInHierarchy);
        }
      }
      else if (m_invulnerableTimer >= invulnerableTimeAfterDamage)
      {
        StopInvulnerablePhase();
      }

    }
  }

  private Coroutine invulnerableCoroutine;
  public Coroutine InvulnerableCoroutine { get { return invulnerableCoroutine; } }

  /// <summary>
  /// Resets both timers so each new phase runs the full window. The Invulnerable flag makes OnHit
  /// skip further hits until the phase ends.
  /// </summary>
  public void StartInvulnerablePhase()
  {
    m_isBlinking = true;
    Health.Invulnerable = true;
    m_invulnerableTimer = 0;
    m_blinkDelayTimer = 0;
  }

  /// <summary>
  /// Forces all three blink objects back on, so the player ends visible whichever way the last
  /// toggle left them.
  /// </summary>
  public void StopInvulnerablePhase()
  {
    m_isBlinking = false;
    Health.Invulnerable = false;
    toBlink[0].SetActive(true);
    toBlink[1].SetActive(true);
    toBlink[2].SetActive(true);
  }



  float m_invulnerableTimer = 0;
  public GameObject[] ToBlink { get { return toBlink; } }

  /// <summary>
  /// Deals 5 damage to each living enemy in the tile and counts each one toward the instakill
  /// achievement. It then fires the kill-all-chargers event and shows the single-use special skill
  /// panel. With no enemies it returns at once and shows no panel.
  /// </summary>
  public void InstaKill()
  {
    if (Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count <= 0)
      return;

    int maxCount = Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count;
    for (int i = 0; i < maxCount; i++)
    {
      if (Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile[i].GetComponent<Health>().IsAlive)
      {
        Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile[i].GetComponent<Health>().TakeDamage(5, this.gameObject);

        var enemyType = Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile[i].EnemyStat.enemyType;
        Singleton<AchievementMgr>.Instance.CheckEnemyForInstakill(enemyType, 1);
      }
    }

    Singleton<EventMgr>.Instance.KillAllChargerEvent();
    Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
    SpecialSkillCanvas canvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SPECIALSKILL_CANVAS) as SpecialSkillCanvas;
    canvas.SpecialSkillPanel(PowerUpType.InstaKill, DurationType.Single);
  }

  public void OnBarrier(GameObject barrier){
     // A barrier sets invulnerability directly; the shield stops a running blink first, as its
     // end would clear that flag too.
     this.Health.Invulnerable = true;
     // Kept so RemoveBarrier can destroy it; a second call replaces the stored reference.
     m_barrier = barrier;
  }

public void RemoveBarrier(){
   // Clears invulnerability and destroys the object stored by OnBarrier, which must have run
   // first.
   this.Health.Invulnerable = false;
     Destroy(m_barrier.gameObject);
}

  /// <summary>
  /// Deals the same 5 damage as InstaKill to each living enemy, without achievements, events or UI.
  /// Enemies with no Health component are skipped.
  /// </summary>
  public void CheatCocoBomb()
  {
    foreach (var enemy in Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile)
    {
      if (enemy.GetComponent<Health>())
      {
        if (!enemy.GetComponent<Health>().IsAlive)
          continue;

        enemy.GetComponent<Health>().TakeDamage(5, this.gameObject);
      }
    }
  }

  public void OnHeal(int heal)
  {
    DebugMode.Log(heal.ToString());
    Health.TakeHeal(heal);
    // Invoking an event with no subscribers throws, so HealEffects needs a handler by this point.
    HealEffects();
  }

  /// <summary>
  /// Heals the same way, but raises HealEffects only on a revive; ResetCharacter calls this
  /// overload.
  /// </summary>
  public void OnHeal(int heal, bool isRevived)
  {
    DebugMode.Log(heal.ToString());
    Health.TakeHeal(heal);
    if (isRevived)
    {
      HealEffects();
    }
  }

  /// <summary>
  /// Only an alive player reacts. The Damaged trigger needs more than 1 health before the hit. In
  /// the tutorial, damage is skipped at 1 health, so the player cannot die there, yet HitEffects
  /// and the invulnerable phase still run. For example, a tutorial hit at 1 health plays no
  /// animation and deals no damage, but the player still blinks.
  /// </summary>
  public void OnHit(GameObject hitter, HitEventArgs args)
  {

    if (pState.GetCurrentState() == PState.Alive)
    {

      // Durable is checked before Invulnerable, so a durable player gets no damage, no effects and
      // no blink.
      if (Health.Durable)
        return;

      if (!Health.Invulnerable)
      {
        if (Health.Current > 1)
        {
          animator.SetTrigger("Damaged");
        }

        if (!GameConfig.IS_TUTORIAL)
        {
          Health.TakeDamage(args.damage, hitter);
        }
        else
        {
          if (Health.Current > 1)
          {
            Health.TakeDamage(args.damage, hitter);
          }
        }

        HitEffects();
        StartInvulnerablePhase();
      }
    }
  }

  /// <summary>
  /// Clears power-ups, the blink phase, Durable and Invulnerable first, so none of them is still
  /// set when damage equal to Health.Max is dealt. The game-over canvas is then told the death was
  /// an instant kill.
  /// </summary>
  public void InstantKillPlayer()
  {
    Singleton<PowerUpMgr>.Instance.Reset();
    StopInvulnerablePhase();
    Health.Durable = false;
    Health.Invulnerable = false;

    Health.TakeDamage(Health.Max, null);
    GameOverCanvas canvas = Singleton<MenuMgr>.Instance.GetMenuCanvas(MenuCanvasType.GAMEOVER_CANVAS) as GameOverCanvas;
    canvas.IsPlayerInstantKill = true;
  }


  /// <summary>
  /// Unlike OnHit, ignores Durable and Invulnerable and starts no blink phase. Outside the tutorial
  /// it always deals damage. In the tutorial it always plays Stumble but deals damage and raises
  /// HitEffects only above 1 health, so at 1 health the player stumbles unharmed.
  /// </summary>
  public void OnStumble(GameObject hitter, HitEventArgs args)
  {
    if (pState.GetCurrentState() == PState.Alive)
    {
      if (!GameConfig.IS_TUTORIAL)
      {
        if (Health.Current > 1)
        {
          animator.SetTrigger("Stumble");
        }

        Health.TakeDamage(args.damage, hitter);
        HitEffects();
      }
      else
      {
        animator.SetTrigger("Stumble");

        if (Health.Current > 1)
        {
          Health.TakeDamage(args.damage, hitter);
          HitEffects();
        }

      }
    }
  }

  /// <summary>
  /// Runs from Health.Death. It adds one death to both the game-over canvas and the GameController
  /// total, then sets the Death state, which makes OnHit and OnStumble ignore later hits.
  /// </summary>
  void OnDeath()
  {
    Singleton<AchievementMgr>.Instance.UpdateDiedAchievementProgress(AchievementType.Died, 1);
    GameOverCanvas canvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.GAMEOVER_CANVAS) as GameOverCanvas;
    canvas.CurrentDeaths += 1;

    Singleton<GameController>.Instance.TotalDeaths += 1;

    // Endless mode uses the Dead animation and other difficulties use StumbleDeath; ResetCharacter
    // clears both.
    if (Singleton<EnemySpawner>.Instance.CurrentDifficulty == GameDifficulty.Endless)
      animator.SetBool("Dead", true);
    else
      animator.SetBool("StumbleDeath", true);

    pState.SetState(PState.Death);
    Singleton<AudioMgr>.Instance.PauseBGM();

    // After one second, GameOver runs. The game-over canvas then shows either at once or from the
    // interstitial's callback, when an ad is due and ads are not disabled in the save data.
    LeanTween.delayedCall(1, () =>
    {
      Singleton<GameController>.Instance.GameOver();

      if (Singleton<AdsMgr>.Instance.ShouldShowAd && !Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled)
      {
        Singleton<AdsMgr>.Instance.GetInterstitial(() =>
        {
          Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.GAMEOVER_CANVAS, true);
        });
      }
      else
      {
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.GAMEOVER_CANVAS, true);
      }
    });
  }

  /// <summary>
  /// Clears both death flags and sets Alive before healing, so hits are accepted again once the
  /// player is revived.
  /// </summary>
  public void ResetCharacter(int lifeGain, bool isRevived)
  {
    animator.SetBool("Dead", false);
    animator.SetBool("StumbleDeath", false);
    pState.SetState(PState.Alive);
    OnHeal(lifeGain, isRevived);
  }
}
