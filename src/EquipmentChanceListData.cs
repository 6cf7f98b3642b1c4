using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drop chance of each equipment rarity.
/// </summary>
[CreateAssetMenu(fileName = "Equipment Chance List", menuName = "ScriptableObject/Equipment/Equipment Chance List")]
public class EquipmentChanceListData : ScriptableObject
{
    public List<EquipmentChanceData> m_list = new List<EquipmentChanceData>();
}
