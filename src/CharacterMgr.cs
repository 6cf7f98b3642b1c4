using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the playable tikis and which one is current, and passes its prefab to GameController.
/// </summary>
public class CharacterMgr : Singleton<CharacterMgr>
{
   [SerializeField] private List<TikiData> m_tikiDataList = new List<TikiData>();
   public List<TikiData> TikiDataList => m_tikiDataList;

   [SerializeField] private TikiData m_currentTikiSelected;
   public GameObject GetCurrentTiki => m_currentTikiSelected.characterObj;

   public void Start()
   {
   }

   /// <summary>
   /// Copies saved flags onto the inspector list by index, then picks the first tiki marked current
   /// and hands its prefab on.
   /// </summary>
   public void SetTikiDataList(TikiSaveDataList tikiSaveDataList)
   {
      // if theres a data to load. then apply it to tiki datalist
      if (tikiSaveDataList != null)
         if (tikiSaveDataList.TikiDataList.Count > 0)
            for (var i = 0; i < m_tikiDataList.Count; i++)
            {
               var res = tikiSaveDataList.TikiDataList
                  .Find(x => x.type == m_tikiDataList[i].type);
               // A tiki the save has no entry for (one added since) keeps its inspector flags.
               if (res == null)
                  continue;

               m_tikiDataList[i].isCurrent = res.isCurrent;
               m_tikiDataList[i].isSelected = res.isSelected;
               m_tikiDataList[i].isUnlocked = res.isUnlocked;
            }

      // Yields null when no tiki is flagged current, and GetCurrentTiki then throws on the next
      // line.
      m_currentTikiSelected = m_tikiDataList.Find(x => x.isCurrent == true);
      Singleton<GameController>.Instance.CreateCharacter(GetCurrentTiki);
   }

   public void UpdateSelectedTiki(TikiData tikiData)
   {
      m_currentTikiSelected = tikiData;
   }
}
