/*
 * Ties an object to a TileSet or a Tile. Each SetTile overload stores the owner and subscribes to
 * its TileDisabled event, and the matching handler unsubscribes, so each subscription fires once.
 */
using UnityEngine;

using Game;

public class TileObject : MonoBehaviour
{
    [ReadOnly]
    Tile tile;
    [ReadOnly]
    TileSet m_tileSet;

    public void SetTile(TileSet tileSet)
    {
        m_tileSet = tileSet;
        m_tileSet.TileDisabled += OnTileDisable;
    }

    void OnTileDisable(TileSet tileSet)
    {
        m_tileSet.TileDisabled -= OnTileDisable;
    }

    public void SetTile(Tile tile)
    {
        this.tile = tile;
        this.tile.TileDisabled += OnTileDisable;
    }
    void OnTileDisable(Tile tile)
    {
        this.tile.TileDisabled -= OnTileDisable;
    }
}
