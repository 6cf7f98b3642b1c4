/*
 * Tracks the player's weapons and ammo as a list of WeaponData entries, each with a weapon type.
 * ChangeWeapon makes an entry current, hands its projectile to the Shooter as the prefab and shows
 * only that weapon's mesh. OnWeaponUse spends one unit of the current weapon, updates throw
 * achievements and hides the mesh of an emptied non-spear weapon. GetWeaponData and the bomb
 * properties return the first entry of a given type.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class WeaponData
{
  public string name;
  public WeaponType weaponType;
  public int quantity;
  public int maxQuantity;
  public Projectile projectile;
  public GameObject meshModel;
}

public class PlayerEquipment : MonoBehaviour
{
  [SerializeField]
  private WeaponData curWeapon;
  public WeaponData CurWeaponData { get { return curWeapon; } set { curWeapon = value; } }
  public int AmmoCount { get { return CurWeaponData.quantity; } }
  public WeaponType CurrentWeaponType { get; set; }

  [SerializeField]
  List<WeaponData> m_weaponsList;

  /// <summary>
  /// Find returns null when no BombTimer entry exists, so the list must hold one or this property
  /// throws.
  /// </summary>
  public int BombCount { get { return m_weaponsList.Find(x => x.weaponType == WeaponType.BombTimer).quantity; } }

  public int BombMax { get { return m_weaponsList.Find(x => x.weaponType == WeaponType.BombTimer).maxQuantity; } }

  void Start()
  {
    // Only the type is set here; CurWeaponData stays as serialized until ChangeWeapon runs.
    CurrentWeaponType = WeaponType.Spear;

  }

  public void Update()
  {
  }

  #region Utils
  public void ChangeWeapon(WeaponType weaponType)
  {
    CurrentWeaponType = weaponType;
    EquipWeapon(weaponType);
    // GetWeapon takes the projectile of the last entry of this type, or gives null when no entry
    // matches.
    GetComponent<Shooter>().ProjectilePrefab = GetWeapon(weaponType);
    // Runs after EquipWeapon because it reads CurWeaponData to hide an empty weapon.
    SetMeshObj(weaponType);
  }

  public void OnWeaponUse(int remainingAmmo)
  {
    // Quantity drops by one on every use, spears included, whose count is never checked here.
    CurWeaponData.quantity -= 1;


    // Bomb achievements and boss-usage flags update on every bomb thrown.
    if (CurWeaponData.weaponType != WeaponType.Spear)
    {
      if (Singleton<EnemySpawner>.Instance.IsBossStage)
      {
        Singleton<AchievementMgr>.Instance.HasUsedBombAgainstBoss = true;
      }

      Singleton<AchievementMgr>.Instance.UpdateThrowAchievementProgress(AchievementType.ThrowBomb, 1);
    }

    // For example, a bomb with 1 left reaches 0 here: the tutorial bomb button is turned off and
    // its mesh hidden.
    if (CurWeaponData.quantity <= 0 && CurWeaponData.weaponType != WeaponType.Spear)
    {
      InGameCanvas canvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();
      canvas.ToggleTutoriaBombTimerBtn(false);

      CurWeaponData.meshModel.SetActive(false);
    }
    else if (CurWeaponData.weaponType == WeaponType.Spear)
    {
      Singleton<AchievementMgr>.Instance.UpdateThrowAchievementProgress(AchievementType.ThrowSpear, 1);
    }
  }
  public bool EquipWeapon(WeaponType weaponType)
  {
    // Visits every entry of the type, and the last one becomes current. The method returns true
    // even when nothing matches, in which case CurWeaponData is left as it was.
    m_weaponsList.ForEach(item =>
    {
      if (item.weaponType == weaponType)
      {
        var curWeaponData = m_weaponsList.Find(x => x.weaponType == weaponType);
        curWeaponData.projectile = item.projectile;
        CurWeaponData = item;
      }
    });
    return true;
  }

  public WeaponData GetWeaponData(WeaponType weaponType)
  {
    return m_weaponsList.Find(x => x.weaponType == weaponType);
  }

  private GameObject GetWeapon(WeaponType type)
  {
    GameObject obj = null;
    foreach (var weapon in m_weaponsList)
    {
      if (weapon.weaponType == type)
      {
        obj = weapon.projectile.gameObject;
      }
    }
    return obj;
  }

  private void SetMeshObj(WeaponType type)
  {
    foreach (WeaponData data in m_weaponsList)
    {
      if (data.weaponType == type)
      {
        data.meshModel.SetActive(true);
      }
      else
      {
        data.meshModel.SetActive(false);
      }
    }

    // Hides the just-shown mesh again when the current weapon is an empty non-spear, so an empty
    // bomb shows no model.
    if (CurWeaponData.quantity <= 0 && CurWeaponData.weaponType != WeaponType.Spear)
    {
      CurWeaponData.meshModel.SetActive(false);
    }
  }
  #endregion
}
