using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The extras of a run (J28 minigame, J29 chests and power-ups, J32 tutorial, J33 audio), played from the
/// start with taps, touches, swipes, animation events and contacts as the engine delivers them.
/// </summary>
public class ExtrasTests : GameTest
{
    /// <summary>Spears the target until it dies.</summary>
    private void SpearDown(Component target)
    {
        for (int i = 0; i < 10 && target.GetComponent<Health>().IsAlive; i++)
        {
            Spear(target);
        }
    }

    /// <summary>Walks right to the tile's exit and into the next tile's trigger.</summary>
    private void WalkToTheNextTile()
    {
        Run("axis Horizontal 1");
        for (int i = 0; i < 100 && Player.transform.position.x < 28f; i++)
        {
            Run("frames 5");
        }
        Run("axis Horizontal 0", "send NextTileTrigger OnTriggerEnter Player(Clone)");
    }

    /// <summary>Runs frames until the runner meets the object (within a unit of it): nothing no higher than a step holds it up.</summary>
    private void RunTo(string name) => RunTo(Host.Find(name).transform);

    private void RunTo(Transform target)
    {
        for (int i = 0; i < 1000 && Player.transform.position.x < target.position.x - 1f; i++)
        {
            Run("frames 1");
        }
        Assert.True(Player.transform.position.x >= target.position.x - 1f);
    }

    /// <summary>A finger swipes across the screen.</summary>
    private void Swipe(float dx, float dy)
    {
        EngineHost.Touch(new Vector2(400f, 300f), TouchPhase.Began);
        Run("frames 1");
        EngineHost.Touch(new Vector2(400f + dx, 300f + dy), TouchPhase.Ended);
        Run("frames 1");
    }

    /// <summary>Swipes up or down to the lane at z (lane i lies at z 3 - i).</summary>
    private void SwipeToLane(float z)
    {
        for (int i = 0; i < 6 && Mathf.Abs(Player.transform.position.z - z) > 0.5f; i++)
        {
            Swipe(0f, z > Player.transform.position.z ? 120f : -120f);
            Run("frames 20");
        }
    }

    /// <summary>The nearest object of the kind ahead of the runner in the minigame's lanes.</summary>
    private static Transform Ahead<T>() where T : Component
    {
        return TileMgr.Instance.CurrentTile.GetComponentsInChildren<T>().Select(c => c.transform)
            .Where(t => t.position.x > Player.transform.position.x + 4f).OrderBy(t => t.position.x).FirstOrDefault();
    }

    [Fact]
    public void TheMinigameRunsTheLanesToTheNextEncounter()
    {
        StartRun();
        // A spear into the sand: the seeded run then lays patterns with obstacles.
        Run(Touch(new Vector3(10f, 0f, 3f)), "send PlayerModel OnAnimationKey", "frames 40");
        ClearWave();
        WalkToTheNextTile();
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 30");
        Assert.Equal(GameMode.Minigame, GameManager.Instance.GameType);
        Assert.Equal(2, LevelManager.Instance.CurLevel);
        Assert.Equal(0f, Player.transform.position.z, 2);

        // A right swipe drifting up goes one lane right (down the screen), as a plain right swipe does.
        Swipe(120f, 40f);
        Run("frames 20");
        Assert.Equal(-1f, Player.transform.position.z, 2);

        // Into the first obstacle: a rock stumbles the runner; a falling rock or spikes drop as it enters their zone.
        Transform obstacle = new[] { Ahead<RaltaTix.Minigame.Obstacle>(), Ahead<RaltaTix.Minigame.ObstacleTrigger>() }
            .Where(t => t != null).OrderBy(t => t.position.x).First();
        SwipeToLane(obstacle.position.z);
        RunTo(obstacle);
        if (obstacle.GetComponent<RaltaTix.Minigame.ObstacleTrigger>() != null)
        {
            Run("send Zone OnTriggerEnter Player(Clone)", "frames 40");
            GameObject dropped = Host.Find("Hit").transform.parent.gameObject;
            RunTo(dropped.transform);
            Run("send " + dropped.name + " OnCollisionEnter Player(Clone)", "send Hit OnTriggerEnter Player(Clone)");
        }
        else
        {
            Run("send " + obstacle.name + " OnTriggerEnter Player(Clone)");
        }
        Assert.Equal(2, Player.GetComponent<Health>().Current);

        // Through a seashell further on.
        float coins = GameController.Instance.PlayerData.AcquiredCoins;
        Transform shell = Ahead<MinigameSeaShell>();
        SwipeToLane(shell.position.z);
        RunTo(shell);
        Host.Find("PlayerPicker").SendMessage("OnTriggerEnter", shell.GetComponent<Collider>());
        Assert.Equal(coins + 1f, GameController.Instance.PlayerData.AcquiredCoins);

        // Spikes laid in the runner's lane ('t') drop at once as it enters their zone, and only once, though it
        // swipes out and back in while there.
        GameObject spikes = UnityEngine.Object.Instantiate(GameScene.Prefabs.transform.Find("SpikeZone").gameObject, Player.transform.position + new Vector3(3f, -0.65f, 0f), Quaternion.LookRotation(Vector3.down));
        GameObject zone = spikes.transform.Find("Zone").gameObject;
        RunTo(spikes.transform);
        for (int i = 0; i < 2 && zone.activeInHierarchy; i++)
        {
            zone.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
            Run("frames 10");
        }
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SpikeObstacle>());

        // A pickup of a random slot (a bomb) in the lane beside, which the runner passes without holding it up.
        Transform bomb = Ahead<MinigameBomb>();
        SwipeToLane(bomb.position.z + (bomb.position.z > 0f ? -1f : 1f));
        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");
        Assert.Equal(GameMode.Encounter, GameManager.Instance.GameType);
        Assert.Equal("Tile 2", TileMgr.Instance.CurrentTile.name);
        Assert.Contains(EnemySpawner.Instance.SpawnedEnemiesInTile, e => e.Health.IsAlive);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void AChestOpensIntoAPowerUpThatTakesEffect()
    {
        // The spawner rolls a chest for each new tile; the seeded run gets one within a few restarts.
        StartRun();
        for (int i = 0; i < 4 && Host.Find("PowerUps").transform.childCount == 0; i++)
        {
            Run("tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");
        }
        TreasureChest chest = Host.Find("TreasureChest(Clone)").GetComponent<TreasureChest>();
        for (int i = 0; i < 30 && chest.Health.IsAlive; i++)
        {
            Run(Touch(chest.transform.position), "send PlayerModel OnAnimationKey", "frames 2", "send Spear(Clone) OnCollisionEnter TreasureChest(Clone)");
        }
        Run("frames 150");
        Assert.True(chest == null);

        // With the wave alive it holds one of the unlocked power-ups: a new player has the shield.
        GameObject shield = Host.Find("PowerUpShield(Clone)");
        Assert.True(shield.GetComponent<Collider>().enabled);
        Run("send PlayerPicker OnTriggerEnter PowerUpShield(Clone)", "frames 100");
        Assert.True(Player.GetComponent<Health>().Invulnerable);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ShieldObj>());
        Assert.Contains("[SpecialSkillCanvas]", m_host.Screen());
        Assert.Equal("bgm_shield", AudioMgr.Instance.GetComponentsInChildren<AudioSource>().Last().clip.name);

        // The run's end clears what the power-ups left.
        Run("tap PauseBtn", "tap MainMenuBtn", "tap PromptYes", "frames 60");
        Assert.Null(UnityEngine.Object.FindObjectOfType<ShieldObj>());
        Assert.DoesNotContain("[SpecialSkillCanvas]", m_host.Screen());
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    private static string Step() => Tutorial.TutorialMgr.Instance.CurrentTutorialSequence.name;

    /// <summary>A first start on a new phone, through the tutorial's first five steps to the bomb picked up.</summary>
    private void ToTheBombStep()
    {
        // The tutorial is on, and so is the minigame's swipe lesson.
        GameConfig.IS_FIRST_TIME_MINIGAME = true;
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
        Tutorial.TutorialMgr tutorial = Tutorial.TutorialMgr.Instance;
        Assert.Equal("Tutorial1ShootEnemy", Step());

        SpearDown(tutorial.TutorialSpawnedEnemies[0].transform);
        Run("frames 10");
        Assert.Equal("Tutorial2SpawnEnemy", Step());
        Run("frames 300");
        Assert.Equal("Tutorial2HideInCover", Step());
        Run("send CoverTrigger OnTriggerStay Player(Clone)", "frames 40");
        Assert.Equal("Tutorial2ShootEnemy", Step());
        Run("axis Horizontal 1", "frames 10", "axis Horizontal 0");
        SpearDown(tutorial.TutorialSpawnedEnemies[0].transform);
        Run("frames 10");
        Assert.Equal("Tutorial3SpawnChest", Step());

        // The chest opens into a bomb; picking it up is the step's end.
        Run("frames 60");
        SpearDown(Host.Find("TutorialChest(Clone)").GetComponent<Health>());
        Run("frames 200", "send BombPickupZone OnTriggerEnter Player(Clone)", "frames 1");
    }

    [Fact]
    public void TheTutorialRunsItsTenStepsToTheEndAndALaterStartSkipsIt()
    {
        ToTheBombStep();
        Tutorial.TutorialMgr tutorial = Tutorial.TutorialMgr.Instance;

        // A tap on the bomb at once ends the next step once its tikis are in.
        Run("tap BombBtn", "frames 10");
        Assert.Equal("Tutorial3TapBomb", Step());
        Run("frames 190");
        Assert.Equal("Tutorial3ShootEnemy", Step());
        // Its tikis never throw: in from their walk, they stand idle.
        Run("frames 100");
        Assert.All(tutorial.TutorialSpawnedEnemies, t => Assert.IsType<GridTutorialIdle>(StateOf(t.GetComponent<Enemy>())));
        for (int i = 0; i < 20 && tutorial.TutorialSpawnedEnemies.Count > 0; i++)
        {
            Run(Touch(tutorial.TutorialSpawnedEnemies[0].transform.position), "send PlayerModel OnAnimationKey", "frames 29",
                "send CocoBomb(Clone) OnCollisionEnter BeachTerrain(Clone)", "frames 30");
        }
        Assert.Equal("Tutorial4TotemRemoveBarrier", Step());
        Run("frames 200");
        Assert.Equal("Tutorial4TotemDeath", Step());
        SpearDown(tutorial.SpawnedTutorialTotem.GetComponent<Health>());
        Run("frames 200");
        Assert.Equal("Tutorial5Minigame", Step());

        // The first minigame teaches the swipe with time stopped; a swipe both closes it and changes lane.
        WalkToTheNextTile();
        Run("send MinigameStart OnTriggerEnter Player(Clone)", "frames 60");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("[MinigameCanvas]", m_host.Screen());
        float z = Player.transform.position.z;
        Swipe(0f, 120f);
        Run("frames 40");
        Assert.Equal(GameConfig.GAME_TIME_SCALE, Time.timeScale);
        Assert.DoesNotContain("[MinigameCanvas]", m_host.Screen());
        Assert.Equal(z + 1f, Player.transform.position.z, 2);
        RunTo("MinigameTileTrigger");
        Run("send MinigameTileTrigger OnTriggerEnter Player(Clone)");
        RunTo("MinigameFinish");
        Run("send MinigameFinish OnTriggerEnter Player(Clone)", "frames 300");

        Assert.False(GameConfig.IS_TUTORIAL);
        Assert.Equal(1, PlayerPrefs.GetInt("IsDoneTutorial", 0));
        Assert.Equal(3, Player.GetComponent<Health>().Current);
        Assert.Equal(0, EngineHost.ErrorCount);

        Restart();
        Run("frames 400", "tap Tap", "frames 200", "tap StartBtn", "frames 150");
        Assert.False(GameConfig.IS_TUTORIAL);
        Assert.Empty(Tutorial.TutorialMgr.Instance.TutorialSpawnedEnemies);
        Assert.True(EnemySpawner.Instance.SpawnedEnemiesInTile.Count > 1);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void ARestartInTheTutorialStartsItAfreshWithNothingLeftOfTheStepItLeft()
    {
        ToTheBombStep();
        GameObject blocker = MenuMgr.Instance.GetInGameCanvas().TutorialPanelBlocker;
        Run("frames 60");
        Assert.True(blocker.activeSelf);

        // Restarted while the bomb step waits for its tap: step one again, with its own wait only and no blocker.
        Run("tap PauseBtn", "tap RestartBtn", "tap PromptYes", "frames 150");
        Assert.Equal("Tutorial1ShootEnemy", Step());
        Assert.Equal(1, Handlers(Tutorial.TutorialMgr.Instance, "ExecuteTutorial"));
        Assert.False(blocker.activeSelf);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void SpecialTracksPlayOverTheBeachMusicAndFadeBackToIt()
    {
        StartRun();
        AudioSource bgm = AudioMgr.Instance.AudioSources[0];
        Assert.Equal("bgm_beach", bgm.clip.name);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0.5f, bgm.volume, 3);

        // Slow motion: its track on the MusicSlow clock plays at 0.9, as the Enemy clock runs at 0.1.
        PickUp("PowerUpSlowMo");
        Run("frames 50");
        AudioSource special = AudioMgr.Instance.transform.GetChild(0).GetComponent<AudioSource>();
        Assert.Equal("bgm_slowmo", special.clip.name);
        Assert.True(bgm.mute);
        Assert.Equal(0.9f, special.pitch, 3);
        Assert.Equal(0.1f, Chronos.Timekeeper.instance.Clock("Enemy").timeScale, 3);
        Assert.Contains(AudioMgr.Instance.AudioSources.Skip(1), s => s.clip != null && s.clip.name == "sfx_slowmo" && s.isPlaying);

        // Its time up, the track fades out and goes, and the beach music fades back in.
        Run("frames 560");
        Assert.Equal(1f, Chronos.Timekeeper.instance.Clock("Enemy").timeScale, 3);
        Assert.False(bgm.mute);
        Run("frames 150");
        Assert.Equal(0, AudioMgr.Instance.transform.childCount);
        Assert.Equal(0.5f, bgm.volume, 3);

        // Tikiments: the ally's track starts after the pickup's sound, and ends with the ally.
        PickUp("PowerUpTikiments");
        Run("frames 30");
        Assert.NotNull(Host.Find("TikimentsAlly(Clone)"));
        Assert.Equal("bgm_tikiments", AudioMgr.Instance.transform.GetChild(0).GetComponent<AudioSource>().clip.name);
        Run("frames 650");
        Assert.Null(UnityEngine.Object.FindObjectOfType<TikimentsAI>());
        Assert.False(bgm.mute);
        Assert.Equal(0, AudioMgr.Instance.transform.childCount);
        Assert.Equal(0.5f, bgm.volume, 3);
        Assert.Equal(0, EngineHost.ErrorCount);
    }

    [Fact]
    public void AThrownSeashellAddsItsWorthAndPowerUpsWithoutAClassOfTheirOwnTakeEffect()
    {
        StartRun();

        // A seashell thrown out of a chest flies to the player and is picked up there.
        float coins = GameController.Instance.PlayerData.AcquiredCoins;
        Collectible shell = UnityEngine.Object.Instantiate(ItemMgr.Instance.m_seashellItem, Player.transform.position + new Vector3(3f, 0f, 2f), Quaternion.identity);
        shell.isAbsorbable = true;
        Run("frames 60");
        Assert.True(shell == null);
        Assert.Equal(coins + 1f, GameController.Instance.PlayerData.AcquiredCoins);

        // Insta-kill: five to every living enemy of the tile; the minions fall, the totem's barrier holds.
        PickUp("PowerUpInstaKill");
        Assert.All(EnemySpawner.Instance.SpawnedEnemiesInTile, e => Assert.Equal(e is Totem, e.Health.IsAlive));
        Assert.Contains("[SpecialSkillCanvas]", m_host.Screen());

        // Rambo: the player mans the gatling, which fires on the totem, until its time is up.
        PickUp("PowerUpRambo");
        Run("frames 5");
        Assert.True(Player.GetComponent<Movement>().IsMounted);
        Assert.Equal("bgm_rambo", AudioMgr.Instance.transform.GetChild(0).GetComponent<AudioSource>().clip.name);
        Run("frames 500");
        Assert.False(Player.GetComponent<Movement>().IsMounted);
        Assert.False(EnemySpawner.Instance.SpawnEnemiesIsAlive);
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
