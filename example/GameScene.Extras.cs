using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chronos;
using Game;
using RaltaTix.Minigame;
using Tutorial;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The extras of a run: the Chronos clocks, power-ups and chests (the power-up lists of the run's
/// PowerUpMgr, PowerupSpawner), the runner minigame (its tile, pickups, obstacles, swipe reader and swipe
/// tutorial canvas) and the tutorial (TutorialMgr with its steps and the objects they use).
/// </summary>
public static partial class GameScene
{
    static partial void BuildExtras()
    {
        BuildClocks();
        BuildPowerUps();
        BuildMinigame();
        BuildTutorial();
    }

    // ---- Chronos: the global clocks that SlowMoEffect and the special music run on ----

    private static void BuildClocks()
    {
        GameObject keeper = Obj("Timekeeper", null, typeof(Timekeeper));
        Obj("EnemyClock", keeper, typeof(GlobalClock)).GetComponent<GlobalClock>().key = "Enemy";
        Obj("MusicSlowClock", keeper, typeof(GlobalClock)).GetComponent<GlobalClock>().key = "MusicSlow";
    }

    // ---- Power-ups and chests ----

    [Serializable]
    private class PrefabNames
    {
        public List<string> m_availablePowerUps = new List<string>();
    }

    private static void BuildPowerUps()
    {
        GameObject barrier = Prefab("ShieldBarrier", typeof(ShieldObj));
        var shield = PowerUpPrefab<ShieldUp>("PowerUpShield", PowerUpType.Invulnerable, "Shield");
        Set(shield, "m_skillDuration", 10f);
        Set(shield, "m_barrierObj", barrier);
        Set(shield, "m_musicSpecialSkill", Clip("bgm_shield"));

        var slowMo = PowerUpPrefab<SlowMo>("PowerUpSlowMo", PowerUpType.SloMo, "Slow Mo");
        slowMo.m_skillDuration = 10f;
        Set(slowMo, "m_musicSpecialSkill", Clip("bgm_slowmo"));
        Set(slowMo, "m_sfx_slowmo", Clip("sfx_slowmo"));

        var tikiments = PowerUpPrefab<Tikiments>("PowerUpTikiments", PowerUpType.Tikiments, "Tikiments");
        tikiments.m_skillDuration = 10f;
        Set(tikiments, "m_musicSpecialSkill", Clip("bgm_tikiments"));
        Set(tikiments, "m_sfx_tikiments", Clip("sfx_tikiments"));
        Set(tikiments, "tikiMentsObj", TikimentsAllyPrefab());

        PowerUpPrefab<PowerUp>("PowerUpInstaKill", PowerUpType.InstaKill, "Insta Kill");
        var rambo = PowerUpPrefab<PowerUp>("PowerUpRambo", PowerUpType.Rambo, "Rambo");
        Set(rambo, "m_gatling", Prefab("Gatling", typeof(Gatling)).GetComponent<Gatling>());
        Set(rambo, "m_specialMusic", Clip("bgm_rambo"));
        var life = PowerUpPrefab<PowerUp>("PowerUpLife", PowerUpType.ExtraLife, "Extra Life");
        var bomb = PowerUpPrefab<PowerUp>("PowerUpBomb", PowerUpType.ExtraBomb, "Extra Bomb");

        // The list asset names its prefabs, as the asset file references them.
        var list = ScriptableObject.CreateInstance<PowerUpList>();
        list.name = "PowerUpList";
        Set(list, "m_availablePowerUps", JsonUtility.FromJson<PrefabNames>(DataText("PowerUpList")).m_availablePowerUps
            .Select(n => Prefabs.transform.Find(n).gameObject).ToList());

        // The run's part made the manager with the parent of what is spawned; the lists are added here.
        var mgr = Host.Find("PowerUpMgr").GetComponent<PowerUpMgr>();
        Set(mgr, "m_powerUpList", list);
        // The shield is the player's from the start; the shop unlocks the others.
        Set(mgr, "m_powerUps", new List<PowerUp> { shield });
        Set(mgr, "m_powerChestList", new List<GameObject> { ChestPrefab() });
        mgr.powerUpHealth = life;
        mgr.powerUpBomb = bomb;

        var spawner = Obj("PowerupSpawner").AddComponent<PowerupSpawner>();
        Set(spawner, "powerupParent", mgr.PowerUpParent);
    }

    /// <summary>
    /// A power-up: out of a chest it rises, is moved high over its landing point and falls there (its body),
    /// and only then can be picked up (its collider comes on). Model spins.
    /// </summary>
    private static T PowerUpPrefab<T>(string name, PowerUpType type, string title) where T : PowerUp
    {
        GameObject go = Prefab(name, typeof(BoxCollider), typeof(Rigidbody));
        go.GetComponent<BoxCollider>().enabled = false;
        var powerUp = go.AddComponent<T>();
        Set(powerUp, "m_model", Obj("Model", go, typeof(Animator)));
        Set(powerUp, "m_type", type);
        Set(powerUp, "m_powerupName", title);
        return powerUp;
    }

    private static GameObject ChestPrefab()
    {
        GameObject go = Prefab("TreasureChest", typeof(BoxCollider), typeof(Trigger), typeof(Health));
        go.GetComponent<Trigger>().LayerMask = ChestHitters;
        var health = go.GetComponent<Health>();
        Set(health, "m_max", 3);
        Set(health, "m_current", 3);
        var chest = go.AddComponent<TreasureChest>();
        Set(chest, "m_trigger", go.GetComponent<Trigger>());
        Set(chest, "model", ChestModels(go));
        Set(chest, "sfx_chestOpen", Clip("sfx_chest_open"));
        return go;
    }

    /// <summary>The chest's looks: one is picked at random, each with the animator that opens it.</summary>
    private static GameObject ChestModels(GameObject chest)
    {
        GameObject model = Obj("Model", chest);
        for (int i = 0; i < 3; i++)
        {
            Obj("Chest" + i, model, typeof(Animator));
        }
        return model;
    }

    private static Image ExtrasImage(GameObject parent, string name) => Obj(name, parent, typeof(RectTransform)).AddComponent<Image>();

    /// <summary>The layers of the player's body, which the run's triggers and pickups answer to.</summary>
    private static LayerMask PlayerLayers => 1 << PlayerLayer;

    /// <summary>What opens a chest by running into it: the player and the spears (on the default layer).</summary>
    private static LayerMask ChestHitters => 1 << PlayerLayer | 1 << 0;

    private static string DataText(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".json"));

    // ---- The runner minigame ----

    private static void BuildMinigame()
    {
        BuildPickups();

        var reader = Obj("SwipeReader").AddComponent<SwipeReader>();
        Set(Host.Find("Minigame").GetComponent<Minigame>(), "swipeReader", reader);

        var canvas = Canvas<MinigameCanvas>("MinigameCanvas", MenuCanvasType.MINIGAME_CANVAS, Host.Find("Menus"));
        GameObject go = canvas.gameObject;
        Set(canvas, "backgroundDimmer", Button(go, "BackgroundDim").GetComponent<Image>());
        Set(canvas, "upArrow", ExtrasImage(go, "UpArrow"));
        Set(canvas, "downArrow", ExtrasImage(go, "DownArrow"));
        Set(canvas, "hand", ExtrasImage(go, "Hand"));
        var instructions = Obj("Instructions", go, typeof(RectTransform)).AddComponent<Text>();
        instructions.text = "Swipe up or down to change lanes";
        Set(canvas, "instructions", instructions);

        Set(Host.Find("TileMgr").GetComponent<TileMgr>(), "m_tileMinigameList", new List<TileMinigame> { MinigameTile() });
    }

    /// <summary>What the lanes, chests and enemies hand out: seashells, a life, a bomb.</summary>
    private static void BuildPickups()
    {
        var items = Obj("ItemMgr").AddComponent<ItemMgr>();
        items.m_minigameSeaShell = Shell<MinigameSeaShell>("MinigameSeaShell", false);
        items.m_seashellItem = Shell<SeaShell>("SeaShell", true);

        GameObject life = Prefab("MinigameLife", typeof(BoxCollider));
        var lifeUp = life.AddComponent<PowerUp>();
        Set(lifeUp, "m_model", Obj("Model", life));
        Set(lifeUp, "m_type", PowerUpType.ExtraLife);
        Set(lifeUp, "m_powerupName", "Extra Life");
        items.m_minigameLife = lifeUp;

        var bomb = Prefab("MinigameBomb", typeof(BoxCollider)).AddComponent<MinigameBomb>();
        Set(bomb, "value", 1);
        items.m_minigameBomb = bomb;
    }

    /// <summary>A seashell coin with its three tier looks; a chest's ones are thrown out, so they have a body.</summary>
    private static T Shell<T>(string name, bool thrown) where T : SeaShell
    {
        GameObject go = Prefab(name, typeof(BoxCollider));
        if (thrown)
        {
            go.AddComponent<Rigidbody>();
        }
        var currency = go.AddComponent<CurrencyObject>();
        Set(currency, "m_tierModels", new[] { Obj("Bronze", go), Obj("Silver", go), Obj("Gold", go) });
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The minigame tile: seven lanes along +X (the patterns' rows), the start trigger that TileMinigame
    /// moves to the previous tile's exit, the finish line, and the obstacles its patterns place.
    /// </summary>
    private static TileMinigame MinigameTile()
    {
        GameObject go = Prefab("TileMinigame", typeof(TileConnector), typeof(TileMinigamePoints));
        var tile = go.AddComponent<TileMinigame>();
        Set(tile, "m_tileType", TileType.MINIGAME);
        Set(go.GetComponent<TileConnector>(), "m_connector", Obj("Connector", go).transform);
        Set(tile, "m_tileParent", Obj("Terrain", go).transform);
        Set(tile, "m_tileCollider", ExtrasTrigger(Obj("MinigameTileTrigger", go), new Vector3(30f, 0f, 0f)));
        Set(tile, "m_nextTileSetTriggerPos", At(Obj("NextTileTriggerPos", go), new Vector3(64f, 0f, 0f)));
        Set(tile, "m_camDefaultPos", At(Obj("CamDefaultPos", go), new Vector3(0f, 12f, -10f)));
        Set(tile, "m_playerDefaultPos", At(Obj("PlayerDefaultPos", go), new Vector3(2f, 0f, 0f)));
        Set(tile, "m_caveMidCover", Obj("CaveMidCover", go));
        Set(tile, "m_caveNextCover", Obj("CaveNextCover", go));

        Set(tile, "obstaclePrefab", new[] { Rock("Rock0"), Rock("Rock1"), Rock("Rock2") });
        Set(tile, "obstacleInteractive", new[]
        {
            DropZone("FallingRockZone", false, FallingRock(), true),
            DropZone("SpikeZone", true, Spikes(), false),
        });

        var points = go.GetComponent<TileMinigamePoints>();
        points.camStart = At(Obj("CamStart", go), new Vector3(0f, 8f, -10f));
        points.camEnd = At(Obj("CamEnd", go), new Vector3(64f, 8f, -10f));
        points.minigameCollider = ExtrasTrigger(Obj("MinigameStart", go), Vector3.zero);
        Set(points, "minigameFinishLine", ExtrasTrigger(Obj("MinigameFinish", go), new Vector3(62f, 0f, 0f)));
        GameObject starts = Obj("StartingLanes", go);
        GameObject lanes = Obj("PatternLanes", go);
        var startList = new List<Transform>();
        var laneList = new List<Transform>();
        for (int i = 0; i < 7; i++)
        {
            float z = 3f - i;
            startList.Add(At(Obj("StartLane" + i, starts), new Vector3(1f, 0f, z)));
            laneList.Add(At(Obj("Lane" + i, lanes), new Vector3(0f, 0f, z)));
        }
        Set(points, "m_startingLanes", startList.ToArray());
        Set(points, "m_patternLanes", laneList.ToArray());
        return tile;
    }

    private static Transform At(GameObject go, Vector3 localPosition)
    {
        go.transform.localPosition = localPosition;
        return go.transform;
    }

    /// <summary>A trigger the player sets off.</summary>
    private static Trigger ExtrasTrigger(GameObject go, Vector3 localPosition)
    {
        At(go, localPosition);
        go.AddComponent<BoxCollider>();
        var trigger = go.AddComponent<Trigger>();
        trigger.LayerMask = PlayerLayers;
        return trigger;
    }

    /// <summary>A rock in a lane: running into it stumbles the player.</summary>
    private static GameObject Rock(string name)
    {
        GameObject go = Prefab(name);
        ExtrasTrigger(go, Vector3.zero);
        go.AddComponent<Obstacle>();
        return go;
    }

    /// <summary>The zone before a falling rock or spikes: entering it drops the obstacle, after a blinking warning or at once.</summary>
    private static GameObject DropZone(string name, bool instant, GameObject obstacle, bool warning)
    {
        GameObject go = Prefab(name, typeof(SpriteRenderer));
        var zone = go.AddComponent<ObstacleTrigger>();
        Set(zone, "m_trigger", ExtrasTrigger(Obj("Zone", go), Vector3.zero));
        // The zone lies turned face down (TileMinigame places it so): local z -6 is six above, local x ahead
        // (five, where a runner is a second after entering the zone, when the warning is over).
        Set(zone, "m_spawnPoint", At(Obj("SpawnPoint", go), instant ? Vector3.zero : new Vector3(5f, 0f, -6f)));
        Set(zone, "m_minigameObstacle", obstacle);
        Set(zone, "m_instaDrop", instant);
        if (warning)
        {
            GameObject projector = Obj("Projector", go, typeof(Projector));
            projector.SetActive(false);
            Set(zone, "m_projector", projector);
            Set(zone, "raycastProjectorMask", (LayerMask)(1 << LayerMask.NameToLayer("Ground")));
        }
        return go;
    }

    private static GameObject FallingRock()
    {
        GameObject go = Prefab("FallingRock", typeof(Rigidbody), typeof(BoxCollider), typeof(FallingObstacle));
        Rock("Hit").transform.SetParent(go.transform, false);
        return go;
    }

    private static GameObject Spikes()
    {
        GameObject go = Prefab("Spikes", typeof(BoxCollider));
        Set(go.AddComponent<SpikeObstacle>(), "m_spikeActivationClip", Clip("sfx_spikes"));
        Rock("Hit").transform.SetParent(go.transform, false);
        return go;
    }

    /// <summary>
    /// The Tikiments ally: it walks to a cell of the player's grid and throws the player's spear at the
    /// enemies like a grid tiki.
    /// </summary>
    private static GameObject TikimentsAllyPrefab()
    {
        GameObject go = Prefab("TikimentsAlly", typeof(NavMeshAgent), typeof(Animator), typeof(Stats), typeof(CapsuleCollider), typeof(AnimationEventHelper));
        var stats = go.GetComponent<Stats>();
        stats.MoveSpeed.BaseValue = 4f;
        stats.AtkDuration.BaseValue = 1f;
        GameObject states = Obj("States", go);
        Obj("Body", go, typeof(MeshRenderer));
        var ally = go.AddComponent<TikimentsAI>();
        Set(ally, "agent", go.GetComponent<NavMeshAgent>());
        Set(ally, "animator", go.GetComponent<Animator>());
        Set(ally, "m_tileGridSide", TileSide.Player);
        var intro = states.AddComponent<GridIntro>();
        Set(intro, "agent", go.GetComponent<NavMeshAgent>());
        var move = states.AddComponent<GridMovement>();
        Set(move, "agent", go.GetComponent<NavMeshAgent>());
        var shoot = states.AddComponent<GridShoot>();
        Set(shoot, "projectilePrefab", SpearPrefab().gameObject);
        Set(shoot, "shootAnimationEvent", go.GetComponent<AnimationEventHelper>());
        Set(shoot, "projectileLayer", PlayerLayer);
        Set(shoot, "throwingPoint", At(Obj("ThrowingPoint", go), new Vector3(0f, 1.5f, 0f)));
        Set(ally, "gridIntro", intro);
        Set(ally, "gridIdle", states.AddComponent<GridIdle>());
        Set(ally, "gridMovement", move);
        Set(ally, "gridShoot", shoot);
        Set(ally, "gridActionData", go.AddComponent<GridActionData>());
        return go;
    }

    // ---- The tutorial ----

    [Serializable]
    private class TutorialData
    {
        public List<TutorialSequenceData> tutorialSequenceList = new List<TutorialSequenceData>();
        public List<Vector2> IntroTileGridPos = new List<Vector2>();
    }

    /// <summary>
    /// TutorialMgr with its steps from src/Data, the tiki, cover, totem, chest and bomb its steps use
    /// (each with the child a step lights: the tiki's and cover's child 4, the totem's child 8), the
    /// place the chest appears and the glow over the bomb button (its own child 0).
    /// </summary>
    private static void BuildTutorial()
    {
        var mgr = Obj("TutorialMgr").AddComponent<TutorialMgr>();
        Obj("BombButtonGlow", mgr.gameObject).SetActive(false);
        TutorialData data = JsonUtility.FromJson<TutorialData>(DataText("TutorialSequenceList"));
        Set(mgr, "tutorialSequenceList", data.tutorialSequenceList);
        mgr.IntroTileGridPos = data.IntroTileGridPos;

        // The tutorial tiki's child 4, after the States, Body, Buffs and ThrowingPoint of the enemies' part.
        GameObject tiki = EnemyPrefabs[EnemyType.TutorialTiki].gameObject;
        Obj("TutorialTarget", tiki);
        Set(mgr, "m_tutorialTiki", tiki);
        Set(mgr, "m_tutorialTotem", EnemyPrefabs[EnemyType.Totem].gameObject);

        // A cover as the run's part makes it, with its child 4 (the hint whose child 1 glows) after its four.
        GameObject cover = CoverPrefab();
        cover.name = "TutorialCover";
        GameObject hint = Obj("CoverHint", cover);
        Obj("HintArrow", hint, typeof(SpriteRenderer));
        Obj("HintGlow", hint, typeof(SpriteRenderer));
        hint.SetActive(false);
        Set(mgr, "m_tutorialCover", cover);

        // The chest's bomb rises, is moved high over its landing point and falls there (its body, whose collider
        // comes on then); the player picks it up in the zone around it.
        GameObject bomb = Prefab("TutorialBomb", typeof(BoxCollider), typeof(Rigidbody), typeof(TutorialBomb));
        bomb.GetComponent<BoxCollider>().enabled = false;
        GameObject zone = Obj("BombPickupZone", bomb, typeof(SphereCollider), typeof(Trigger));
        zone.GetComponent<Trigger>().LayerMask = PlayerLayers;
        zone.GetComponent<Trigger>().isTriggerOnce = true;
        Set(mgr, "m_tutorialBomb", bomb);

        GameObject chest = Prefab("TutorialChest", typeof(BoxCollider), typeof(Trigger), typeof(Health));
        chest.GetComponent<Trigger>().LayerMask = ChestHitters;
        var tutorialChest = chest.AddComponent<TutorialTreasureChest>();
        Set(tutorialChest, "m_trigger", chest.GetComponent<Trigger>());
        Set(tutorialChest, "model", ChestModels(chest));
        Set(tutorialChest, "sfx_chestOpen", Clip("sfx_chest_open"));
        Set(mgr, "m_tutorialChest", chest);

        GameObject chestPlace = At(Obj("TutorialChestParent"), new Vector3(20f, 0f, 0f)).gameObject;
        Obj("ChestAppearFx", chestPlace).SetActive(false);
        Set(mgr, "m_tutorialTreasureChestParent", chestPlace);
    }
}
