/*
 * Supplies item data: picks random equipment from a rarity's pool, tints dropped coins by the
 * current difficulty and hands out the equipment drop chances.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class PollData
{
   public EquipmentRarity rarity;
   public EquipmentPoll poll;
}

public class ItemMgr : Singleton<ItemMgr>
{

   [Header("Currency")]
   public Collectible m_minigameSeaShell;
   public Collectible m_seashellItem;
   public Collectible m_goldItem;
   [Space(20)]

   [Header("Life")]
   public Collectible m_minigameLife;

   [Space(20)]
   [Header("Weapon")]
   public Collectible m_minigameBomb;

   [Space(20)]
   [Header("Equipments")]
   [SerializeField]
   private EquipmentChanceListData m_equipmentChanceData;
   public List<PollData> m_pollDataList;

   public Equipment GenerateRandomEquipment(EquipmentRarity rarity)
   {

      // Uses the first PollData with the requested rarity; with none the result is null, and a
      // matching pool must not be empty.
      foreach (var pollData in m_pollDataList)
      {
         if (pollData.rarity == rarity)
         {
            // Integer Range excludes the upper bound, so each item in the pool is equally likely.
            var index = UnityEngine.Random.Range(0, pollData.poll.m_list.Count);
            return pollData.poll.m_list[index];
         }
      }

      return null;
   }

   public void SetCoinColor(GameObject coinObj)
   {
      // Easy gives bronze, Normal silver, and Hard, UltraHard and Endless gold; any other
      // difficulty leaves the coin unchanged.
      switch (Singleton<EnemySpawner>.Instance.CurrentDifficulty)
      {
         case GameDifficulty.Easy:
            coinObj.GetComponent<CurrencyObject>().SetObject(CoinType.Bronze);
            break;
         case GameDifficulty.Normal:
            coinObj.GetComponent<CurrencyObject>().SetObject(CoinType.Silver);
            break;
         case GameDifficulty.Hard:
         case GameDifficulty.UltraHard:
         case GameDifficulty.Endless:
            coinObj.GetComponent<CurrencyObject>().SetObject(CoinType.Gold);
            break;
      }
   }

   public List<EquipmentChanceData> GetChanceList()
   {
      // Returns a new list of newly built entries on each call.
      return m_equipmentChanceData.m_list
         .Select(m => new EquipmentChanceData(m.m_rarity, m.m_ratioOneIsTo))
         .ToList();
   }
}
