/*
 * Builds everything the run needs: the shared run data, the player prefab and its weapons, the
 * back and encounter tiles, the spawner and event managers, and the in-game canvases. LoadRunData
 * is the shared entry point: MinionPoll, PlayerPrefab and BuildRun all call it, and it reloads
 * only when Prefabs is a different object, so each scene build gets one fresh set. The spear,
 * bomb, special-spear and per-tiki player caches are checked against the current Prefabs in the
 * same way. BuildRun's order matters: the data must be loaded before minion prefabs are linked and
 * before the spawner takes the minion table. Enemy types missing from EnemyPrefabs get no prefab
 * in the table or the boss rotation.
 */
using System;
using System.Collections.Generic;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The run: the player prefab with its spear and bomb, the tiles the run walks through (the back tile and the
/// encounter tile with its points, grid, bounds and fire wall), the spawner with its data, and the in-game canvases.
/// World layout: tiles join along +X from the origin; the player's side of an encounter tile is x 2..14, the
/// enemies' side x 16..28, and the camera looks down on it from the -Z side (screen right is +X, screen up is +Z).
/// </summary>
public static partial class GameScene
{
    /// <summary>Layers of the run's objects: the player's body on its own layer (the enemies' PlayerMask; Default has the walls), the player's covers on 15.</summary>
    public const int PlayerLayer = 16, PlayerCoverLayer = 15;
    /// <summary>
    /// Masks built from these layers: ground is 1 &lt;&lt; 8 = 256, and the enemies' covers are 1
    /// &lt;&lt; 10 = 1024.
    /// </summary>
    public const int GroundLayer = 8, EnemyCoverLayer = 10;
    /// <summary>What the player's bomb damages: the enemies and their covers.</summary>
    public const int BombTargets = 1 << EnemyLayer | 1 << EnemyCoverLayer;

    /// <summary>The spawner's minion table (by EnemyType), from src/Data.</summary>
    public static MinionDataPoll MinionPoll { get { LoadRunData(); return s_minionPoll; } }
    /// <summary>
    /// The Prefabs object the run data was last loaded for. When it differs from Prefabs, the next
    /// LoadRunData reloads.
    /// </summary>
    private static GameObject s_runDataOwner;
    private static MinionDataPoll s_minionPoll;
    private static TileDataList s_tileData;
    /// <summary>
    /// One player prefab per tiki type, cleared whenever the run data is reloaded.
    /// </summary>
    private static readonly Dictionary<TikiType, GameObject> s_playerPrefabs = new Dictionary<TikiType, GameObject>();

    /// <summary>Loaded once per scene build, whichever part asks first.</summary>
    private static void LoadRunData()
    {
        // On a repeat call within the same scene build, nothing is reloaded. If Prefabs is itself
        // null on a first call, the two nulls compare equal and nothing is loaded.
        if (s_runDataOwner == Prefabs)
        {
            return;
        }
        s_runDataOwner = Prefabs;
        // The cached players belonged to the old Prefabs, so they are dropped before anything is
        // rebuilt.
        s_playerPrefabs.Clear();
        s_minionPoll = Asset<MinionDataPoll>("MinionDataPoll");
        s_tileData = Asset<TileDataList>("TileDataList");
        foreach (TileData tile in s_tileData.m_tileDatalist)
        {
            // Each tile's map objects are replaced by one 30-by-16 terrain prefab named after its
            // map type plus "Terrain". Its material carries only the map type's name.
            tile.mapObject = new[] { RunTerrain(tile.mapType + "Terrain", 30f, 16f) };
            tile.mapMat = new Material { name = tile.mapType.ToString() };
        }
    }

    static partial void BuildRun()
    {
        // The data comes first: LinkMinionPrefabs and BuildSpawner both read s_minionPoll, which
        // only LoadRunData sets.
        LoadRunData();
        LinkMinionPrefabs();
        var controller = UnityEngine.Object.FindObjectOfType<GameController>();
        var menus = GameObject.Find("Menus");

        // The camera looks down on the encounter tile; the player starts on the back tile and walks in.
        var camera = GameObject.Find("Main Camera");
        // This is the same spot as the encounter tile's CameraPos, RunPoint(14, -12.6, 18), which
        // lands at (14, 18, -12.6). The camera is pitched 55° to look down along +Z.
        camera.transform.position = new Vector3(14f, 18f, -12.6f);
        camera.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
        // x -4 is on the back tile, whose ground runs from x -20 to 0, so the player walks along
        // +X into the first encounter tile.
        GameObject.Find("StartingPosition").transform.position = new Vector3(-4f, 0f, 0f);
        var playerParent = Obj("PlayerParent");
        var spawnPoint = Obj("PlayerSpawnPoint");
        spawnPoint.transform.position = new Vector3(-4f, 0f, 0f);
        // The controller gets the Default tiki's prefab, built now if it isn't already cached.
        Set(controller, "m_playerChar", PlayerPrefab());
        Set(controller, "m_playerSpawnPoint", spawnPoint.transform);
        Set(controller, "m_playerParent", playerParent.transform);

        var marker = Prefab("ProjectileMarker", typeof(Projector), typeof(ProjectileMarker));
        // The projection materials, in the order Red, Blue, RedWide. They carry only names.
        Set(marker.GetComponent<ProjectileMarker>(), "m_projectorColor", new[] { new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "RedWide" } });
        var markers = Obj("MarkersManager").AddComponent<MarkersManager>();
        Set(markers, "projectileMarkerPrefab", marker);
        Set(markers, "projectorHeight", 5f);

        BuildTiles();
        BuildSpawner();
        BuildRunCanvases(menus);
    }

    /// <summary>Each table entry gets the prefab of its enemy type, as the assets reference them.</summary>
    private static void LinkMinionPrefabs()
    {
        // The loop covers every EnemyType value, totems and bosses included.
        foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
        {
            MinionData data = s_minionPoll.GetMinionData(type);
            // The link uses the entry's own enemyType. Types not registered in EnemyPrefabs get a
            // null prefab, which clears any link left from before.
            data.minionPrefab = EnemyPrefabs.TryGetValue(data.enemyType, out Enemy prefab) ? prefab : null;
        }
    }

    // ---- The player ----

    /// <summary>
    /// A playable tiki: Player, Health, Movement, Shooter (spear and bomb), PlayerEquipment, CharacterController,
    /// Picker; the Animator with the throw's animation events is on its child "PlayerModel"
    /// (e.g. "send PlayerModel OnAnimationKey" releases a throw). Every tiki's copy is named "Player".
    /// </summary>
    public static GameObject PlayerPrefab(TikiType type = TikiType.Default)
    {
        // Loading first also clears the cache whenever Prefabs has changed, so a stale player is
        // never returned.
        LoadRunData();
        if (s_playerPrefabs.TryGetValue(type, out GameObject made))
        {
            return made;
        }
        var player = Prefab("Player", typeof(CharacterController), typeof(Health), typeof(PlayerState), typeof(Player),
            typeof(PlayerEquipment), typeof(Movement), typeof(Shooter), typeof(ChanceProjectile), typeof(Picker));
        // The prefab is cached as soon as it is made, before its parts are wired.
        s_playerPrefabs[type] = player;
        player.layer = PlayerLayer;
        player.tag = "Player";
        // Its pivot is at its feet.
        Set(player.GetComponent<CharacterController>(), "m_center", new Vector3(0f, 1f, 0f));

        var model = Obj("PlayerModel", player, typeof(Animator), typeof(AnimationEventHelper));
        var animator = model.GetComponent<Animator>();
        // A receiver keyed to the Animator state "Cover", like the bosses' "Damaged" one.
        var cover = ScriptableObject.CreateInstance<StateMachineEventReceiver>();
        Set(cover, "stateName", "Cover");
        animator.behaviours.Add(cover);
        // These three parts of the model are the ones the Player component blinks.
        var blink = new[] { Obj("Body", model), Obj("Head", model), Obj("Feet", model) };
        var spearModel = Obj("SpearModel", model);
        var bombModel = Obj("BombModel", model);
        // The bomb model starts hidden, while the spear model stays shown.
        bombModel.SetActive(false);
        var point = Obj("ProjectilePoint", player);
        // The throw leaves 1.8 up and 0.3 along +X (toward the enemies) from the pivot at the
        // feet.
        point.transform.localPosition = new Vector3(0.3f, 1.8f, 0f);

        var health = player.GetComponent<Health>();
        // The player starts at full health, 3 of 3.
        health.Max = 3;
        health.Current = 3;
        Set(health, "m_sfxDeath", new[] { Clip("sfx_player_death") });

        Set(player.GetComponent<Player>(), "animator", animator);
        Set(player.GetComponent<Player>(), "toBlink", blink);

        var movement = player.GetComponent<Movement>();
        Set(movement, "animator", animator);
        Set(movement, "shooter", player.GetComponent<Shooter>());
        // Movement treats only the ground layer (mask 256) as ground.
        Set(movement, "groundLayer", (LayerMask)(1 << GroundLayer));
        // A knock-back's length in seconds: the fire wall's push takes 0.05 s.
        Set(movement, "knockbackEffectDuration", 0.5f);

        var spear = SpearPrefab();
        var shooter = player.GetComponent<Shooter>();
        Set(shooter, "animator", animator);
        Set(shooter, "throwEvent", model.GetComponent<AnimationEventHelper>());
        Set(shooter, "projectilePrefab", spear.gameObject);
        Set(shooter, "projectilePoint", point.transform);
        // The throw's flight time in seconds (Projectile.HitTargetAtTime).
        Set(shooter, "projectileSpeed", 0.6f);
        // Aiming rays hit only the ground, and only the enemy aim layer is accepted as a target.
        Set(shooter, "raycasterMask", (LayerMask)(1 << GroundLayer));
        Set(shooter, "targetedReceiverLayers", (LayerMask)(1 << EnemyAimLayer));
        Set(player.GetComponent<ChanceProjectile>(), "m_spearChances", SpecialSpears());

        // The spear has 0 quantity with a maximum of 0. The bomb starts with none, out of a
        // maximum of 3.
        var spearData = new WeaponData { name = "Spear", weaponType = WeaponType.Spear, quantity = 0, maxQuantity = 0, projectile = spear, meshModel = spearModel };
        var bombData = new WeaponData { name = "Coco Bomb", weaponType = WeaponType.BombTimer, quantity = 0, maxQuantity = 3, projectile = BombPrefab(), meshModel = bombModel };
        Set(player.GetComponent<PlayerEquipment>(), "curWeapon", spearData);
        // The list order is spear then bomb, the same as the in-game weapon selector's buttons.
        Set(player.GetComponent<PlayerEquipment>(), "m_weaponsList", new List<WeaponData> { spearData, bombData });

        var pickerTrigger = Obj("PlayerPicker", player, typeof(SphereCollider), typeof(Trigger));
        // The picker trigger has a radius of 1 around the player's pivot.
        pickerTrigger.GetComponent<SphereCollider>().radius = 1f;
        // ~0 sets every bit, so the trigger accepts every layer.
        pickerTrigger.GetComponent<Trigger>().LayerMask = ~0;
        Set(player.GetComponent<Picker>(), "trigger", pickerTrigger.GetComponent<Trigger>());
        Set(player.GetComponent<Picker>(), "pickablesLayerFilter", (LayerMask)~0);
        // Only objects with one of these three tags are picked up, even though every layer passes.
        Set(player.GetComponent<Picker>(), "tagsFilter", new[] { "Untagged", "Pickup", "PowerUp" });
        return player;
    }

    private static Projectile s_spear;
    private static Bomb s_bomb;
    /// <summary>
    /// These caches are reused until Prefabs changes, which is detected by comparing each cached
    /// prefab's parent with the current Prefabs.
    /// </summary>
    private static List<ChanceProjectile.SpearChance> s_specialSpears;

    /// <summary>The thrown spear (named "Spear").</summary>
    public static Projectile SpearPrefab()
    {
        // A spear cached under an older Prefabs fails this check, so a new spear is built for the
        // current one.
        if (s_spear != null && s_spear.transform.parent == Prefabs.transform)
        {
            return s_spear;
        }
        // The plain spear carries no buff and a duration of 0.
        return s_spear = PlayerSpear("Spear", null, 0f);
    }

    /// <summary>A spear of the player's, handing the buff (if any) for that many seconds to what it strikes.</summary>
    private static Projectile PlayerSpear(string name, GameObject buff, float buffDuration)
    {
        // The spear's collider is not made a trigger here, unlike the boss projectiles.
        var spear = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(Projectile));
        spear.GetComponent<SphereCollider>().radius = 0.2f;
        Set(spear.GetComponent<Projectile>(), "m_sfxThrow", new[] { Clip("sfx_throw_spear") });
        Set(spear.GetComponent<Projectile>(), "m_buff", buff);
        Set(spear.GetComponent<Projectile>(), "m_buffDuration", buffDuration);
        return spear.GetComponent<Projectile>();
    }

    /// <summary>
    /// The special spears a throw may turn out to be (ChanceProjectile, one chance in twenty each, tried in this order):
    /// "StunSpear" stuns for 2 s, "SlowSpear" slows for 3 s, "BurnSpear" burns for 4 s (1 damage every 2 s).
    /// </summary>
    private static List<ChanceProjectile.SpearChance> SpecialSpears()
    {
        // The whole list is checked through its first spear's parent; all three spears are built
        // together, so they share that parent.
        if (s_specialSpears != null && s_specialSpears[0].spear.transform.parent == Prefabs.transform)
        {
            return s_specialSpears;
        }
        // The burn buff is set to fire element with a value of 1.
        var burn = Prefab("BurnBuff", typeof(BurnEffect)).GetComponent<BurnEffect>();
        burn.m_type = ElementType.Fire;
        burn.m_value = 1;
        // Each of the three entries has a chance of 0.05, one in twenty.
        return s_specialSpears = new List<ChanceProjectile.SpearChance>
        {
            new ChanceProjectile.SpearChance { spear = PlayerSpear("StunSpear", Prefab("StunBuff", typeof(StunEffect)), 2f).gameObject, chance = 0.05f },
            new ChanceProjectile.SpearChance { spear = PlayerSpear("SlowSpear", Prefab("SlowBuff", typeof(SlowEffect)), 3f).gameObject, chance = 0.05f },
            new ChanceProjectile.SpearChance { spear = PlayerSpear("BurnSpear", burn.gameObject, 4f).gameObject, chance = 0.05f },
        };
    }

    /// <summary>The thrown coconut bomb (named "CocoBomb"): it goes off on its first contact.</summary>
    public static Bomb BombPrefab()
    {
        // Same staleness check as the spear's.
        if (s_bomb != null && s_bomb.transform.parent == Prefabs.transform)
        {
            return s_bomb;
        }
        var bomb = Prefab("CocoBomb", typeof(Rigidbody), typeof(SphereCollider), typeof(Bomb));
        bomb.GetComponent<SphereCollider>().radius = 0.3f;
        var component = bomb.GetComponent<Bomb>();
        // The Bomb's radius is 4, the collider's radius 0.3 and the bombRadius field 2. These are
        // three separate values.
        component.radius = 4f;
        Set(component, "m_sfxThrow", new[] { Clip("sfx_throw_bomb") });
        Set(component, "m_sfxBombExplode", new[] { Clip("sfx_bomb_explode") });
        Set(component, "bombRadius", 2f);
        // The range projector is a child of the bomb, so it travels with it.
        Set(component, "m_projector", Obj("BombRange", bomb, typeof(Projector)));
        component.particleFX = Prefab("BombExplosion", typeof(ParticleSystem));
        // The explosion only damages enemies and the enemies' covers (BombTargets).
        component.layerMask = BombTargets;
        return s_bomb = component;
    }

    // ---- Tiles ----

    private static void BuildTiles()
    {
        // The path starts on the back tile, whose far end (x 0) is where the first tile joins.
        var back = Obj("BackTile", null, typeof(TileConnector));
        // The back tile's ground runs from x -20 to 0 in the world.
        back.transform.position = new Vector3(-20f, 0f, 0f);
        var connector = Obj("Connector", back);
        Set(back.GetComponent<TileConnector>(), "m_connector", connector.transform);
        var ground = Obj("BackTerrain", back, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
        ground.layer = GroundLayer;
        // The mesh carries only bounds: local x 0..20, y -1..0, z -8..8, so its top is at y 0.
        ground.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(new Vector3(10f, -0.5f, 0f), new Vector3(20f, 1f, 16f)) };

        var tiles = Obj("Tiles");
        var tileMgr = Obj("TileMgr").AddComponent<TileMgr>();
        Set(tileMgr, "m_backTile", back.transform);
        // The back tile is both the tile behind the player and the origin tile.
        Set(tileMgr, "m_originTile", back.transform);
        Set(tileMgr, "m_tileDataList", s_tileData);
        Set(tileMgr, "m_tileParent", tiles.transform);
        // Every encounter is built from the single encounter tile prefab.
        Set(tileMgr, "m_tileList", new List<TileEncounter> { EncounterTilePrefab() });

        var covers = Obj("CoverSpawner").AddComponent<CoverSpawner>();
        Set(covers, "groundLayer", (LayerMask)(1 << GroundLayer));
        Set(covers, "m_coverPrefab", CoverPrefab());
        // CoverData and ActorType are nested in CoverSpawner, so they are looked up by name and
        // the list is built through reflection.
        var coverData = Type.GetType("CoverSpawner+CoverData, Assembly-CSharp");
        var coverList = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(coverData));
        // The actor type with value 0 gets PlayerCoverLayer (15), and the one with value 1 gets
        // EnemyCoverLayer (10).
        foreach (var pair in new[] { (0, PlayerCoverLayer), (1, EnemyCoverLayer) })
        {
            object entry = Activator.CreateInstance(coverData);
            // Enum.ToObject turns the integer into a boxed ActorType, so the field receives a
            // value of its own type.
            Set(entry, "actorType", Enum.ToObject(coverData.Assembly.GetType("CoverSpawner+ActorType"), pair.Item1));
            Set(entry, "coverLayer", pair.Item2);
            coverList.Add(entry);
        }
        Set(covers, "m_coverDataList", coverList);
    }

    /// <summary>A terrain prefab: a box of ground, width along X from its origin, top at y 0.</summary>
    private static GameObject RunTerrain(string name, float width, float depth)
    {
        var terrain = Prefab(name, typeof(MeshFilter), typeof(MeshRenderer));
        // The box is centred at width / 2, so a width of 30 spans x 0..30, y -1..0 and z -8..8 for
        // a depth of 16.
        terrain.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(new Vector3(width / 2f, -0.5f, 0f), new Vector3(width, 1f, depth)) };
        return terrain;
    }

    /// <summary>
    /// Places a named child at local (x, y, z), with z before y in the arguments and y defaulting
    /// to 0. For example, (14, -12.6, 18) lands at (14, 18, -12.6).
    /// </summary>
    private static GameObject RunPoint(string name, GameObject parent, float x, float z, float y = 0f)
    {
        var go = Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A group of points: a parent whose children are the points (x, z pairs).</summary>
    private static Transform RunPoints(string name, GameObject parent, params float[] xz)
    {
        var group = Obj(name, parent);
        // Numbers are read in pairs, so xz must hold an even count. EnemySpawnPoints gets the six
        // numbers 28, 5, 28, -5, 29, 0 and makes EnemySpawnPoints0 at (28, 0, 5),
        // EnemySpawnPoints1 at (28, 0, -5) and EnemySpawnPoints2 at (29, 0, 0).
        for (int i = 0; i < xz.Length; i += 2)
        {
            RunPoint(name + (i / 2), group, xz[i], xz[i + 1]);
        }
        return group.transform;
    }

    /// <summary>A box collider centred at (x, y, z) with the given size.</summary>
    private static GameObject RunBox(string name, GameObject parent, Vector3 center, Vector3 size, bool trigger = false)
    {
        var go = Obj(name, parent, typeof(BoxCollider));
        go.transform.localPosition = center;
        // A new BoxCollider is a unit cube, so scaling the object gives a box of exactly this
        // size. Children of the box are scaled along with it.
        go.transform.localScale = size;
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The bounds are given as a centre and a full size. Centre (8, 0, 0) with size (12, 4, 12)
    /// covers x 2..14 and z -6..6.
    /// </summary>
    private static MovementBounds RunBounds(string name, GameObject parent, Vector3 center, Vector3 size)
    {
        var bounds = Obj(name, parent).AddComponent<MovementBounds>();
        Set(bounds, "bounds", new Bounds(center, size));
        return bounds;
    }

    /// <summary>
    /// The encounter tile: terrain under "Terrain", the next-tile trigger at its far end, the arena's points,
    /// the 5x5 grids (player side x 3..12, enemy side x 17..26), the bounds and the fire wall ("FireWall",
    /// its damage trigger "FireDamage").
    /// </summary>
    private static TileEncounter EncounterTilePrefab()
    {
        // All of the tile's parts are children of this one prefab, which TileMgr places for each
        // encounter.
        var tile = Prefab("TileEncounter", typeof(TileEncounter), typeof(TileConnector), typeof(TileEncounterPoints), typeof(TileGrid));
        var encounter = tile.GetComponent<TileEncounter>();
        var points = tile.GetComponent<TileEncounterPoints>();
        Set(tile.GetComponent<TileConnector>(), "m_connector", Obj("Connector", tile).transform);

        Set(encounter, "m_tileParent", Obj("Terrain", tile).transform);
        // The trigger spans x 28.5..29.5, 4 high and 16 deep, covering the tile's full width at
        // its far end.
        var next = RunBox("NextTileTrigger", tile, new Vector3(29f, 1f, 0f), new Vector3(1f, 4f, 16f), true);
        // Only the player's layer (1 << 16) sets it off.
        next.AddComponent<Trigger>().LayerMask = 1 << PlayerLayer;
        Set(encounter, "m_tileCollider", next.GetComponent<Trigger>());
        Set(encounter, "m_nextTileSetTriggerPos", RunPoint("NextTilePos", tile, 29f, 0f).transform);
        // Matches the position BuildRun gives the camera: (14, 18, -12.6).
        Set(encounter, "m_camDefaultPos", RunPoint("CameraPos", tile, 14f, -12.6f, 18f).transform);
        Set(encounter, "m_playerDefaultPos", RunPoint("PlayerDefaultPos", tile, 6f, 0f).transform);

        Set(encounter, "m_caveCover", Obj("CaveCover", tile));
        // The temple door is at x 30, the tile's end, and the temple terrain beyond it is the same
        // 30-by-16 size.
        Set(encounter, "m_templeDoor", RunPoint("TempleDoor", tile, 30f, 0f));
        Set(encounter, "m_templeTile", RunTerrain("TempleTerrain", 30f, 16f));
        Set(encounter, "m_particleSmoke", Obj("DoorSmoke", tile, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        // The arrow stands at x 27, one unit up, with an info sprite as its child. It starts
        // hidden.
        var pointer = RunPoint("NextLevelPointer", tile, 27f, 0f, 1f);
        pointer.AddComponent<SpriteRenderer>();
        Obj("NextLevelInfo", pointer, typeof(SpriteRenderer));
        pointer.SetActive(false);
        Set(encounter, "m_nextLevelArrowPointer", pointer.GetComponent<SpriteRenderer>());
        // Index 0 is the plain next-level sprite. After it come the bosses in rotation order:
        // gorilla, toad, bat, warchief.
        Set(encounter, "m_nextLevelSprites", new[] { new Sprite { name = "next_level" }, new Sprite { name = "next_gorilla" }, new Sprite { name = "next_toad" }, new Sprite { name = "next_bat" }, new Sprite { name = "next_warchief" } });
        Set(encounter, "m_savedTiki", SavedTiki(tile));

        // Hiding points on the player's side mirror each other across z 0: left at z 4 and 4.5,
        // right at z -4 and -4.5.
        Set(points, "playerHidingLeftPoints", RunPoints("PlayerHidingLeftPoints", tile, 8f, 4f, 10f, 4.5f));
        Set(points, "playerHidingRightPoints", RunPoints("PlayerHidingRightPoints", tile, 8f, -4f, 10f, -4.5f));
        Set(points, "playerPowerupPoints", RunPoints("PlayerPowerupPoints", tile, 5f, 3f, 5f, -3f));
        Set(points, "playerSpawnPoint", RunPoint("PlayerSpawnPoint", tile, 6f, 0f).transform);
        Set(points, "enemyPowerupPoints", RunPoints("EnemyPowerupPoints", tile, 20f, 3f, 20f, -3f));
        // Enemy spawn points sit at the far end of the tile, x 28 to 29, past the enemy grid.
        Set(points, "enemySpawnPoints", RunPoints("EnemySpawnPoints", tile, 28f, 5f, 28f, -5f, 29f, 0f));
        Set(points, "enemyHidingLeftPoints", RunPoints("EnemyHidingLeftPoints", tile, 19f, 5.5f, 21f, 5.5f));
        Set(points, "enemyHidingRightPoints", RunPoints("EnemyHidingRightPoints", tile, 19f, -5.5f, 21f, -5.5f));
        Set(points, "totemSpawnPoints", RunPoints("TotemSpawnPoints", tile, 27f, 0f));
        Set(points, "totemBossSpawnPoints", RunPoints("TotemBossSpawnPoints", tile, 27f, 5f));
        Set(points, "totemMinionSpawnPoints", RunPoints("TotemMinionSpawnPoints", tile, 24f, 3f, 24f, -3f));
        Set(points, "bossSpawnPoint", RunPoint("BossSpawnPoint", tile, 26f, 0f).transform);
        // The boss spawns at x 26 and walks in to its intro point at x 22. The Warchief's intro
        // point shares that spot, with a second point at x 21.
        Set(points, "bossIntroPoint", RunPoint("BossIntroPoint", tile, 22f, 0f).transform);
        Set(points, "warchiefIntroPoint", RunPoint("WarchiefIntroPoint", tile, 22f, 0f).transform);
        Set(points, "warchiefIntroPoint4x3", RunPoint("WarchiefIntroPoint4x3", tile, 21f, 0f).transform);
        var pattern = Obj("BossHitPattern", tile).AddComponent<HitPattern>();
        // Four points at distance 3 around (8, 0), on the player's side: a ring.
        Set(pattern, "m_circularPattern", RunPoints("CircularPattern", pattern.gameObject, 8f, 3f, 11f, 0f, 8f, -3f, 5f, 0f));
        // x steps by 2 from 4 to 12 while z swings 0, 3, 0, -3, 0.
        Set(pattern, "m_sinePattern", RunPoints("SinePattern", pattern.gameObject, 4f, 0f, 6f, 3f, 8f, 0f, 10f, -3f, 12f, 0f));
        // The corners of a rectangle x 5..11, z -3..3, in walking order.
        Set(pattern, "m_squarePattern", RunPoints("SquarePattern", pattern.gameObject, 5f, 3f, 11f, 3f, 11f, -3f, 5f, -3f));
        Set(points, "bossHitPattern", pattern);
        Set(points, "m_coverParent", Obj("CoverParent", tile).transform);

        // The player's arena: walls that keep the player in once the walk-in is over.
        var restricted = RunBounds("RestrictedBounds", tile, new Vector3(8f, 0f, 0f), new Vector3(12f, 4f, 12f));
        // The walls sit just outside the bounds: back x 1..2, front x 14..15, and the sides at z
        // 6..7 and -7..-6. The side walls are 14 long, so they close the corners.
        RunBox("WallBack", restricted.gameObject, new Vector3(1.5f, 1f, 0f), new Vector3(1f, 4f, 14f));
        RunBox("WallFront", restricted.gameObject, new Vector3(14.5f, 1f, 0f), new Vector3(1f, 4f, 14f));
        RunBox("WallLeft", restricted.gameObject, new Vector3(8f, 1f, 6.5f), new Vector3(14f, 4f, 1f));
        RunBox("WallRight", restricted.gameObject, new Vector3(8f, 1f, -6.5f), new Vector3(14f, 4f, 1f));
        Set(points, "restrictedBounds", restricted);
        // Free roam covers the whole tile, x 0..30 and z -7..7. The enemy and boss bounds cover x
        // 16..28 and z -6..6.
        Set(points, "freeRoamBounds", RunBounds("FreeRoamBounds", tile, new Vector3(15f, 0f, 0f), new Vector3(30f, 4f, 14f)));
        Set(points, "enemyBounds", RunBounds("EnemyBounds", tile, new Vector3(22f, 0f, 0f), new Vector3(12f, 4f, 12f)));
        Set(points, "bossBounds", RunBounds("BossBounds", tile, new Vector3(22f, 0f, 0f), new Vector3(12f, 4f, 12f)));
        Set(points, "m_boundary", FireWall(tile));

        var grid = tile.GetComponent<TileGrid>();
        var plane = Prefab("GridPlane", typeof(MeshFilter), typeof(MeshRenderer));
        Set(grid, "grid", plane);
        // The grids are 9 by 10: the player's runs x 3..12 and the enemy's x 17..26, both from z
        // -5 to 5.
        Set(grid, "pOriginTrans", RunPoint("PlayerGridOrigin", tile, 3f, -5f).transform);
        Set(grid, "pEndTrans", RunPoint("PlayerGridEnd", tile, 12f, 5f).transform);
        Set(grid, "originTrans", RunPoint("EnemyGridOrigin", tile, 17f, -5f).transform);
        Set(grid, "endTrans", RunPoint("EnemyGridEnd", tile, 26f, 5f).transform);
        return encounter;
    }

    /// <summary>
    /// The fire wall ahead of the player, at the front of the player's arena (x 14), between the player's side and the
    /// enemies: a solid wall and, on the player's side, a damage trigger that knocks the player back (toward -X). It
    /// moves on toward +X as minions die, on a boss stage at once to its far clamp (x 32, past the tile).
    /// </summary>
    private static TileBoundary FireWall(GameObject tile)
    {
        // The wall's pivot is at x 14, the front edge of the player's arena.
        var wall = RunPoint("FireWall", tile, 14f, 0f).AddComponent<TileBoundary>();
        // The solid part spans x 14..15 in the tile's space, just ahead of the player's bounds.
        var solid = RunBox("FireWallCollider", wall.gameObject, new Vector3(0.5f, 1f, 0f), new Vector3(1f, 4f, 16f));
        // The damage trigger spans x 13.4..14, on the player's side of the solid part.
        var damage = RunBox("FireDamage", wall.gameObject, new Vector3(-0.3f, 1f, 0f), new Vector3(0.6f, 4f, 16f), true);
        // Only the player's layer sets off the damage.
        damage.AddComponent<Trigger>().LayerMask = 1 << PlayerLayer;
        Set(damage.AddComponent<BoundaryCollider>(), "m_trigger", damage.GetComponent<Trigger>());
        solid.GetComponent<Collider>().enabled = false;
        // Both colliders start disabled; TileBoundary gets them as its boundary and damage
        // colliders.
        damage.GetComponent<Collider>().enabled = false;
        Set(wall, "m_boundary", solid.GetComponent<Collider>());
        Set(wall, "m_damageCollider", damage.GetComponent<Collider>());
        Set(wall, "m_particleBoundary", Obj("FireSmoke", wall.gameObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(wall, "m_particleFlame", Obj("Flames", wall.gameObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(wall, "m_wallBoundary", new[] { solid.transform });
        // Three rows of shadow points at local x 0, 1 and 2, each with a point at z 4 and one at z
        // -4.
        var rows = new ShadowTransform[3];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = new ShadowTransform { m_shadowTransform = new[] { RunPoint("Shadow" + i + "a", wall.gameObject, i, 4f).transform, RunPoint("Shadow" + i + "b", wall.gameObject, i, -4f).transform } };
        }
        Set(wall, "m_shadow", rows);
        return wall;
    }

    /// <summary>The companion behind the temple door, who walks out when the door opens.</summary>
    private static SavedCompanion SavedTiki(GameObject tile)
    {
        var tiki = Obj("SavedTiki", tile, typeof(NavMeshAgent), typeof(Animator), typeof(CollectibleDropper), typeof(SavedCompanion));
        var saved = tiki.GetComponent<SavedCompanion>();
        // The tiki starts at x 31, just behind the temple door at x 30, and walks to x 26.
        Set(saved, "startingPos", RunPoint("SavedTikiStart", tile, 31f, 0f).transform);
        Set(saved, "targetPos", RunPoint("SavedTikiTarget", tile, 26f, 0f).transform);
        var bubble = Obj("MsgBubble", tiki);
        Set(saved, "m_msgBubble", bubble);
        Set(saved, "m_msgText", Text(bubble, "MsgText"));
        Set(saved, "m_msgThank", Obj("MsgThank", bubble));
        Set(saved, "m_msgFree", Obj("MsgFree", bubble));
        return saved;
    }

    /// <summary>A cover: 10 health (the spawner sets it), a trigger where the player hides ("CoverTrigger") and one for enemies.</summary>
    private static GameObject CoverPrefab()
    {
        var cover = Prefab("Cover", typeof(BoxCollider), typeof(Health), typeof(CoverTest));
        // The scale is 1 wide, 1.5 high and 2 deep. The child triggers below are scaled with it.
        cover.transform.localScale = new Vector3(1f, 1.5f, 2f);
        var test = cover.GetComponent<CoverTest>();
        // With the parent's scale, the player trigger is 1.5 × 1.5 × 2 and sits 1 unit toward -X,
        // the player's side.
        var trigger = RunBox("CoverTrigger", cover, new Vector3(-1f, 0f, 0f), new Vector3(1.5f, 1f, 1f), true);
        trigger.AddComponent<Trigger>().LayerMask = 1 << PlayerLayer;
        // The enemy trigger is the mirror image, 1 unit toward +X, and only the enemy layer sets
        // it off.
        var enemyTrigger = RunBox("EnemyCoverTrigger", cover, new Vector3(1f, 0f, 0f), new Vector3(1.5f, 1f, 1f), true);
        enemyTrigger.AddComponent<Trigger>().LayerMask = 1 << EnemyLayer;
        Set(test, "m_trigger", trigger.GetComponent<Trigger>());
        Set(test, "m_enemyTrigger", enemyTrigger.GetComponent<Trigger>());
        // The cover counts only units on the player's layer.
        Set(test, "m_unitsFilter", (LayerMask)(1 << PlayerLayer));
        var stone = Obj("StoneModels", cover);
        Obj("Stone0", stone);
        Obj("Stone1", stone);
        var wood = Obj("WoodModels", cover);
        Obj("Wood0", wood);
        Obj("Wood1", wood);
        // The stone models are the indestructible set and the wood models the destructible set.
        Set(test, "m_modelUndestructable", stone.transform);
        Set(test, "m_modelDestructable", wood.transform);
        Set(test, "m_debrisPrefab", Prefab("CoverDebris", typeof(ParticleSystem)));
        Set(test, "m_woodHitPrefab", Prefab("WoodHit", typeof(ParticleSystem)));
        return cover;
    }

    // ---- Spawner, level, events ----

    private static void BuildSpawner()
    {
        var spawner = Obj("EnemySpawner").AddComponent<EnemySpawner>();
        Set(spawner, "enemyParent", Obj("Enemies").transform);
        Set(spawner, "minionDataPoll", s_minionPoll);
        // The minion table comes from s_minionPoll, so LoadRunData must have run first.
        Set(spawner, "queueingDataList", Asset<QueueingDataList>("QueueingDataList"));
        Set(spawner, "m_sfxBossTheme", Clip("bgm_boss"));
        var totems = new List<Enemy>();
        // The totem list is empty if no totem prefab is registered.
        if (EnemyPrefabs.TryGetValue(EnemyType.Totem, out Enemy totem))
        {
            totems.Add(totem);
        }
        Set(spawner, "totemList", totems);
        // The boss rotation: one prefab of each boss, in the order of the boss bar's icons.
        var bosses = new List<Enemy>();
        // For each boss, the first registered tier among _L, _N and _H is taken. The bosses built
        // here are _N, so they are used unless an _L prefab of the same boss is registered.
        foreach (string boss in new[] { "Gorilla", "Toad", "Bat", "WarchiefShaman" })
        {
            foreach (string tier in new[] { "_L", "_N", "_H" })
            {
                if (EnemyPrefabs.TryGetValue(Enum.Parse<EnemyType>(boss + tier), out Enemy prefab) && !bosses.Contains(prefab))
                {
                    bosses.Add(prefab);
                    break;
                }
            }
        }
        Set(spawner, "bossList", bosses);
        // A boss stage every fourth level, the last of each map (the tiles change the map after every fourth encounter).
        Set(spawner, "bossLevelMultiple", 4);

        // The minigame's swipe reader and tile are the extras'.
        var minigame = Obj("Minigame").AddComponent<RaltaTix.Minigame.Minigame>();
        // The minigame uses the host's main camera, the same one BuildRun positions.
        Set(minigame, "camera", GameObject.Find("Main Camera").GetComponent<Camera>());
        Set(Obj("LevelManager").AddComponent<LevelManager>(), "minigame", minigame);

        var events = Obj("EventMgr").AddComponent<EventMgr>();
        // The patterns play their sounds through an AudioSource on their own object.
        var patterns = Obj("ChargerEventPatterns", events.gameObject, typeof(AudioSource)).AddComponent<ChargerEventPatterns>();
        Set(patterns, "m_audioSource", patterns.GetComponent<AudioSource>());
        Set(events, "m_chargerEventsPattern", patterns);
        Set(events, "m_exclamationMark", ExclamationMarkPrefab);
        Set(events, "m_objectsToSpawn", new[] { EventChargerPrefab });
        var chargerEvents = new List<EventSpawn>();
        // One entry per difficulty from Easy to Endless, with n being the difficulty's integer
        // value. For a difficulty whose value is 2, spawnQuantity is {2, 3}, objectSpawnQuantity
        // is {3, 4}, and the interval runs 6..10. The integer division makes values 2 and 3 give
        // the same counts.
        for (GameDifficulty d = GameDifficulty.Easy; d <= GameDifficulty.Endless; d++)
        {
            int n = (int)d;
            chargerEvents.Add(new EventSpawn
            {
                m_difficulty = d,
                spawnQuantity = new List<int> { 1 + n / 2, 2 + n / 2 },
                objectSpawnQuantity = new List<int> { 2 + n / 2, 3 + n / 2 },
                // Every encounter tile rolls charger events (they run from level 2).
                m_spawnChance = 1f,
                m_minSpawnInterval = 8f - n,
                m_maxSpawnInterval = 12f - n,
            });
        }
        Set(events, "m_ChargerSpawnNumbers", chargerEvents);

        // The power-ups themselves are the extras'.
        var powerUps = Obj("PowerUpMgr").AddComponent<PowerUpMgr>();
        Set(powerUps, "m_powerupParent", Obj("PowerUps").transform);
    }

    // ---- Canvases ----

    private static Image RunImage(GameObject parent, string name)
    {
        // A named image with its own RectTransform, under a run canvas or a prefab.
        return Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    /// <summary>A button that also has the engine's Button (the code reads its interactable).</summary>
    private static MButton RunButton(GameObject parent, string name)
    {
        MButton button = Button(parent, name);
        // The engine's Button is added next to the MButton, so the caller can reach its onClick
        // through GetComponent.
        button.gameObject.AddComponent<UnityEngine.UI.Button>();
        return button;
    }

    private static void BuildRunCanvases(GameObject menus)
    {
        // The in-game HUD: health bar, counters and the pause button.
        var hud = Canvas<GameHudCanvas>("GameHudCanvas", MenuCanvasType.NULL, menus);
        // MenuCanvasType.NULL gives this HUD no menu type; its hud type marks it as the in-game
        // HUD.
        hud.m_hudType = HudCanvasType.INGAMEHUD_CANVAS;
        var bar = Obj("HealthBar", hud.gameObject, typeof(RectTransform)).AddComponent<HealthBar>();
        Set(bar, "m_hpBar", RunImage(bar.gameObject, "HealthFill"));
        Set(bar, "m_hpBarBackground", RunImage(bar.gameObject, "HealthTrail"));
        Set(hud, "m_healthBar", bar);
        Set(hud, "m_hitImage", RunImage(hud.gameObject, "HitFlash"));
        // The hit flash is red at 40% opacity.
        Set(hud, "m_hitBGColor", new Color(1f, 0f, 0f, 0.4f));
        // The heal glow sits on the health bar, while the heal flash covers the HUD.
        Set(hud, "m_healBarFX", RunImage(bar.gameObject, "HealGlow"));
        Set(hud, "m_healImage", RunImage(hud.gameObject, "HealFlash"));
        Set(hud, "m_healPS", Obj("HealParticles", hud.gameObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        var currencies = Obj("Currencies", hud.gameObject, typeof(RectTransform));
        Set(hud, "m_currenciesParent", currencies);
        // The counters start at "0", and the kill counter at "x0".
        Set(hud, "m_coinText", Text(currencies, "CoinText", "0"));
        Set(hud, "m_gemText", Text(currencies, "GemText", "0"));
        Set(hud, "m_killText", Text(hud.gameObject, "KillText", "x0"));
        Set(hud, "m_pauseBtn", RunButton(hud.gameObject, "PauseBtn").gameObject);
        var skill = Obj("SkillTexts", hud.gameObject, typeof(RectTransform));
        Set(hud, "m_skillTexts", skill.transform);
        Set(hud, "m_SkillImage", RunImage(hud.gameObject, "SkillFlash"));
        Set(hud, "m_skillIcons", new[] { RunImage(skill, "SkillIcon") });

        // The in-game canvas: joystick, weapon buttons, bomb count and the boss bar.
        var inGame = Canvas<InGameCanvas>("InGameCanvas", MenuCanvasType.INGAME_CANVAS, menus);
        // The in-game canvas gets its own Animator.
        inGame.gameObject.AddComponent<Animator>();
        // The tutorial blocker starts hidden.
        var blocker = Obj("TutorialBlocker", inGame.gameObject, typeof(RectTransform), typeof(CanvasGroup));
        blocker.SetActive(false);
        Set(inGame, "m_TutorialPanelBlocker", blocker);
        Set(inGame, "cocoBombCount", Text(inGame.gameObject, "BombCount", "0"));
        var bossHp = Obj("BossHP", inGame.gameObject, typeof(RectTransform), typeof(CanvasGroup));
        // The boss bar group starts fully transparent.
        bossHp.GetComponent<CanvasGroup>().alpha = 0f;
        Set(inGame, "m_bossParentHP", bossHp);
        Set(inGame, "m_bossTextCounter", Text(bossHp, "BossBarCount"));
        Set(inGame, "m_bossFXObj", Obj("BossFX", bossHp));
        Set(inGame, "m_bossParticle", Obj("BossParticles", bossHp, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        // Bar sprites in order: red, orange, yellow, then the last bar's sprite.
        Set(inGame, "m_bossHPList", new[] { new Sprite { name = "bar_red" }, new Sprite { name = "bar_orange" }, new Sprite { name = "bar_yellow" }, new Sprite { name = "bar_last" } });
        Set(inGame, "m_bossBarParent", Obj("BossBars", bossHp, typeof(RectTransform)).transform);
        var barPrefab = Prefab("BossBar", typeof(RectTransform), typeof(BossBarFill));
        Set(barPrefab.GetComponent<BossBarFill>(), "imgBGFill", RunImage(barPrefab, "BarTrail"));
        // imgFill is a public field, set directly; the trail image is set by name.
        barPrefab.GetComponent<BossBarFill>().imgFill = RunImage(barPrefab, "BarFill");
        Set(inGame, "m_barPrefab", barPrefab);
        Set(inGame, "m_bossIcon", RunImage(bossHp, "BossIcon"));
        Set(inGame, "m_bossText", RunImage(bossHp, "BossName"));
        // BossUIData is nested in InGameCanvas, so the list is built through reflection, as with
        // the cover data. The entries follow the rotation order: gorilla, toad, bat, warchief.
        var uiData = Type.GetType("InGameCanvas+BossUIData, Assembly-CSharp");
        var uiList = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(uiData));
        foreach (string boss in new[] { "gorilla", "toad", "bat", "warchief" })
        {
            object entry = Activator.CreateInstance(uiData);
            Set(entry, "bossIcon", new Sprite { name = "icon_" + boss });
            Set(entry, "bossText", new Sprite { name = "name_" + boss });
            uiList.Add(entry);
        }
        Set(inGame, "m_bossUIDataList", uiList);
        var spear = WeaponButton(inGame.gameObject, "SpearBtn", "spear", false);
        var bomb = WeaponButton(inGame.gameObject, "BombBtn", "bomb", true);
        Set(inGame, "m_spearButton", spear);
        Set(inGame, "m_bombTimerButton", bomb);
        // The selector order is spear then bomb, the same as the player's weapon list.
        Set(inGame, "m_weaponSelector", new List<MSelectionButton> { spear, bomb });
        Joystick(inGame.gameObject);

        // Pause: resume, restart, main menu, character info and settings.
        var pause = Canvas<PauseCanvas>("PauseCanvas", MenuCanvasType.PAUSE_CANVAS, menus);
        Text(pause.gameObject, "PauseTitle", "Paused");
        foreach (string name in new[] { "ResumeBtn", "RestartBtn", "MainMenuBtn", "CharacterInfoBtn", "SettingsBtn" })
        {
            Button(pause.gameObject, name);
        }

        // Character info: the tiki's stats; its back button is wired in the scene to close it and show the pause menu.
        var info = Canvas<CharacterInfoCanvas>("CharacterInfoCanvas", MenuCanvasType.CHARACTERINFO_CANVAS, menus);
        var stats = Obj("Stats", info.gameObject, typeof(RectTransform));
        foreach (string name in new[] { "LevelStat", "DashStat", "SpeedStat", "LifeStat" })
        {
            Text(stats, name);
        }
        stats.AddComponent<LoadCharacterStats>();
        // The listeners run in the order they were added: the info canvas is hidden first, then
        // the pause menu is shown.
        var back = RunButton(info.gameObject, "InfoBackBtn").GetComponent<UnityEngine.UI.Button>();
        back.onClick.AddListener(() => Singleton<MenuMgr>.Instance.HideCanvas(info));
        back.onClick.AddListener(pause.Show);

        GameOver(menus);

        var nextLevel = Canvas<NextLevelCanvas>("NextLevelCanvas", MenuCanvasType.NEXTLEVEL_CANVAS, menus);
        Set(nextLevel, "imgIndicator", RunImage(nextLevel.gameObject, "NextLevelArrow"));
        Set(nextLevel, "imgWarning", RunImage(nextLevel.gameObject, "NextLevelWarning"));

        var skills = Canvas<SpecialSkillCanvas>("SpecialSkillCanvas", MenuCanvasType.SPECIALSKILL_CANVAS, menus);
        var skillList = new List<PowerUpUIData>();
        // One entry per PowerUpType value, with sprites named after the type: "skill_" plus the
        // type's name, and "skill_text_" plus the name for the text sprite.
        foreach (PowerUpType type in Enum.GetValues(typeof(PowerUpType)))
        {
            skillList.Add(new PowerUpUIData { type = type, sprite = new Sprite { name = "skill_" + type }, spriteText = new Sprite { name = "skill_text_" + type } });
        }
        Set(skills, "powerUpSpriteList", skillList);
        Set(skills, "m_icon", RunImage(skills.gameObject, "SkillIcon").gameObject);
        var skillBar = Obj("SkillBar", skills.gameObject, typeof(RectTransform));
        Set(skills, "m_parentBar", skillBar);
        Set(skills, "m_bar", RunImage(skillBar, "SkillBarBack").gameObject);
        Set(skills, "m_fill", RunImage(skillBar, "SkillBarFill").gameObject);
        Set(skills, "m_barText", RunImage(skillBar, "SkillBarText"));
        Set(skills, "m_imgText", RunImage(skills.gameObject, "SkillText"));
    }

    /// <summary>
    /// A weapon button with on and off icons, an optional ammo text, a hidden tutorial image and a
    /// "Selected" marker.
    /// </summary>
    private static WeaponButton WeaponButton(GameObject parent, string name, string icon, bool withCount)
    {
        var go = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(UnityEngine.UI.Button));
        var button = go.AddComponent<WeaponButton>();
        // The icon names come from the icon argument: "bomb" gives "bomb_on" and "bomb_off".
        Set(button, "m_weaponData", new WeaponDataIcon { active = new Sprite { name = icon + "_on" }, inactive = new Sprite { name = icon + "_off" } });
        Set(button, "m_icon", RunImage(go, name + "Icon"));
        // Only the bomb's button is built with an ammo count.
        if (withCount)
        {
            Set(button, "m_weaponAmmoText", Obj(name + "Ammo", go, typeof(RectTransform), typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
        }
        var tutorial = Obj(name + "Tutorial", go);
        tutorial.SetActive(false);
        Set(button, "m_tutorialImage", tutorial);
        // m_iconSelected is public, so it is set directly.
        button.m_iconSelected = Obj(name + "Selected", go);
        return button;
    }

    /// <summary>The floating joystick: a press on "AnalogTouchArea" places it, a drag moves its handle ("AnalogHandle").</summary>
    private static void Joystick(GameObject parent)
    {
        var touchArea = Obj("AnalogTouchArea", parent, typeof(RectTransform), typeof(Image), typeof(AnalogTouchArea));
        var stick = Obj("Analog", parent, typeof(RectTransform), typeof(AnalogController));
        // The stick rests at (200, 200) until a press on the touch area places it.
        stick.transform.localPosition = new Vector3(200f, 200f, 0f);
        var area = RunImage(stick, "AnalogArea");
        var handle = Obj("AnalogHandle", area.gameObject, typeof(RectTransform), typeof(Image), typeof(AnalogHandle));
        var clamp = RunImage(parent, "AnalogClampArea");
        clamp.transform.localPosition = new Vector3(300f, 300f, 0f);
        // The clamp area is a 300-by-300 square centred at (300, 300).
        clamp.rectTransform.sizeDelta = new Vector2(300f, 300f);
        var controller = stick.GetComponent<AnalogController>();
        Set(controller, "canvas", parent.GetComponent<Canvas>());
        Set(controller, "analogArea", area);
        Set(controller, "analogHandle", handle.GetComponent<AnalogHandle>());
        Set(controller, "analogTouchArea", touchArea.GetComponent<AnalogTouchArea>());
        Set(controller, "analogRect", stick.GetComponent<RectTransform>());
        Set(controller, "analogClampArea", clamp);
    }

    /// <summary>Game over: results, the revive offer (ad first, then gems) and retry or main menu ("RetryBtn", "MainMenuBtn").</summary>
    private static void GameOver(GameObject menus)
    {
        var over = Canvas<GameOverCanvas>("GameOverCanvas", MenuCanvasType.GAMEOVER_CANVAS, menus);
        var go = over.gameObject;
        Text(go, "GameOverTitle", "Game Over");
        // The revive offer runs for 5 before it expires.
        Set(over, "m_reviveExpirationTime", 5f);
        Set(over, "m_reviveFill", RunImage(go, "ReviveTimer"));
        var revive = RunButton(go, "ReviveBtn");
        Set(over, "m_reviveBtn", revive);
        var adIcon = Obj("ReviveAd", revive.gameObject, typeof(RectTransform));
        var gemIcon = Obj("ReviveGems", revive.gameObject, typeof(RectTransform));
        Text(gemIcon, "ReviveCost");
        // Index 0 is the ad icon and index 1 the gem icon, matching the offer's order: ad first,
        // then gems.
        Set(over, "m_reviveIcons", new[] { adIcon, gemIcon });
        // The gem prices rise 5, 10, 15, 20.
        Set(over, "m_reviveGemCosts", new[] { 5, 10, 15, 20 });
        var retry = Obj("RetryPanel", go, typeof(RectTransform));
        RunButton(retry, "RetryBtn");
        RunButton(retry, "MainMenuBtn");
        Set(over, "m_retryBtn", retry);
        // The achievements and leaderboard buttons call the canvas's own methods through onClick,
        // which is why they are RunButtons.
        RunButton(go, "AchievementsBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(over.ShowAchievementsUI);
        RunButton(go, "LeaderboardBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(over.ShowLeaderboardUI);
        Set(over, "m_acquiredCoinIcon", RunImage(go, "AcquiredCoinIcon").gameObject);
        Set(over, "m_acquiredGemIcon", RunImage(go, "AcquiredGemIcon").gameObject);
        Set(over, "m_coinParticleSystem", Obj("CoinParticles", go, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(over, "m_gemParticleSystem", Obj("GemParticles", go, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(over, "m_acquiredCoinTxt", Text(go, "AcquiredCoins"));
        Set(over, "m_acquiredGemTxt", Text(go, "AcquiredGems"));
        Set(over, "m_coinTxt", Text(go, "TotalCoins"));
        Set(over, "m_gemTxt", Text(go, "TotalGems"));
        Set(over, "m_levelTxt", Text(go, "Level"));
        Set(over, "m_scoreTxt", Text(go, "Score"));
        var coinsFrame = Obj("AchievementCoinsFrame", go, typeof(RectTransform));
        var gemsFrame = Obj("AchievementGemsFrame", go, typeof(RectTransform));
        Set(over, "m_acquiredCoinsAchievementsFrame", coinsFrame);
        Set(over, "m_acquiredGemsAchievementsFrame", gemsFrame);
        Set(over, "m_acquiredCoinsFromAchievementsText", Text(coinsFrame, "AchievementCoins"));
        Set(over, "m_acquiredGemsFromAchievementsText", Text(gemsFrame, "AchievementGems"));
        Set(over, "m_achievementPanel", Obj("AchievementsDone", go, typeof(RectTransform)));
        // The slot prefab holds one finished achievement's description, reward amount and reward
        // icon.
        var slot = Prefab("AchievementDoneSlot", typeof(RectTransform), typeof(AchievementSlot));
        Set(slot.GetComponent<AchievementSlot>(), "m_descriptionText", Text(slot, "Description"));
        Set(slot.GetComponent<AchievementSlot>(), "m_rewardAmountText", Text(slot, "Reward"));
        Set(slot.GetComponent<AchievementSlot>(), "m_rewardImage", RunImage(slot, "RewardIcon"));
        // Reward sprites in order: coin, then gem.
        Set(slot.GetComponent<AchievementSlot>(), "m_rewardSprites", new[] { new Sprite { name = "coin" }, new Sprite { name = "gem" } });
        Set(over, "m_achievementSlotPrefab", slot);
    }
}
