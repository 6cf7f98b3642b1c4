using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable power-up entry; defaults to HEAL_EFFECT when created without a type.
/// </summary>
[System.Serializable]
public class PowerUpData
{
    public PowerUpType type = PowerUpType.HEAL_EFFECT;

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
