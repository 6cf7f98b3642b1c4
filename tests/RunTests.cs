/*
 * Plays whole runs through the host. Each test calls StartRun from GameTest, which marks the
 * tutorial done, restarts the host and scripts the title and Start taps. It then drives the run
 * with script lines, direct SendMessage contacts and the shared helpers Touch, Spear, Die and
 * PickUp. Assertions read live objects found by name, the text that m_host.Screen renders, and the
 * captured console log. Most tests end by requiring EngineHost.ErrorCount to be zero, so an engine
 * error logged along the way fails a test even when its other asserts pass.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// A run (J13-J18, J30, J31): a returning player (the tutorial done, so the first wave is the totem and its
/// grid minions) taps Start on the main menu; the run is played with touches, the joystick, the weapon buttons,
/// animation events and contacts as the engine delivers them.
/// </summary>
public class RunTests : GameTest
{
    [Fact]
    public void StartSpendsEnergyWalksInAndSpawnsTheFirstWave()
    {
        StartRun();

        // Energy is read after the single Start tap. The restart and retry tests below read 3, one
        // less for each further start.
        Assert.Equal(4, TestDataMgr.Instance.SaveData.m_energy);
        // After StartRun's 150 frames of walk-in, the player stands at x 6 on the arena's centre
        // line.
        Assert.Equal(new Vector3(6f, 0f, 0f), Player.transform.position);
        Assert.Equal(GameMode.Encounter, GameManager.Instance.GameType);
        Assert.True(TileMgr.Instance.CurrentTile.GetPoints().RestrictedBounds.GetComponentInChildren<BoxCollider>().enabled);
        // The totem comes first in the spawn list, ahead of the grid minions. The minions keep
        // their plain names, without "(Clone)".
        Assert.Equal(new[] { "Totem(Clone)", "LightFootTiki", "LightFootTiki", "HeavyFootTiki" }, EnemySpawner.Instance.SpawnedEnemiesInTile.Select(e => e.name));
        string screen = m_host.Screen();
        Assert.Contains("[GameHudCanvas]", screen);
        Assert.Contains("[InGameCanvas]", screen);
        Assert.DoesNotContain("[MainMenuCanvas]", screen);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void JoystickAndKeysMoveThePlayerWithinTheBoundsAndTheFireWallKnocksItBack()
    {
        StartRun();

        // Starting from x 6, 100 frames of a full-right drag end at x 13.5, compared to two
        // decimals. The drag back to 0 releases the stick before the next input.
        Run("drag AnalogTouchArea 40 0", "frames 100", "drag AnalogTouchArea 0 0");
        Assert.Equal(13.5f, Player.transform.position.x, 2);
        Run("axis Vertical -1", "frames 100", "axis Vertical 0");
        Assert.Equal(-5.5f, Player.transform.position.z, 2);

        // Stopped at the arena's front, the player stands in the fire wall's flames: the engine's contact knocks it
        // back out of them, and half a second on it moves again.
        float fire = Host.Find("FireDamage").GetComponent<Collider>().bounds.min.x;
        // Precondition for the knockback: the controller's box reaches past the flames' near edge.
        Assert.True(Player.GetComponent<CharacterController>().bounds.max.x > fire);
        Run("send FireDamage OnTriggerEnter Player(Clone)", "frames 10");
        // The contact pushes the player from 13.5 back to 12, 1.5 units, and costs one of its
        // three health points.
        Assert.Equal(12f, Player.transform.position.x, 2);
        Assert.True(Player.GetComponent<CharacterController>().bounds.max.x < fire);
        Assert.Equal(2, Player.GetComponent<Health>().Current);
        // The 25 frames let the knockback end, and the leftward axis must then move the player
        // below x 11.
        Run("frames 25", "axis Horizontal -1", "frames 10", "axis Horizontal 0");
        Assert.True(Player.transform.position.x < 11f);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ATouchOnTheGroundThrowsASpearThatKillsAMinion()
    {
        StartRun();
        Enemy tiki = Host.Find("LightFootTiki").GetComponent<Enemy>();

        // A touch on a button is not a throw.
        EventSystem.current.pointerOverUI = true;
        Run(Touch(tiki.transform.position));
        Assert.False(Player.GetComponent<Shooter>().IsThrowing);
        EventSystem.current.pointerOverUI = false;

        // After 29 frames the spear is in flight, and the player has turned to face the tiki along
        // +x.
        Run(Touch(tiki.transform.position), "send PlayerModel OnAnimationKey", "frames 29");
        Assert.True(Player.transform.forward.x > 0.9f);
        Run("send Spear(Clone) OnCollisionEnter LightFootTiki");

        Assert.False(tiki.Health.IsAlive);
        // One kill shows as +1 score and an x1 kill streak.
        Assert.Equal("+1", Host.Find("ScoreText").GetComponent<TMPro.TMP_Text>().text);
        Assert.Contains("KillText=x1", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void TheBombButtonThrowsABombThatBlastsAroundAndCountsDown()
    {
        // The callback runs at the main menu, before the Start tap, so the run begins holding one
        // bomb.
        StartRun(() => TestDataMgr.Instance.SaveData.SetBombs(1));
        Enemy tiki = Host.Find("HeavyFootTiki").GetComponent<Enemy>();
        Assert.Contains("BombCount=1", m_host.Screen());

        // The bomb tap swaps the weapon, the touch aims it, the animation key releases it, and its
        // contact with the ground blasts. The heavy tiki is hit by the blast without being struck
        // directly.
        Run("tap BombBtn", Touch(tiki.transform.position), "send PlayerModel OnAnimationKey", "frames 29", "send CocoBomb(Clone) OnCollisionEnter BeachTerrain(Clone)");
        Assert.Equal(1, tiki.Health.Current);
        Assert.Contains("BombCount=0", m_host.Screen());

        // With none left the bomb button does nothing; a bomb picked up fills it again.
        Run("tap BombBtn");
        // With zero bombs the tap leaves the spear equipped.
        Assert.Equal(WeaponType.Spear, Player.GetComponent<PlayerEquipment>().CurrentWeaponType);
        UnityEngine.Object.Instantiate(PowerUpMgr.Instance.powerUpBomb, Player.transform.position, Quaternion.identity);
        Run("send PlayerPicker OnTriggerEnter PowerUpBomb(Clone)");
        Assert.Contains("BombCount=1", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    /// <summary>Waits for the heavy tiki to go for a throw, then its animation event releases the spear.</summary>
    private void EnemyThrows()
    {
        Enemy thrower = Host.Find("HeavyFootTiki").GetComponent<Enemy>();
        // Polls at most 100 times, 10 frames apart, for the heavy tiki's ThrowSpear animator flag.
        // If the flag never comes, it goes on anyway.
        for (int i = 0; i < 100 && !thrower.Animator.GetBool("ThrowSpear"); i++)
        {
            Run("frames 10");
        }
        // The animation key releases the enemy spear, and 20 frames let it fly.
        Run("send HeavyFootTiki OnAnimationKey", "frames 20");
    }

    [Fact]
    public void ACoverHidesThePlayerUntilItMovesAndBreaksUnderHits()
    {
        StartRun();
        CoverTest cover = Host.Find("Cover(Clone)").GetComponent<CoverTest>();

        // A stay contact with the cover's trigger puts the player into hiding.
        Run("send CoverTrigger OnTriggerStay Player(Clone)", "frames 10");
        Assert.True(Player.GetComponent<Movement>().IsHiding);
        EnemyThrows();
        Run("send EnemySpear(Clone) OnTriggerEnter Player(Clone)");
        // While hiding, the enemy spear's contact leaves all three health points.
        Assert.Equal(3, Player.GetComponent<Health>().Current);

        // Ten frames of movement end the hiding and the durability that came with it.
        Run("axis Horizontal 1", "frames 10", "axis Horizontal 0");
        Assert.False(Player.GetComponent<Movement>().IsHiding);
        Assert.False(Player.GetComponent<Health>().Durable);

        // Spears the cover at most 30 times, stopping as soon as its health is gone.
        for (int i = 0; i < 30 && cover.Health.IsAlive; i++)
        {
            Spear(cover);
        }
        Run("frames 60");
        // Uses Unity's overloaded equality, under which a destroyed object compares equal to null.
        Assert.True(cover == null);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void HitsHurtAndBlinkThePlayerAndItsDeathEndsInGameOver()
    {
        StartRun();
        EnemyThrows();
        Run("send EnemySpear(Clone) OnTriggerEnter Player(Clone)", "frames 10");
        Health health = Player.GetComponent<Health>();
        // One spear hit takes health from 3 to 2 and starts the invulnerable blink.
        Assert.Equal(2, health.Current);
        Assert.True(health.Invulnerable);
        // The health bar shows 2 of 3, about 0.667, checked to three decimals.
        Assert.Equal(2f / 3f, Host.Find("HealthFill").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);

        // While it blinks further hits do nothing; after it they hurt again.
        Run("send FireDamage OnTriggerEnter Player(Clone)");
        Assert.Equal(2, health.Current);
        // Each 120-frame wait outlasts the blink, so both later fire hits land: 2 to 1, then 1 to
        // 0.
        Run("frames 120", "send FireDamage OnTriggerEnter Player(Clone)", "frames 120", "send FireDamage OnTriggerEnter Player(Clone)");
        Assert.False(health.IsAlive);
        // The game over screen is not shown at the moment of death; it appears only after the 60
        // frames that follow.
        Assert.DoesNotContain("[GameOverCanvas]", m_host.Screen());
        Run("frames 60");
        Assert.Contains("[GameOverCanvas]", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void PauseFreezesTheRunAndLeadsToResumeInfoSettingsRestartAndMainMenu()
    {
        StartRun(() => TestDataMgr.Instance.SaveData.SetBombs(3));
        Run("tap PauseBtn");
        // Pausing stops time completely and lowers the first audio source to 0.1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.1f, AudioMgr.Instance.AudioSources[0].volume, 3);
        Assert.Contains("[PauseCanvas]", m_host.Screen());
        Assert.DoesNotContain("[InGameCanvas]", m_host.Screen());

        Run("tap CharacterInfoBtn");
        Assert.Contains("LifeStat=Life: 3", m_host.Screen());
        Run("tap InfoBackBtn", "tap SettingsBtn");
        Assert.Contains("[InGameSettingsCanvas]", m_host.Screen());
        Run("tap OkBtn", "tap ResumeBtn");
        // Resuming sets the time scale back to the game's configured scale, not to 1.
        Assert.Equal(GameConfig.GAME_TIME_SCALE, Time.timeScale);
        Assert.Contains("[InGameCanvas]", m_host.Screen());

        // Restart spends energy and walks a new tiki in, holding the bombs held before.
        Run("tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");
        // The restart costs one more energy, 4 to 3, and puts the player back at the walk-in spot.
        Assert.Equal(3, TestDataMgr.Instance.SaveData.m_energy);
        Assert.Equal(new Vector3(6f, 0f, 0f), Player.transform.position);
        Assert.Contains("BombCount=3", m_host.Screen());

        // The main menu button gives up the run.
        Run("tap PauseBtn", "tap MainMenuBtn", "tap PromptYes", "frames 60");
        // Choosing the main menu from pause ends on the game over screen, not on the main menu.
        Assert.Contains("[GameOverCanvas]", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void PausesMainMenuGivesUpTheRunOutsideTheTestingSceneToo()
    {
        StartRun();
        // The script's set command clears GameController's private m_isGameTesting flag before the
        // same pause path is taken.
        Run("set GameController m_isGameTesting false", "tap PauseBtn", "tap MainMenuBtn", "tap PromptYes", "frames 60");
        Assert.Contains("[GameOverCanvas]", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void GameOverBanksTheRunAndOffersReviveRetryAndMainMenu()
    {
        // The banner shows in the menus, never in a run.
        StartRun(() => Assert.True(BannerView.OnScreen));
        Assert.False(BannerView.OnScreen);
        Die();
        string results = m_host.Screen();
        Assert.Contains("AchievementCoins=+50", results);
        Assert.Contains("Description=Die 1 time", results);
        // The first death completes "Die 1 time" and banks its 50 coins into the player's total.
        Assert.Equal(50f, GameController.Instance.PlayerData.TotalCoins);

        // The first revive is a rewarded ad.
        Run("tap ReviveBtn", "frames 10");
        // The rewarded ad is detected only through its line in the captured log.
        Assert.Contains("[Ads] rewarded video shown", m_log.ToString());
        Assert.Equal(3, Player.GetComponent<Health>().Current);
        Assert.DoesNotContain("[GameOverCanvas]", m_host.Screen());

        // The second costs gems.
        Die();
        Run("tap ReviveBtn");
        // The second revive asks for 10 gems, which a fresh save cannot pay.
        Assert.Contains("MessageText=Are you sure you want to revive with 10 Gems?", m_host.Screen());
        Run("tap PromptYes");
        Assert.Contains("MessageText=Not enough gems", m_host.Screen());

        // PromptOK dismisses the refusal. The retry spends energy (4 to 3) and starts again with
        // full health.
        Run("tap PromptOK", "tap RetryBtn", "tap PromptYes", "frames 150");
        Assert.Equal(3, TestDataMgr.Instance.SaveData.m_energy);
        Assert.Equal(3, Player.GetComponent<Health>().Current);
        // Once the revive offer runs out, only retry and main menu are left; the third death shows an interstitial first.
        Assert.DoesNotContain("[Ads] interstitial shown", m_log.ToString());
        Die();
        // The interstitial appears on the third death of this test, the first one after the retry.
        Assert.Contains("[Ads] interstitial shown", m_log.ToString());
        Run("frames 300", "tap MainMenuBtn", "tap PromptYes", "frames 100");
        Assert.Contains("[MainMenuCanvas]", m_host.Screen());
        // Back at the main menu, the banner shows again.
        Assert.True(BannerView.OnScreen);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    // ---- Health's rules ----

    [Fact]
    public void AHealthDiesOnceAndHealsNoFurtherThanItsMax()
    {
        StartRun();
        Enemy tiki = Host.Find("LightFootTiki").GetComponent<Enemy>();
        for (int i = 0; i < 2; i++)
        {
            // Two spear contacts reach the same tiki with no frames in between; the kill count
            // staying at x1 shows the second one does not kill it again.
            Run(Touch(tiki.transform.position), "send PlayerModel OnAnimationKey", "send Spear(Clone) OnCollisionEnter LightFootTiki");
        }
        Assert.Contains("KillText=x1", m_host.Screen());

        Run("send FireDamage OnTriggerEnter Player(Clone)");
        Assert.Equal(2, Player.GetComponent<Health>().Current);
        for (int i = 0; i < 2; i++)
        {
            UnityEngine.Object.Instantiate(PowerUpMgr.Instance.powerUpHealth, Player.transform.position, Quaternion.identity);
            Run("send PlayerPicker OnTriggerEnter PowerUpLife(Clone)");
        }
        // From 2 health, two life pickups stop at the maximum of 3, not 4.
        Assert.Equal(3, Player.GetComponent<Health>().Current);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    // ---- Faults mended ----

    [Fact]
    public void TheHudAndTheInGameCanvasListenOnceHoweverOftenTheyAreShown()
    {
        StartRun();
        Run("tap PauseBtn", "tap ResumeBtn");
        // Handlers reads the private delegate by reflection. After a pause and resume there is
        // still exactly one subscriber.
        Assert.Equal(1, Handlers(Player.GetComponent<Player>(), "HitEffects"));

        Run("tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");
        Assert.Equal(1, Handlers(Player.GetComponent<Player>(), "HitEffects"));
        // After a restart, both the player's hit event and the kill event still have exactly one
        // subscriber each.
        Assert.Equal(1, Handlers(GameController.Instance.PlayerData, "KillAdded"));
    }

    [Fact]
    public void ARestartFromPauseBanksTheNewRunOnTopOfTheLast()
    {
        StartRun();
        Die();
        Assert.Equal(50f, GameController.Instance.PlayerData.TotalCoins);
        Run("tap ReviveBtn", "frames 10", "tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");

        // The new run's first death banks the revive's 50 coins on top.
        Die();
        // The new run's first death adds another 50 coins to the total, making 100.
        Assert.Equal(100f, GameController.Instance.PlayerData.TotalCoins);
    }

    [Fact]
    public void AShieldOutlastsABlinkAndASecondShieldRestartsIt()
    {
        StartRun();
        Run("send FireDamage OnTriggerEnter Player(Clone)");
        PickUp("PowerUpShield");
        // The fire hit starts a blink; 150 frames outlast the 120 frames that Die treats as past
        // the blinking, so invulnerability now comes from the shield.
        Run("frames 150");
        Health health = Player.GetComponent<Health>();
        Assert.True(health.Invulnerable);

        PickUp("PowerUpShield");
        Run("frames 5");
        Assert.NotNull(Player.GetComponent<ShieldEffect>());
        // A second shield leaves exactly one shield effect and one shield object, not two.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ShieldObj>());
        Run("frames 600");
        Assert.False(health.Invulnerable);
        // 600 frames later both the invulnerability and the effect are gone.
        Assert.Null(Player.GetComponent<ShieldEffect>());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void SlowMotionSlowsTheEnemiesAndEndsOnceItsTimeIsUpOrTheRunIs()
    {
        StartRun();
        PickUp("PowerUpSlowMo");
        Run("frames 300");
        // A tiki's Timeline puts its animator and agent on the Enemy clock.
        Enemy tiki = EnemySpawner.Instance.SpawnedEnemiesInTile.First(e => e is GridTiki && e.Health.Current == 2);
        // Under slow motion the agent runs at 0.1 times the tiki's move speed, in step with the
        // Enemy clock.
        Assert.Equal(0.1f * tiki.Stats.MoveSpeed.Value, tiki.Agent.speed, 3);
        Assert.Equal(0.1f, Chronos.Timekeeper.instance.Clock("Enemy").localTimeScale, 3);

        // A slow spear meanwhile: the slow takes the animator's own speed (not the clock's) and gives it back once both are over.
        for (int i = 0; i < 100 && ThrownSpear?.name != "SlowSpear(Clone)"; i++)
        {
            Run(Touch(tiki.transform.position), "send PlayerModel OnAnimationKey", "frames 2");
        }
        ThrownSpear.SendMessage("OnCollisionEnter", tiki.GetComponent<Collider>());
        Run("frames 1");
        // The slow spear sets the animator's own speed to 0.3.
        Assert.Equal(0.3f, tiki.Animator.speed, 3);
        // Steps single frames, up to 1000, until the slow-motion effect leaves the player.
        for (int i = 0; i < 1000 && Player.GetComponent<SlowMoEffect>() != null; i++)
        {
            Run("frames 1");
        }
        Assert.Equal(1f, Chronos.Timekeeper.instance.Clock("Enemy").localTimeScale, 3);
        Run("frames 150");
        // 150 frames after the clock returns to 1, the animator's own speed is back at 1 too.
        Assert.Equal(1f, tiki.Animator.speed, 3);

        // Cut short by a restart, it leaves the new run at full speed and without its banner.
        PickUp("PowerUpSlowMo");
        Run("frames 100", "tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");
        // A restart 100 frames into slow motion leaves the Enemy clock at full speed and removes
        // the skill banner.
        Assert.Equal(1f, Chronos.Timekeeper.instance.Clock("Enemy").localTimeScale, 3);
        Assert.DoesNotContain("[SpecialSkillCanvas]", m_host.Screen());
    }
}
