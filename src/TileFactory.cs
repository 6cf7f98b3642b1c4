/*
 * Singleton that builds a chain of pooled tiles. NextTile picks a random variation, spawns it
 * under m_tileParent and snaps it to the connector of the origin tile. After the first call, the
 * origin is the tile that was current before. It tracks the current and previous tiles and moves
 * the IsCurrent flag to the new one. ActiveTilesCount goes up on each spawn and down when a tile
 * raises TileDisabled, and TileChanged is raised after every spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileFactory : Singleton<TileFactory>
{
    [SerializeField] private Transform m_originTile;
    [SerializeField] private List<Game.Tile> m_tileVariations;
    [SerializeField] private Transform m_tileParent;
    public Transform OriginTile => m_originTile;
    public Game.Tile CurrentTile { get; private set; }
    public Game.Tile PreviousTile { get; private set; }
    public int ActiveTilesCount { get; private set; }

    public Action TileChanged;
    private float curPosX;
    private float spacingX;
    private bool hasInitialized;

    public void NextTile()
    {
        // The choice is uniform, so the same variation can come up twice in a row.
        var index = UnityEngine.Random.Range(0, m_tileVariations.Count);

        var nextTile = m_tileVariations[index];
        if (CurrentTile)
        {
            PreviousTile = CurrentTile;
            PreviousTile.IsCurrent = false;
        }


        // On the first call there is no previous tile, so the tile attaches to the serialized
        // origin. After that, m_originTile is replaced by the last current tile.
        if (PreviousTile != null)
            m_originTile = CurrentTile.transform;

       
        CurrentTile = PoolManager.SpawnObject(nextTile.gameObject).GetComponent<Game.Tile>();
        CurrentTile.transform.SetParent(m_tileParent);
        CurrentTile.name = "Tile " + LevelManager.Instance.CurLevel;
        CurrentTile.GetComponent<Game.TileConnector>().ConnectToTile(m_originTile);
        CurrentTile.IsCurrent = true;
        // The handler is added on each spawn and removed in OnTileDisabled, so each spawn is
        // paired with one disable.
        CurrentTile.TileDisabled += OnTileDisabled;

        ActiveTilesCount++;
        // TileChanged is invoked without a null check, so it needs a subscriber before NextTile
        // runs.
        TileChanged();

        if (hasInitialized == false)
            Init();
    }

    private void Init()
    {
        hasInitialized = true;
    }

    private void CreateTile()
    {
  

    }

    private void CreateMinigameTile()
    {
  

    }

    private void OnTileDisabled(Game.Tile tile)
    {
        DebugMode.Log("Hide Tile");
        ActiveTilesCount--;
        tile.TileDisabled -= OnTileDisabled;
    }
}
