/*
 * Holds the mask database resource paths and a JSON wrapper class whose maskDB list stores masks
 * as EquippableItemData.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasksEquipmentData : ScriptableObject
{
    //Json data
    private const string ASSET_PATH = "Game/EquipmentDB/Masks";
    private const string JSON_PATH = "Game/EquipmentJson/";


    public class TempMasksDB
    {
        public List<EquippableItemData> maskDB = new List<EquippableItemData>();
    }

}
