/*
 * Inspector data for one playable tiki: its prefab, texts, shop price, and the isCurrent,
 * isSelected and isUnlocked flags that CharacterMgr restores from save data.
 */
using System;
using UnityEngine;

[Serializable]
public class TikiData
{
   public string name;
   public TikiType type;
   public GameObject characterObj;
   public string skillDesc;
   public string desc;
   public bool isCurrent;
   public bool isSelected;
   public bool isUnlocked;
   public bool isAvailable;
   public PricingType priceType;
   public float price;
   public Sprite spriteIcon;
}
