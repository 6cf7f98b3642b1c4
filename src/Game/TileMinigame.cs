/*
 * Builds the minigame tile's contents. In Awake it caches the tile's minigame marker points and
 * registers twenty pattern grids. In Init it picks two of those grids by difficulty and current
 * level and lays them side by side across seven lanes. Each grid character decides what goes in a
 * cell: seashells are instantiated, obstacles come from the pool manager, and some cells roll for
 * a seashell, bomb or life based on difficulty and the player's health and bombs. Each seashell's
 * pickup event lowers a counter that reports achievement progress at zero, and Awake must run
 * before Init, which reads the cached points and patterns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
namespace Game
{
    public class TileMinigame : TileSet
    {
        /// <summary>
        /// Marker component fetched in Awake. Init moves its minigameCollider, and the populator
        /// parents items under its PatternLanes, one lane per row, so it needs at least seven
        /// lanes.
        /// </summary>
        private TileMinigamePoints tilePoints;
        /// <summary>
        /// Its GetMapType and GetMapNextTile values decide in Init whether the two cave cover
        /// objects are shown.
        /// </summary>
        [Space(10)]
        [Header("Minigame Tile Map Type")]
        [SerializeField] private MinigameTileMapType m_minigameTileMapType;

        /// <summary>
        /// Indexed by row / 3 for plain 'x' obstacles: rows 0-2 use entry 0, rows 3-5 entry 1 and
        /// row 6 entry 2, so three entries are needed.
        /// </summary>
        [Space(10)]
        [Header("Minigame Obstacle")]
        [SerializeField] private GameObject[] obstaclePrefab;

        /// <summary>
        /// Entry 0 is the 30% alternative for 'x' cells, and entry 1 is spawned for every 't' cell.
        /// </summary>
        [SerializeField] private GameObject[] obstacleInteractive;

        /// <summary>
        /// Shown only when this tile's own map type is Cave.
        /// </summary>
        [Space(10)]
        [SerializeField] private GameObject m_caveMidCover;
        /// <summary>
        /// Shown only when the next tile's map type is Cave.
        /// </summary>
        [SerializeField] private GameObject m_caveNextCover;

        /// <summary>
        /// Unused; the gap between the two patterns is the fixed 3.6 added in
        /// MinigamePopulator.
        /// </summary>
        const int spacePattern = 4;
        /// <summary>
        /// Each row spans 60 columns: the first 30 come from the first pattern and the last 30 from
        /// the second, so every pattern grid must be at least 7 by 30.
        /// </summary>
        const int cols = 60;
        const int rows = 7;
        /// <summary>
        /// Holds the seashells placed by the last populate so their rotation can be started. It is
        /// cleared, not destroyed, at the start of each populate.
        /// </summary>
        private List<GameObject> seashellList = new List<GameObject>();
        /// <summary>
        /// Local x of column 0; columns are 0.9 apart.
        /// </summary>
        private float offsetX = 2.7f;
        private List<char[,]> patternList = new List<char[,]>();
        private List<MGPatternData> patternDataList = new List<MGPatternData>();
        public MinigameTileMapType MapType
        {
            get { return m_minigameTileMapType; }
            set { m_minigameTileMapType = value; }
        }
        public TileMapType TransitionMapType { get; set; }

        /// <summary>
        /// Seashells still uncollected; set by the populator and decremented by OnRemoveSeashell.
        /// </summary>
        public int SeashellCount { get; set; }


        private void Awake()
        {
            tilePoints = GetMinigamePoints();

            // List index is the pattern number minus one, so the indices 0 to 19 drawn in Init map
            // to Pattern_1 to Pattern_20.
            patternDataList.Add(new MGPatternData("Pattern_1", MinigameData.m_pattern1));
            patternDataList.Add(new MGPatternData("Pattern_2", MinigameData.m_pattern2));
            patternDataList.Add(new MGPatternData("Pattern_3", MinigameData.m_pattern3));
            patternDataList.Add(new MGPatternData("Pattern_4", MinigameData.m_pattern4));
            patternDataList.Add(new MGPatternData("Pattern_5", MinigameData.m_pattern5));
            patternDataList.Add(new MGPatternData("Pattern_6", MinigameData.m_pattern6));
            patternDataList.Add(new MGPatternData("Pattern_7", MinigameData.m_pattern7));
            patternDataList.Add(new MGPatternData("Pattern_8", MinigameData.m_pattern8));
            patternDataList.Add(new MGPatternData("Pattern_9", MinigameData.m_pattern9));
            patternDataList.Add(new MGPatternData("Pattern_10", MinigameData.m_pattern10));
            patternDataList.Add(new MGPatternData("Pattern_11", MinigameData.m_pattern11));
            patternDataList.Add(new MGPatternData("Pattern_12", MinigameData.m_pattern12));
            patternDataList.Add(new MGPatternData("Pattern_13", MinigameData.m_pattern13));
            patternDataList.Add(new MGPatternData("Pattern_14", MinigameData.m_pattern14));
            patternDataList.Add(new MGPatternData("Pattern_15", MinigameData.m_pattern15));
            patternDataList.Add(new MGPatternData("Pattern_16", MinigameData.m_pattern16));
            patternDataList.Add(new MGPatternData("Pattern_17", MinigameData.m_pattern17));
            patternDataList.Add(new MGPatternData("Pattern_18", MinigameData.m_pattern18));
            patternDataList.Add(new MGPatternData("Pattern_19", MinigameData.m_pattern19));
            patternDataList.Add(new MGPatternData("Pattern_20", MinigameData.m_pattern20));

        }
        /// <summary>
        /// Pairs a pattern grid with a label; only pattern is read when populating.
        /// </summary>
        private class MGPatternData
        {
            public string name;
            public char[,] pattern;

            public MGPatternData(string name, char[,] pattern)
            {
                this.name = name;
                this.pattern = pattern;
            }
        }
        public override void Init()
        {
            base.Init();
            // Places the minigame collider at the previous tile's next-tile trigger marker, where
            // this tile follows on.
            tilePoints.minigameCollider.transform.position = Singleton<TileMgr>.Instance.PreviousTile.NextTileTriggerPos.position;

            // Both indices default to 0. When the level lies outside every band of its difficulty,
            // for example Easy at level 16 or above, both halves use Pattern_1.
            int p1 = 0, p2 = 0;
            switch (Singleton<EnemySpawner>.Instance.CurrentDifficulty)
            {
                case GameDifficulty.Easy:
                    {
                        if (Singleton<LevelManager>.Instance.CurLevel < 4)
                        {
                            // Integer Random.Range excludes its upper bound: Range(0, 4) yields 0
                            // to 3, which is Pattern_1 to Pattern_4, and Range(5, 9) yields
                            // Pattern_6 to Pattern_9.
                            p1 = UnityEngine.Random.Range(0, 4);
                            p2 = UnityEngine.Random.Range(0, 4); ;
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 4 && Singleton<LevelManager>.Instance.CurLevel < 8)
                        {
                            p1 = UnityEngine.Random.Range(0, 4);
                            // From level 4 on, the second half draws from a later index range than
                            // the first.
                            p2 = UnityEngine.Random.Range(5, 9);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 8 && Singleton<LevelManager>.Instance.CurLevel < 12)
                        {
                            p1 = UnityEngine.Random.Range(2, 6);
                            p2 = UnityEngine.Random.Range(5, 9);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 12 && Singleton<LevelManager>.Instance.CurLevel < 16)
                        {
                            p1 = UnityEngine.Random.Range(3, 7);
                            p2 = UnityEngine.Random.Range(5, 9);
                        }
                        break;
                    }
                case GameDifficulty.Normal:
                    {
                        if(Singleton<LevelManager>.Instance.CurLevel < 20)
                        {
                            p1 = UnityEngine.Random.Range(5, 9);
                            p2 = UnityEngine.Random.Range(5, 9);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 20 && Singleton<LevelManager>.Instance.CurLevel < 24)
                        {
                            p1 = UnityEngine.Random.Range(5, 9);
                            p2 = UnityEngine.Random.Range(10, 14);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 24 && Singleton<LevelManager>.Instance.CurLevel < 28)
                        {
                            p1 = UnityEngine.Random.Range(6, 12);
                            p2 = UnityEngine.Random.Range(10, 14);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 28 && Singleton<LevelManager>.Instance.CurLevel <32)
                        {
                            p1 = UnityEngine.Random.Range(7, 12);
                            p2 = UnityEngine.Random.Range(10, 14);
                            
                        }
                        break;
                    }
                case GameDifficulty.Hard:
                    {
                        if(Singleton<LevelManager>.Instance.CurLevel < 36)
                        {
                            p1 = UnityEngine.Random.Range(10, 14);
                            p2 = UnityEngine.Random.Range(10, 14);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 36 && Singleton<LevelManager>.Instance.CurLevel < 40)
                        {
                            p1 = UnityEngine.Random.Range(10, 14);
                            p2 = UnityEngine.Random.Range(15, 19);
   
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 40 && Singleton<LevelManager>.Instance.CurLevel < 44)
                        {
                            p1 = UnityEngine.Random.Range(11, 15);
                            p2 = UnityEngine.Random.Range(15, 19);
                        }else if(Singleton<LevelManager>.Instance.CurLevel >= 44 && Singleton<LevelManager>.Instance.CurLevel < 48)
                        {
                            p1 = UnityEngine.Random.Range(12, 16);
                            p2 = UnityEngine.Random.Range(15, 19);
                        }
                        break;
                    }
                case GameDifficulty.UltraHard:
                    {
                        // UltraHard ignores the level and draws both halves from indices 15 to 18.
                        p1 = UnityEngine.Random.Range(15, 19);
                        p2 = UnityEngine.Random.Range(15, 19);
                        break;
                    }
                default:
                    {
                        // Any other difficulty, such as Endless, uses the same range as UltraHard.
                        p1 = UnityEngine.Random.Range(15, 19);
                        p2 = UnityEngine.Random.Range(15, 19);
                        break;
                    }
            }

            // Seashell counting and rotation happen inside the populator, before the cave covers
            // are set.
            MinigamePopulator(patternDataList[p1].pattern, patternDataList[p2].pattern);

            // Both covers are set on every Init, so a reused tile hides a cover that an earlier
            // map type had shown.
            if(m_minigameTileMapType.GetMapType == TileMapType.Cave)
            {
                m_caveMidCover.SetActive(true);
            }else{
                 m_caveMidCover.SetActive(false);
            }

            if(m_minigameTileMapType.GetMapNextTile == TileMapType.Cave)
            {
                m_caveNextCover.SetActive(true);
            }else{
                m_caveNextCover.SetActive(false);
            }
        }

        private void MinigamePopulator(char[,] pattern1, char[,] pattern2)
        {
            // Resets the shell list and counter so OnRemoveSeashell counts only the shells placed
            // by this call.
            seashellList.Clear();
            SeashellCount = 0;

            char[,] currArray = pattern1;
            int patternOffset = 0;

            for (int i = 0; i < rows; i++)
            {
                // currArray and patternOffset switch to the second pattern partway through each
                // row, so they are reset at the start of every row.
                currArray = pattern1;
                patternOffset = 0;
                for (int j = 0; j < cols; j++)
                {
                    float offsetTemp = j * 0.9f + offsetX;
                    // From column 30 on, cells are read from pattern2 at column j - 30 and shifted
                    // right by an extra 3.6. Column 29 sits at 29 * 0.9 + 2.7 = 28.8 and column 30
                    // at 27 + 2.7 + 3.6 = 33.3, a 4.5 gap instead of 0.9.
                    if (j >= cols / 2)
                    {
                        currArray = pattern2;
                        patternOffset = cols / 2;
                        offsetTemp = j * 0.9f + offsetX + 3.6f;
                    }

                    GameObject mgObj;
                    // 'o' always gives a seashell; characters other than 'o', 'r', 't' and 'x'
                    // leave the cell empty.
                    if (currArray[i, j - patternOffset] == 'o')
                    {
                        // Seashells are new instances rather than pooled ones. Each is subscribed
                        // to pickup so the count falls as it is collected, and tinted with the
                        // item manager's coin color.
                        mgObj = Instantiate(Singleton<ItemMgr>.Instance.m_minigameSeaShell.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                        mgObj.transform.SetParent(tilePoints.PatternLanes[i].transform);
                        mgObj.transform.localPosition = new Vector3(offsetTemp, -0.2f, 0);
                        mgObj.GetComponent<MinigameSeaShell>().ItemPickUp += OnRemoveSeashell;
                        Singleton<ItemMgr>.Instance.SetCoinColor(mgObj.gameObject);
                        seashellList.Add(mgObj);
                        SeashellCount++;
                    }
                    else if (currArray[i, j - patternOffset] == 'r')
                    {
                        // 'r' cells roll through GetItemChance: 'l' gives a life, 'b' a bomb, and
                        // 'c' or ' ' fall through to a counted seashell.
                        char itemToSpawn = GetItemChance();

                        if (itemToSpawn == 'l')
                            mgObj = Instantiate(Singleton<ItemMgr>.Instance.m_minigameLife.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                        else if (itemToSpawn == 'b')
                            mgObj = Instantiate(Singleton<ItemMgr>.Instance.m_minigameBomb.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                        else
                        {
                            mgObj = Instantiate(Singleton<ItemMgr>.Instance.m_minigameSeaShell.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                            mgObj.GetComponent<MinigameSeaShell>().ItemPickUp += OnRemoveSeashell;
                            Singleton<ItemMgr>.Instance.SetCoinColor(mgObj.gameObject);
                            seashellList.Add(mgObj);
                            SeashellCount++;
                        }

                        mgObj.transform.SetParent(tilePoints.PatternLanes[i].transform);
                        mgObj.transform.localPosition = new Vector3(offsetTemp, -0.2f, 0);
                    }
                    else if (currArray[i, j - patternOffset] == 't')
                    {
                        // Obstacles come from the pool and sit lower than items, at y -0.65
                        // against -0.2.
                        mgObj = PoolManager.SpawnObject(obstacleInteractive[1], new Vector3(0, 0, 0), Quaternion.LookRotation(Vector3.down));
                        mgObj.transform.SetParent(tilePoints.PatternLanes[i].transform);
                        mgObj.transform.localPosition = new Vector3(offsetTemp, -0.65f, 0);
                    }
                    else if (currArray[i, j - patternOffset] == 'x')
                    {
                        // 'x' cells pass 0.3 to RandomHelper.Chance to choose between the
                        // interactive obstacle and the plain obstacle for the row's third of the
                        // lanes.
                        if(RandomHelper.Chance(.3f))
                        {
                          mgObj = PoolManager.SpawnObject(obstacleInteractive[0], new Vector3(0, 0, 0), Quaternion.LookRotation(Vector3.down));
                        }else{
                            mgObj = PoolManager.SpawnObject(obstaclePrefab[i / 3], new Vector3(0, 0, 0), Quaternion.LookRotation(Vector3.right));
                        }

                        mgObj.transform.SetParent(tilePoints.PatternLanes[i].transform);
                        mgObj.transform.localPosition = new Vector3(offsetTemp, -0.65f, 0);



                    }
                }
            }
            // Starts rotation on every seashell once all of them are placed.
            RotateSeashell();
        }
        /// <summary>
        /// Maps difficulty to the coin chance handed to ItemToSpawn, lower for harder settings:
        /// 0.85 on Easy down to 0.05 on Endless. A difficulty not listed keeps 'c', which becomes a
        /// seashell.
        /// </summary>
        public char GetItemChance()
        {
            GameDifficulty currentDifficulty = Singleton<EnemySpawner>.Instance.CurrentDifficulty;
            char itemToSpawn = 'c';

            switch (currentDifficulty)
            {
                case GameDifficulty.Easy:
                    itemToSpawn = ItemToSpawn(.85f);
                    break;
                case GameDifficulty.Normal:
                    itemToSpawn = ItemToSpawn(.55f);
                    break;
                case GameDifficulty.Hard:
                    itemToSpawn = ItemToSpawn(.35f);
                    break;
                case GameDifficulty.UltraHard:
                    itemToSpawn = ItemToSpawn(.1f);
                    break;
                case GameDifficulty.Endless:
                    itemToSpawn = ItemToSpawn(.05f);
                    break;
            }

            return itemToSpawn;
        }

        public void RotateSeashell()
        {
            seashellList.ForEach(item => item.GetComponent<MinigameSeaShell>().DelayRotate(0));
        }
        /// <summary>
        /// When RandomHelper.Chance(coinChance) is true the result is ' ', which the populator
        /// treats as a seashell. Otherwise ChanceToSpawn picks an item from the player's state.
        /// </summary>
        public char ItemToSpawn(float coinChance)
        {
            char itemToSpawn = ' ';
            if (!RandomHelper.Chance(coinChance))
            {
                itemToSpawn = ChanceToSpawn();
            }
            return itemToSpawn;
        }
        /// <summary>
        /// Gives what the player lacks: 'c' when health and bombs are both full, 'b' or 'l' on a
        /// 0.5 chance when both are short, 'b' when only bombs are short and 'l' when only health
        /// is short. The four branches cover every combination, so the initial ' ' is not returned.
        /// </summary>
        public char ChanceToSpawn()
        {
            // Reads PlayerEquipment and Health from the current player object; both components
            // must be present.
            PlayerEquipment player = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>();
            Health playerHealth = Singleton<GameController>.Instance.Player.GetComponent<Health>();
            char itemToSpawn = ' ';

            if (playerHealth.Current >= playerHealth.Max && player.BombCount >= player.BombMax)
            {
                itemToSpawn = 'c';
            }
            else if (playerHealth.Current < playerHealth.Max && player.BombCount < player.BombMax)
            {
                if (RandomHelper.Chance(.5f))
                {
                    itemToSpawn = 'b';
                }
                else
                {
                    itemToSpawn = 'l';
                }
            }
            else if (playerHealth.Current >= playerHealth.Max && player.BombCount < player.BombMax)
            {
                itemToSpawn = 'b';
            }
            else if (playerHealth.Current < playerHealth.Max && player.BombCount >= player.BombMax)
            {
                itemToSpawn = 'l';
            }
            return itemToSpawn;
        }

        /// <summary>
        /// Subscribed to each placed seashell's ItemPickUp. When the count drops to zero or below,
        /// progress on the minigame coin collection achievement goes up by 1.
        /// </summary>
        public void OnRemoveSeashell()
        {
            SeashellCount--;
            if (SeashellCount <= 0)
            {
                Singleton<AchievementMgr>.Instance.UpdateCollectAchievementProgress(AchievementType.CollectCoinMinigame, 1);


            }
        }
    }
}
