namespace Game
{
    /// <summary>
    /// Tile kinds under their tile-set names, comparable with TileSet.TileType.
    /// </summary>
    public static class TileSetType
    {
        public const TileType Normal = TileType.NORMAL;
    }
}
