/// <summary>
/// The kind of a tile. The encounter tile is 0 and goes by several names in the code: NORMAL,
/// BATTLE, BattleGridCell and GridTiles are one and the same value.
/// </summary>
public enum TileType
{
    NORMAL = 0, BATTLE = NORMAL, BattleGridCell = NORMAL, GridTiles = NORMAL,
    MINIGAME = 1
}
