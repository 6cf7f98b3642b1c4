using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable power-up entry; defaults to ExtraLife when created without a type.
/// </summary>
[System.Serializable]
public class PowerUpData
{
    public PowerUpType type = PowerUpType.ExtraLife;

    public PowerUpData()
    {

    }

    public PowerUpData(PowerUpType Type)
    {
        type = Type;
    }
}

//As a container for our list
[System.Serializable]
public class PowerUpSaveDataList
{
    public List<PowerUpData> SaveDataList = new List<PowerUpData>();
}
