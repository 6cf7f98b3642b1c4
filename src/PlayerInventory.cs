/*
 * Holds a serialized, replaceable list of WeaponData exposed as WeaponInventoryList, with no logic
 * of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
  [SerializeField]
  List<WeaponData> m_weaponsList;

  public List<WeaponData> WeaponInventoryList { get { return m_weaponsList; } set { m_weaponsList = value; } }
}
