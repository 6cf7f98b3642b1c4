/*
 * Holds the armor database resource paths and a JSON wrapper class whose armorDB list stores armor
 * as EquippableItemData.
 */
using System.Collections.Generic;
using UnityEngine;

public class Armors : ScriptableObject
{
    //Armor JSON
    //Json data
    private const string ASSET_PATH = "Game/EquipmentDB/Armors";
    private const string JSON_PATH = "Game/EquipmentJson/";


    public class TempArmorDB
    {
        public List<EquippableItemData> armorDB = new List<EquippableItemData>();
    }
}
