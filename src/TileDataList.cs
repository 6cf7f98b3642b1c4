/*
 * ScriptableObject holding tile configuration: prefabs and a material per map type, minigame type
 * pairs and transition data, with lookups over them. Each lookup scans the list of the
 * TileDataList passed as an argument, which need not be this asset. It returns the last matching
 * entry, or null if nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TileTransitionData
{
    [SerializeField] private TileMapType originMapType;
    [SerializeField] private TileMapType[] mapTransitionTypes;

    public TileMapType GetOriginMapType => originMapType;
    /// <summary>
    /// Only the first transition type is returned; an empty array throws.
    /// </summary>
    public TileMapType GetTransitionMap => mapTransitionTypes[0];

}

[System.Serializable]
public class TileData
{
    public string name;

    public TileMapType mapType;
    public Material mapMat;
    public GameObject[] mapObject;

    /// <summary>
    /// mapType still holds its default here, so name starts as that default value's enum name.
    /// </summary>
    TileData()
    {
        name = mapType.ToString();
    }
}

[System.Serializable]
public class MinigameTileMapType
{
    [SerializeField] private TileMapType tileType1;
    [SerializeField] private TileMapType tileType2;

    public string Name => tileType1.ToString();
    public TileMapType GetMapType => tileType1;
    /// <summary>
    /// This is the second type of the pair; GetMapType and Name use the first.
    /// </summary>
    public TileMapType GetMapNextTile => tileType2;
}

[CreateAssetMenu(fileName = "Tile Data List", menuName = "ScriptableObject/Tile/Tile Data List", order = 0)]
public class TileDataList : ScriptableObject
{
    public List<TileData> m_tileDatalist;
    public List<MinigameTileMapType> m_tileMinigameDataList;
    public List<TileTransitionData> m_tileTransitionDataList;

    /// <summary>
    /// Picks a random prefab from the last entry with this type. An entry with an empty mapObject
    /// array throws, because Random.Range(0, 0) returns 0.
    /// </summary>
    public GameObject GetMapTile(TileDataList tileDataList, TileMapType type)
    {
        GameObject tempMap = null;

        tileDataList.m_tileDatalist.ForEach(item =>
        {
            if (item.mapType == type)
                tempMap = item.mapObject[Random.Range(0, item.mapObject.Length)];
        });

        return tempMap;
    }

    public Material GetMapMaterial(TileDataList tileDataList, TileMapType type)
    {
        Material tempMaterial = null;
        tileDataList.m_tileDatalist.ForEach(item =>
        {
            if (item.mapType == type)
                tempMaterial = item.mapMat;
        });
        
        return tempMaterial;
    }

    /// <summary>
    /// Every entry is checked, so if several match, the last one is returned.
    /// </summary>
    public MinigameTileMapType GetMinigameMapType(TileDataList tileDataList, TileMapType type)
    {
        MinigameTileMapType tempMinigameTile = null;

        foreach(var minigameTile in tileDataList.m_tileMinigameDataList)
        {
            if(minigameTile.GetMapType == type)
            {
                tempMinigameTile = minigameTile;
            }
        }

        return tempMinigameTile;

    }
}
