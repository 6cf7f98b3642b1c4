using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The equipment of one rarity that ItemMgr draws from at random.
/// </summary>
[CreateAssetMenu(fileName = "Equipment Poll", menuName = "ScriptableObject/Equipment/Equipment Poll")]
public class EquipmentPoll : ScriptableObject
{
    public List<Equipment> m_list = new List<Equipment>();
}
