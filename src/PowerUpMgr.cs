/*
 * Tracks which power-ups the player has unlocked, as PowerUp components taken from the prefabs in
 * m_powerUpList.AvailablePowerUps. Unlocks come from saved data through SetPowerUpList or one at a
 * time through AddPowerUp, and both keep at most one entry per type. GetRandomPowerUp draws from
 * the unlocked set minus items the player cannot use right now. GetRandomChest supplies chest
 * prefabs for spawning, and Reset destroys everything parented under m_powerupParent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpMgr : Singleton<PowerUpMgr>
{
    [SerializeField] private PowerUpList m_powerUpList;
    [SerializeField] private List<PowerUp> m_powerUps = new List<PowerUp>();
    
    [SerializeField] private List<GameObject> m_powerChestList;
    
    /// <summary>
    /// Scratch list, refilled on each GetRandomPowerUp call.
    /// </summary>
    private List<PowerUp> m_tempPowerUpList = new List<PowerUp>();
    
    public PowerUp powerUpHealth;
    public PowerUp powerUpBomb;
    [SerializeField] private Transform m_powerupParent;

    public List<PowerUp> PowerUps
    {
        get { return m_powerUps; }
    }
    
    public Transform PowerUpParent
    {
        get { return m_powerupParent; }
    }
    
    public void SetPowerUpList(PowerUpSaveDataList powerUpSaveDataList)
    {
        if (powerUpSaveDataList == null)
        {
            DebugMode.Log("PowerUp Save Data List Is Null");
            return;
        }
        
        DebugMode.Log("Setting Up PowerUps: " + powerUpSaveDataList.SaveDataList.Count);
        
        if (powerUpSaveDataList.SaveDataList.Count > 0)
        {
            // Saved entries are appended to what is already unlocked, with nothing cleared first;
            // a type already present, or absent from AvailablePowerUps, is skipped.
            powerUpSaveDataList.SaveDataList.ForEach(x =>
            {
                if (m_powerUps.Exists(y => y.Type == x.type))
                {
                    return;
                }

                // Each available prefab must carry a PowerUp component, since its Type is read
                // without a null check.
                GameObject powerUpObj = m_powerUpList.AvailablePowerUps.Find(y => y.GetComponent<PowerUp>().Type == x.type);
                if (powerUpObj != null)
                {
                    m_powerUps.Add(powerUpObj.GetComponent<PowerUp>());   
                }
            });
        }
    }

    public void AddPowerUp(PowerUpType Type)
    {
        GameObject powerUpObj = m_powerUpList.AvailablePowerUps.Find(x => x.GetComponent<PowerUp>().Type == Type);
        
        if (powerUpObj != null)
        {
            if (!m_powerUps.Exists(x => x.Type == powerUpObj.GetComponent<PowerUp>().Type))
            {
                m_powerUps.Add(powerUpObj.GetComponent<PowerUp>());
            }
        }
        else
        {
            // Only a type missing from AvailablePowerUps triggers this prompt; a type that is
            // already unlocked is ignored silently.
            Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Power up not found");
        }
    }

    public bool IsPowerUpUnlocked(PowerUpType Type)
    {
        PowerUp powerup = m_powerUps.Find(x => x.Type == Type);
        if (powerup != null)
        {
            return true;
        }
        else return false;
    }
    
    public bool HasAllSS()
    {
        for (int i = 0; i < m_powerUps.Count; i++)
        {
            DebugMode.Log(m_powerUps[i].Type.ToString());
        }
        
        // Compares counts only; the adders here keep one entry per type, each taken from
        // AvailablePowerUps.
        return m_powerUps.Count == m_powerUpList.AvailablePowerUps.Count;
    }

    public PowerUp GetRandomPowerUp()
    {
        PlayerEquipment weapons = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>();
        Health health = Singleton<GameController>.Instance.Player.GetComponent<Health>();
        
        m_tempPowerUpList.Clear();
        // A copy is filtered so the unlocked list itself stays intact.
        m_tempPowerUpList.AddRange(m_powerUps);

        if (health.Current >= health.Max)
        {
            // With full health, removes the first power-up whose name contains "Life"; if none
            // matches, Find gives null and Remove returns false without throwing.
            m_tempPowerUpList.Remove(m_tempPowerUpList.Find(x => x.PowerupName.Contains("Life")));
        }

        // Same filtering for bombs once BombCount reaches BombMax.
        if (weapons.BombCount >= weapons.BombMax)
        {
            m_tempPowerUpList.Remove(m_tempPowerUpList.Find(x => x.PowerupName.Contains("Bomb")));
        }

        // None is left, e.g. when only the life power-up is unlocked and health is full.
        if (m_tempPowerUpList.Count == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes the upper bound, so with 3 candidates it
        // returns 0, 1 or 2.
        return m_tempPowerUpList[UnityEngine.Random.Range(0, m_tempPowerUpList.Count)];
    }

    public GameObject GetRandomChest()
    {
        // Throws when m_powerChestList is empty, since Random.Range(0, 0) returns 0.
        return m_powerChestList[UnityEngine.Random.Range(0, m_powerChestList.Count)];
    }
    
    public void Reset()
    {
        foreach (Transform child in m_powerupParent)
        {
            // The special skill canvas is hidden once per child, so with no children it is not
            // hidden at all; Destroy is deferred to the end of the frame, so the children remain
            // during this loop.
            Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
            Destroy(child.gameObject);
        }
    }
}
