/*
 * Spawns and tracks the enemies of the current tile. OnNextLevel places a totem, then spawns
 * either a boss, a minion set chosen by difficulty, or a tutorial minion. Each tracked unit is
 * parented under enemyParent, tagged with the current tile and added to SpawnedEnemiesInTile.
 * Death callbacks wired at spawn time lead back to OnSpawnedUnitDeath, which raises MinionsCleared
 * or BossDefeated once no tracked enemy is alive. Boss stages also raise the difficulty once every
 * boss counter has reached the count for the current difficulty. ResetEnemy tears the tile down
 * and reapplies the stored difficulty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Game;
using DG.Tweening;

public class EnemySpawner : Singleton<EnemySpawner>
{
    [SerializeField]    private Transform enemyParent;

    [Space(10)]
    [Header("Debug Mode")]
    [SerializeField]    private bool isDebugBoss;
    [SerializeField]    private Enemy m_testBoss;
    [SerializeField]    private int bossLevelMultiple = 3;

    [Space(10)]
    [Header("Preset Data")]
    [SerializeField]    private PresetMinionData minionPresetData;

    [Space(10)]
    [Header("Enemy Data")]
    [SerializeField]    private MinionDataPoll minionDataPoll;

    [Space(10)]
    [Header("Enemy Data")]
    [SerializeField]    private QueueingDataList queueingDataList;

    [Space(10)]
    [Header("Enemy DifficultyProgression")]
    [SerializeField]    private List<MinionDifficultyData> minionDifficultyDataList;

    [SerializeField]    private List<Enemy> totemList;

    [SerializeField]    private List<Enemy> bossList;

    [SerializeField]    private AudioClip m_sfxBossTheme;

    [SerializeField]    private List<BossDataCounter> m_bossCounter;

    private List<Transform> m_spawnPoints = new List<Transform>();
    public Transform GetEnemyParent => enemyParent;

    [SerializeField]    private List<Enemy> m_spawnEnemiesInTile = new List<Enemy>(); // IMPORTANT: enemies spawned in the current tile
    public List<Enemy> SpawnedEnemiesInTile { get { return m_spawnEnemiesInTile; } set { m_spawnEnemiesInTile = value; } }
    public Enemy CurBoss { get; private set; }
    /// <summary>
    /// True if at least one tracked enemy is alive, and false for an empty list. The totem is
    /// tracked too, so a tile never reads as clear while the totem stands.
    /// </summary>
    public bool SpawnEnemiesIsAlive {
        get {
            bool alive = false;
            foreach (Enemy enemy in m_spawnEnemiesInTile)
                if (enemy.Health.IsAlive)
                    alive = true;
            return alive;
        }
    }

    private Totem curTotem;
    public Totem GetTotem => curTotem;

    private GameDifficulty currentDifficulty;
    public GameDifficulty CurrentDifficulty => currentDifficulty;
    public QueueingDataList QueueingData => queueingDataList;

    public event Action MinionsCleared;
    public event Action BossDefeated;

    /// <summary>
    /// The debug flag wins, and a multiple of 0 disables bosses. Otherwise every positive multiple
    /// of bossLevelMultiple is a boss stage: with 3, levels 3, 6 and 9 are boss stages and levels
    /// 0, 1 and 4 are not.
    /// </summary>
    public bool IsBossStage
    {
        get
        {
            if (isDebugBoss)
                return true;

            if (bossLevelMultiple == 0)
                return false;

            return Singleton<LevelManager>.Instance.CurLevel > 0 && Singleton<LevelManager>.Instance.CurLevel % bossLevelMultiple == 0;
        }
    }

    /// <summary>
    /// counterTotem counts normal stages since the last boss and picks the totem top. bossIndex is
    /// the bossList entry spawned at the next boss stage.
    /// </summary>
    private int counterTotem = 0;
    private int bossIndex = 0;

    private void Awake()
    {
        // Difficulty assets are appended after any entries assigned in the Inspector. One
        // BossDataCounter starting at zero is then added per bossList entry, so a boss type listed
        // twice gets two counters.
        UnityEngine.Object[] difficultyAssets = Resources.LoadAll("Game/EnemyDB", typeof(MinionDifficultyData));
        foreach (UnityEngine.Object asset in difficultyAssets)
        {
            minionDifficultyDataList.Add(asset as MinionDifficultyData);
        }

        SpawnedEnemiesInTile = new List<Enemy>();

        bossList.ForEach((boss) => { m_bossCounter.Add(new BossDataCounter(boss.GetComponent<Enemy>().EnemyStat.enemyType, 0)); });
    }

    /// <summary>
    /// Every spawn is reparented under enemyParent, so destroying its children removes them all.
    /// m_bossCounter is left untouched, so boss counts carry over into the next run.
    /// </summary>
    public void ResetEnemy()
    {
        counterTotem = 0;

        foreach (Transform child in enemyParent)
            Destroy(child.gameObject);
        SpawnedEnemiesInTile.Clear();

        bossIndex = 0;
        SetDifficulty();
    }

    public void SetDifficulty()
    {
        // Once normal retries reach GameConfig.MAX_NORMAL_RETRY, the retry count restarts and the
        // stored default drops to Easy before it is copied. The next run then starts on Easy.
        if (GameConfig.RETRY_COUNT_NORMAL >= GameConfig.MAX_NORMAL_RETRY)
        {
            GameConfig.RETRY_COUNT_NORMAL = 0;
            SetDefaultDifficulty(GameDifficulty.Easy);
        }

        currentDifficulty = GameConfig.DEFAULT_DIFFICULTY;
    }

    public void SetDefaultDifficulty(GameDifficulty gameDifficulty)
    {
        GameConfig.DEFAULT_DIFFICULTY = gameDifficulty;
    }

    public void OnNextLevel()
    {
        if (SpawnedEnemiesInTile.Count > 0)
            SpawnedEnemiesInTile.Clear();

        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.INGAME_CANVAS, true, 0.5f);
        // The totem must exist first, because boss and minion spawning both attach their units to
        // it.
        var totem = SpawnTotem();
        curTotem = totem;

        if (IsBossStage)
        {
            Singleton<AudioMgr>.Instance.PlaySpecialBGM(m_sfxBossTheme, 1.0f);
            // Boss stages always show top 2 and restart the count, so the next normal stage shows
            // top 0 again.
            totem.SetTotemTop(2);
            SpawnBoss(totem);
            counterTotem = 0;
        }
        else
        {
            if (!GameConfig.IS_TUTORIAL)
            {
                Singleton<EventMgr>.Instance.StartSpawn();
                SpawnGridMinion(totem);
            }
            else
            {
                TutorialSpawnMinion(Tutorial.TutorialMgr.Instance.TutorialTiki, false, 1);
            }

            // Counts normal stages since the last boss: the first gets top 0, the second top 1,
            // and the third and later get top 2.
            counterTotem++;
            if (counterTotem <= 1)
            {
                totem.SetTotemTop(0);
            }
            else if (counterTotem <= 2)
            {
                totem.SetTotemTop(1);
            }
            else
            {
                totem.SetTotemTop(2);
            }
        }
    }

    /// <summary>
    /// Picks a random point from the normal or the boss totem set, depending on IsBossStage, and a
    /// random prefab from totemList (or the tutorial totem). Integer Random.Range excludes its
    /// maximum, so each array and list it indexes needs at least one entry.
    /// </summary>
    private Totem SpawnTotem()
    {
        int indexTotem = 0;
        Vector3 spawnPosition;
        if (!IsBossStage)
        {
            indexTotem = UnityEngine.Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TotemSpawningPoints.Length);
            spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TotemSpawningPoints[indexTotem].position;
        }
        else
        {
            indexTotem = UnityEngine.Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TotemBossSpawningPoints.Length);
            spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TotemBossSpawningPoints[indexTotem].position;
        }

        Enemy totemPrefab = null;
        if (GameConfig.IS_TUTORIAL)
        {
            totemPrefab = Tutorial.TutorialMgr.Instance.TutorialTotem.GetComponent<Enemy>();
        }
        else
            totemPrefab = totemList[UnityEngine.Random.Range(0, totemList.Count)];
        var totem = Instantiate(totemPrefab, spawnPosition, Quaternion.identity);

        if (GameConfig.IS_TUTORIAL)
        {
            Tutorial.TutorialMgr.Instance.SpawnedTutorialTotem = totem.gameObject;
        }

        TileObject tileObj = totem.gameObject.AddComponent<TileObject>();
        tileObj.SetTile(Singleton<TileMgr>.Instance.CurrentTile);
        totem.transform.SetParent(enemyParent);
        totem.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().BossBounds;
        // OnSpawnedUnitDeath is subscribed before OnRemoveSpawn, so the clear check runs before
        // the kill reward is credited.
        totem.Health.Death += () => OnSpawnedUnitDeath(totem);
        totem.Health.Death += () => OnRemoveSpawn(totem);
        totem.DefaultRotation();

        SpawnedEnemiesInTile.Add(totem);
        // The chosen prefab has to carry a Totem, since OnNextLevel and the spawn methods call
        // into the returned value.
        return totem as Totem;
    }

    private void Update()
    {

        // Keypad plus and minus step currentDifficulty by one per press without touching
        // GameConfig.DEFAULT_DIFFICULTY, so the next SetDifficulty undoes them. Enter logs the
        // first difficulty asset as JSON.
        if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            currentDifficulty++;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            currentDifficulty--;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter))
        {
           string jsonString = JsonUtility.ToJson(minionDifficultyDataList[0]);
           DebugMode.Log(jsonString);
        }
    }

    public void CheatDifficulty(int increment)
    {

    }

    public int BossIndex => bossIndex;

    private void SpawnBoss(Totem totem)
    {
        Enemy _boss;

        var spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().BossSpawningPoint.transform.position;
        // bossIndex wraps to 0 once it passes the end of bossList, so bosses rotate in list order.
        // The debug flag swaps in m_testBoss but still advances the index.
        if (bossIndex >= bossList.Count)
            bossIndex = 0;
        if (isDebugBoss)
            _boss = Instantiate(m_testBoss, spawnPosition, Quaternion.identity);
        else
            _boss = Instantiate(bossList[bossIndex], spawnPosition, Quaternion.identity);

        CurBoss = _boss;
        // Every counter whose type matches the spawned boss is incremented; LevelUpDifficulty
        // reads these counts.
        m_bossCounter.ForEach((bossItem) => 
        {
            if (bossItem.bossType == _boss.GetComponent<Enemy>().EnemyStat.enemyType)
            {
                bossItem.instance++;
            }
        });

        bossIndex++;

        var inGameCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
        // The HP bar is bound to this boss before the UpdateHP callback below starts refreshing
        // it.
        inGameCanvas.SetBossHP(_boss.gameObject);

        TileObject tileObj = _boss.gameObject.AddComponent<TileObject>();
        tileObj.SetTile(Singleton<TileMgr>.Instance.CurrentTile);
        _boss.transform.SetParent(enemyParent);
        _boss.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().BossBounds;
        // Death callbacks run in the order they are subscribed: clear check, totem update, music
        // resume, then CurBoss reset. CurBoss is therefore still set during OnSpawnedUnitDeath.
        _boss.Health.Death += () => OnSpawnedUnitDeath(_boss);
        _boss.Health.UpdateHP += () => inGameCanvas.OnUpdateBossHP();
        _boss.Health.Death += () => { totem.OnRemoveBoss(_boss); };
        _boss.Health.Death += () => Singleton<AudioMgr>.Instance.ResumeBGM();
        _boss.Health.Death += () => { CurBoss = null; };

        // The three WarchiefShaman variants also open the tile's door on death, unless
        // GameController reports Is4by3.
        if (_boss.EnemyStat.enemyType == EnemyType.WarchiefShaman_L ||
                _boss.EnemyStat.enemyType == EnemyType.WarchiefShaman_H ||
                _boss.EnemyStat.enemyType == EnemyType.WarchiefShaman_N)
            if (!Singleton<GameController>.Instance.Is4by3)
                _boss.Health.Death += () => Singleton<TileMgr>.Instance.CurrentTile.GetComponent<Game.TileEncounter>().OpenDoor();

        SpawnedEnemiesInTile.Add(_boss);
    }

    /// <summary>
    /// Spawns amountTiki tutorial minions. They go into TutorialMgr's list rather than
    /// SpawnedEnemiesInTile, so their deaths never reach OnSpawnedUnitDeath. The default of 0
    /// spawns nothing.
    /// </summary>
    public void TutorialSpawnMinion(GameObject objMinion, bool hasIntro, int amountTiki = 0)
    {
        List<EnemyType> setList = new List<EnemyType>();
        setList.Add(EnemyType.TutorialTiki);
        setList.Add(EnemyType.LFT_N);
        for (int i = 0; i < amountTiki; i++)
        {

            EnemyType setType = setList[0];

            GameObject minion = Instantiate(objMinion);
            Tutorial.TutorialMgr.Instance.TutorialSpawnedEnemies.Add(minion);

            Enemy minionEnemy = minion.GetComponent<Enemy>();
            Vector3 spawnPosition = new Vector3(0f,0f,0f);

            EnemyType setType2 = setList[1];
            // Without an intro, the minion is placed on grid cell (2, 2) with TutorialTiki stats.
            // With an intro, it starts at a random spawn point aimed at IntroTileGridPos[i] with
            // LFT_N stats, so that array needs at least amountTiki entries.
            if (!hasIntro)
            {
                spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.GetTileGridPos(minion.gameObject, new Vector2(2, 2));
                minionEnemy.ApplyPresetStats(minionDataPoll.GetMinionData(setType));
            }
            else
            {
                spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints[UnityEngine.Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints.Length)].position;
                minion.GetComponent<GridTutorialTiki>().TileGridPos = Tutorial.TutorialMgr.Instance.IntroTileGridPos[i];
                minionEnemy.ApplyPresetStats(minionDataPoll.GetMinionData(setType2));
            }

            minionEnemy.Agent.Warp(spawnPosition);
            minion.gameObject.AddComponent<TileObject>().SetTile(Singleton<TileMgr>.Instance.CurrentTile);
            minion.transform.SetParent(enemyParent);
            minionEnemy.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyBounds;
            minionEnemy.Health.Death += () => Tutorial.TutorialMgr.Instance.TutorialSpawnedEnemies.Remove(minion);
            if (hasIntro)
                minion.GetComponent<GridActionData>().CurActionType = GridActionType.Intro;
        }

    }

    private void SpawnGridMinion(Totem totem)
    {
        // Picks a random difficulty asset, takes its set for the current level and spawns one
        // minion per EnemyType in that set, duplicates included.
        MinionDifficultyData difficultyData = GetDifficultyDataList();
        LevelMinionSet minionSet = difficultyData.GetLevelSetData(Singleton<LevelManager>.Instance.CurLevel);
        List<EnemyType> setList = difficultyData.GetMinionSetList(minionSet);

        for (int i = 0; i < setList.Count; i++)
        {
            int randomPoint = UnityEngine.Random.Range(0, m_spawnPoints.Count);
            var minionPrefab = minionDataPoll.GetEnemyPrefab(setList[i]);
            var minion = Instantiate(minionPrefab);
            Vector3 spawnPosition;
            // Chargers are dropped straight onto a random grid tile. Every other type starts at a
            // random enemy spawning point and walks in through the Intro action set at the end of
            // the loop.
            if (setList[i] == EnemyType.Charger_L || setList[i] == EnemyType.Charger_N || setList[i] == EnemyType.Charger_H)
            {
                spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileGrid.RandomTileGrid(minion.gameObject, true);
            }
            else
            {
                spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints[UnityEngine.Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints.Length)].position;
            }
            minion.Agent.Warp(spawnPosition);
            minion.gameObject.AddComponent<TileObject>().SetTile(Singleton<TileMgr>.Instance.CurrentTile);
            minion.transform.SetParent(enemyParent);
            minion.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyBounds;
            // Each death re-runs the clear check, takes the minion off the totem and moves the
            // tile boundary.
            minion.Health.Death += () => OnSpawnedUnitDeath(minion);
            minion.Health.Death += () => { totem.OnRemoveMinion(minion); };
            minion.Health.Death += () => Singleton<TileMgr>.Instance.CurrentTile.GetPoints().TileBoundary.MoveBoundary();

            minion.ApplyPresetStats(minionDataPoll.GetMinionData(setList[i]));
            minion.MinionLookAt(totem.transform);
            SpawnedEnemiesInTile.Add(minion);
            totem.m_minionCnt += 1;

            if (setList[i] == EnemyType.Charger_L || setList[i] == EnemyType.Charger_N || setList[i] == EnemyType.Charger_H)
            {
            }
            else
                minion.GetComponent<GridActionData>().CurActionType = GridActionType.Intro;
        }
    }

    /// <summary>
    /// Awake appends loaded assets after any Inspector entries, so an index depends on both.
    /// </summary>
    public MinionDifficultyData GetMinionDifficultyData(int index)
    {
        return minionDifficultyDataList[index];
    }

    /// <summary>
    /// Keeps only the assets whose gameDifficulty equals CurrentDifficulty and returns one at
    /// random. At least one must match, or the final index is out of range.
    /// </summary>
    private MinionDifficultyData GetDifficultyDataList()
    {
        List<MinionDifficultyData> difficultyData = new List<MinionDifficultyData>();
        minionDifficultyDataList.ForEach((diffItem) => 
        {
            if (diffItem.gameDifficulty == CurrentDifficulty)
            {
                difficultyData.Add(diffItem);
            }
        });
        

        return difficultyData[UnityEngine.Random.Range(0, difficultyData.Count)];
    }

    public void OnUpdateBossUI(bool isEnable)
    {
        var inGameCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
        inGameCanvas.UpdateInGameCanvas(isEnable);
    }

    public void OnSpawnedUnitDeath(Enemy enemy)
    {
        DebugMode.Log("ENEMIES CURRENTLY SPAWNED: "+ SpawnedEnemiesInTile.Count);
        // A clear is detected when no tracked entry reports IsAlive, so this relies on the dying
        // unit already counting as dead. Because the totem is tracked, it must be dead as well. On
        // a boss stage the difficulty check runs before BossDefeated. In either case the
        // next-level pointer appears after the event handlers.
        if (SpawnedEnemiesInTile.Count((e) => e.Health.IsAlive) == 0)
        {
            DebugMode.Log("All enemies are dead!");
            if (IsBossStage)
            {
                LevelUpDifficulty();
                BossDefeated();
            }      
            else
                MinionsCleared();

            Singleton<TileMgr>.Instance.CurrentTile.gameObject.GetComponent<Game.TileEncounter>().ShowNextLevelPointer();
        }
        else
            DebugMode.Log("Not all enemies are dead!");
    }

    /// <summary>
    /// Raises the difficulty only when every boss counter equals the integer value of the current
    /// difficulty plus one. At difficulty 0 each boss must have spawned once; at 1, twice. The
    /// counters are never reset, so each difficulty step needs one more spawn per counter.
    /// </summary>
    private void LevelUpDifficulty()
    {
        int finishedBossCount = 0;
        m_bossCounter.ForEach((bossItem) => 
        { 
            if (bossItem.instance - 1 == (int)currentDifficulty)
            {
                finishedBossCount++;
            }
        });

        if (finishedBossCount == m_bossCounter.Count)
        {
            // The achievement is credited with the difficulty just finished. The new value is
            // clamped to 0..4, and reaching Normal or higher makes Normal the stored default that
            // SetDifficulty reloads.
            Singleton<AchievementMgr>.Instance.CountLevelCompleted(currentDifficulty);
            currentDifficulty++;
            bossIndex = 0;
            currentDifficulty = (GameDifficulty) Mathf.Clamp((int)currentDifficulty, 0, 4);

            Singleton<LevelManager>.Instance.ResetWaveCount();
            if (currentDifficulty >= GameDifficulty.Normal)
            {
                SetDefaultDifficulty(GameDifficulty.Normal);
            }
        }
    }

    /// <summary>
    /// Adds amountTiki extra minions, each randomly LFT_L or HFT_L, to the current totem; nothing
    /// spawns once that totem is dead.
    /// </summary>
    public void SpawnSSMinion(int amountTiki)
    {
        MinionDifficultyData difficultyData = GetDifficultyDataList();
        LevelMinionSet minionSet = difficultyData.GetLevelSetData(Singleton<LevelManager>.Instance.CurLevel);
        if (!curTotem.IsAlive) return;

        List<EnemyType> setList = new List<EnemyType>();
        setList.Add(EnemyType.LFT_L);
        setList.Add(EnemyType.HFT_L);

        for (int i = 0; i < amountTiki; i++)
        {
            EnemyType setType = setList[UnityEngine.Random.Range(0, setList.Count)];

            Vector3 spawnPosition = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints[UnityEngine.Random.Range(0, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemySpawningPoints.Length)].position;
     
            int randomPoint = UnityEngine.Random.Range(0, m_spawnPoints.Count);

            var minionPrefab = minionDataPoll.GetEnemyPrefab(setType);

            var minion = Instantiate(minionPrefab);
            minion.Agent.Warp(spawnPosition);
            minion.gameObject.AddComponent<TileObject>().SetTile(Singleton<TileMgr>.Instance.CurrentTile);
            minion.transform.SetParent(enemyParent);
            minion.Bounds = Singleton<TileMgr>.Instance.CurrentTile.GetPoints().EnemyBounds;
            minion.Health.Death += () => OnSpawnedUnitDeath(minion);
            // Looks up GetTotem when the death happens and skips the totem update if there is no
            // totem at that point.
            minion.Health.Death += () => {
                if (GetTotem != null)
                {
                    GetTotem.OnRemoveMinion(minion);
                }
            };

            minion.ApplyPresetStats(minionDataPoll.GetMinionData(setType));
            SpawnedEnemiesInTile.Add(minion);

            GetTotem.m_minionCnt += 1;
            // Besides raising the count, the minion is listed in the totem's MinionSSList.
            GetTotem.MinionSSList.Add(minion);

            minion.GetComponent<GridActionData>().CurActionType = GridActionType.Intro;
        }
    }

    /// <summary>
    /// Subscribed for the totem: the bounty from its Stats is credited only when Health records a
    /// killer.
    /// </summary>
    public void OnRemoveSpawn(Enemy minion)
    {
        if (minion.Health.Killer != null)
        {
            DebugMode.Log(minion.name);
            Singleton<GameController>.Instance.PlayerData.AddKill(minion.GetComponent<Stats>().bountyPoints);
        }

    }
}
