/*
 * Builds an endless chain of tiles. Triggering a tile's collider calls NextTile, which spawns the
 * next tile from a pool, connects it to the previous one and destroys the tile made two steps
 * earlier. The parity of tileCount alternates normal encounter tiles with minigame tiles, and at
 * the seventh count the map moves on through the transition data. ActiveTilesCount rises as each
 * tile is made and falls when a tile raises TileDisabled. ResetTile clears the tiles and restarts
 * the chain from the back tile.
 */
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileMgr : Singleton<TileMgr>
{
    /// <summary>
    /// NextTile invokes it directly, so it needs a subscriber before the first tile is made.
    /// </summary>
    public Action TileChanged;

    #region Public Properties

    public TrapHandler TrapHandler { get => m_trapHandler; set => m_trapHandler = value; }
    public Transform OriginTile { get => m_originTile; }
    public TileSet CurrentTile { get; private set; }
    public TileSet PreviousTile { get; private set; }
    public TileSet QueueUnloadTile { get; private set; }
    public int ActiveTilesCount { get; private set; }

    #endregion Public Properties

    #region Public Variables

    /// <summary>
    /// m_currentMapType is the map normal tiles use after transitions, and m_nextMapType is the map
    /// for the tile about to be made.
    /// </summary>
    [SerializeField] private TileMapType m_currentMapType;
    [SerializeField] private TileMapType m_nextMapType;

    [SerializeField] private Transform m_backTile;

    [SerializeField] private TileDataList m_tileDataList;

    /// <summary>
    /// The transform the next tile connects to. It moves to each new tile in turn.
    /// </summary>
    [SerializeField] private Transform m_originTile;

    [SerializeField] private List<TileEncounter> m_tileList;
    [SerializeField] private List<TileMinigame> m_tileMinigameList;

    [SerializeField] private Transform m_tileParent;

    [SerializeField] private TrapHandler m_trapHandler;

    #endregion Public Variables

    #region Private Variables

    /// <summary>
    /// Tiles made since the last reset. It wraps from 8 to 0, so one cycle is counts 0 to 7.
    /// </summary>
    private int tileCount = 0;

    #endregion Private Variables

    private void Awake()
    {
        //If origin tile is disabled upon game start, Singleton.NextTile() will not work due to
        //OnTriggerEnter not working since object is disabled
        if (!m_originTile.gameObject.activeSelf)
            m_originTile.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the Tile to its default state
    /// </summary>
    public void ResetTile()
    {
        foreach (Transform tile in m_tileParent)
        {
            Destroy(tile.gameObject);
        }
        CurrentTile = null;
        m_currentMapType = TileMapType.Beach;
        m_nextMapType = TileMapType.Beach;
        // The chain restarts from the back tile, and the first NextTile call creates a normal tile
        // because the count is even.
        m_originTile = m_backTile;
        NextTile();
    }

    /// <summary>
    /// Resets the tile count
    /// </summary>
    public void ResetTileCount()
    {
        tileCount = 0;
        ActiveTilesCount = 0;
    }

    public void NextTile()
    {
        // Shifts the three-tile window, and the tile leaving it is destroyed at the end.
        QueueUnloadTile = PreviousTile;
        PreviousTile = CurrentTile;

        // Check if transition is needed
        if (tileCount % 7 == 0 && tileCount != 0)
        {
            // Only count 7 passes the check before the wrap. The last entry matching the current
            // map wins, and the current map becomes the map that follows that transition's
            // minigame.
            for (int i = 0; i < m_tileDataList.m_tileTransitionDataList.Count; i++)
            {
                if (m_tileDataList.m_tileTransitionDataList[i].GetOriginMapType == m_currentMapType)
                {
                    m_nextMapType = m_tileDataList.m_tileTransitionDataList[i].GetTransitionMap;
                    DebugMode.Log($"Transition: {tileCount} - {m_nextMapType}");
                }
            }
            m_currentMapType = m_tileDataList.GetMinigameMapType(m_tileDataList, m_nextMapType).GetMapNextTile;
        }

        if (tileCount == 8)
        {
            tileCount = 0;
        }

        // Check if minigame is needed
        if (tileCount % 2 == 0)
        {
            CurrentTile = CreateTile(m_nextMapType);
        }
        else
        {
            CurrentTile = CreateMinigameTile(m_nextMapType);
            // As with the tile collider below, a pooled tile comes back with its handler, so it is
            // added only once.
            if (CurrentTile.GetMinigamePoints().minigameCollider.TriggerEntered == null)
                CurrentTile.GetMinigamePoints().minigameCollider.TriggerEntered += (a) => Singleton<LevelManager>.Instance.GetMinigame.StartMiniGame();
        }

        DebugMode.LogObject($"[Tile: {CurrentTile.gameObject.name} ]");

        CurrentTile.GetComponent<TileConnector>().ConnectToTile(m_originTile);

        if (CurrentTile.TileCollider.TriggerEntered == null)
            CurrentTile.TileCollider.TriggerEntered += (a) => NextTile();
        // OnTileDisabled removes this handler, which pairs with the subscription made here each
        // time the tile is made.
        CurrentTile.TileDisabled += OnTileDisabled;
        ActiveTilesCount += 1;

        tileCount++;

        //set next tile for minigame to normal next tile
        m_nextMapType = m_currentMapType;

        CurrentTile.Init();
        TileChanged();

        // Moved after Init so the next tile attaches to this one.
        m_originTile = CurrentTile.transform;
        if (QueueUnloadTile != null)
            Destroy(QueueUnloadTile.gameObject);
    }

    private TileSet CreateTutorialTile(TileMapType tileMapType)
    {
        // Same as CreateTile but without setting the event manager's spawn point and quantity.
        TileSet newTile = PoolManager.SpawnObject(m_tileList[0].gameObject).GetComponent<TileSet>();

        newTile.transform.SetParent(m_tileParent);
        newTile.GetComponent<TileEncounter>().MapType = tileMapType;
        newTile.gameObject.name = "Tile " + tileCount;

        newTile.SetUpTile(
            m_tileDataList.GetMapTile(m_tileDataList, tileMapType),
            m_tileDataList.GetMapMaterial(m_tileDataList, tileMapType)
        );
        return newTile;
    }

    private TileSet CreateTile(TileMapType tileMapType)
    {
        TileSet newTile = PoolManager.SpawnObject(m_tileList[0].gameObject).GetComponent<TileSet>();

        // Each normal tile hands its connector to the event manager as a spawn point, and minigame
        // tiles skip this.
        Singleton<EventMgr>.Instance.SetSpawnPoint(newTile.GetComponent<TileConnector>().Connector);
        Singleton<EventMgr>.Instance.SetSpawnQuantity();

        newTile.transform.SetParent(m_tileParent);
        newTile.GetComponent<TileEncounter>().MapType = tileMapType;
        newTile.gameObject.name = "Tile " + tileCount;

        newTile.SetUpTile(
            m_tileDataList.GetMapTile(m_tileDataList, tileMapType),
            m_tileDataList.GetMapMaterial(m_tileDataList, tileMapType)
        );
        return newTile;
    }

    private TileSet CreateMinigameTile(TileMapType tileMapType)
    {
        TileSet newTile = PoolManager.SpawnObject(m_tileMinigameList[0].gameObject).GetComponent<TileSet>();

        newTile.transform.SetParent(m_tileParent);
        newTile.gameObject.name = "Tile Minigame " + tileCount;

        DebugMode.Log(tileMapType.ToString());
        // The incoming map selects the minigame data, which gives the minigame mesh's map and the
        // map that follows it.
        MinigameTileMapType minigameTileMapType = m_tileDataList.GetMinigameMapType(m_tileDataList, tileMapType);
        newTile.GetComponent<TileMinigame>().MapType = minigameTileMapType;
        newTile.GetComponent<TileMinigame>().TransitionMapType = tileMapType;
        newTile.SetUpTile(
            m_tileDataList.GetMapTile(m_tileDataList, minigameTileMapType.GetMapType),
            m_tileDataList.GetMapMaterial(m_tileDataList, minigameTileMapType.GetMapType)
        );

        // The second setup call adds the mesh of the map that follows the minigame, which the
        // connector lays after the first.
        newTile.SetUpTile(
            m_tileDataList.GetMapTile(m_tileDataList, minigameTileMapType.GetMapNextTile),
            m_tileDataList.GetMapMaterial(m_tileDataList, minigameTileMapType.GetMapNextTile)
        );
        return newTile;
    }

    private void Update()
    {
        // F1 advances the count, which changes the parity and the transition timing for the next
        // tile.
        if(Input.GetKeyDown(KeyCode.F1))
		{
            tileCount++;
        }
    }

    private void OnTileDisabled(TileSet tile)
	{
        DebugMode.Log("Hide Tile");
        ActiveTilesCount -= 1;
        tile.TileDisabled -= OnTileDisabled;
    }
}
