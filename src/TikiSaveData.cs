/*
 * Saved form of each tiki's current, selected and unlocked flags, keyed by TikiType; CharacterMgr
 * copies them onto the TikiData entry of the same type on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TikiSaveData
{
   public TikiSaveData(TikiType Type, bool IsCurrent, bool IsSelected, bool IsUnlocked)
   {
      type = Type;
      isCurrent = IsCurrent;
      isSelected = IsSelected;
      isUnlocked = IsUnlocked;
   }
   public TikiType type;
   public bool isCurrent;
   public bool isSelected;
   public bool isUnlocked;
}

[Serializable]
public class TikiSaveDataList
{
   public List<TikiSaveData> m_tikiDataList = new List<TikiSaveData>();
   public List<TikiSaveData> TikiDataList => m_tikiDataList;
}
