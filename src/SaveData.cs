/*
 * Serializable snapshot of a player's progress: currencies, score, energy, ad setting,
 * achievement, tiki and power-up lists, a save timestamp and total playtime. The first constructor
 * builds a fresh profile, and the second rebuilds one from stored values. Both start with empty
 * sub-lists, which the Set methods then fill or replace. The timestamp and playtime are kept as
 * strings, and AddPlaytime parses the playtime back into a TimeSpan to add to it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public string m_gpId;
    public float m_coins;
    public float m_gems;
    public int m_bombs;
    public int m_score;
    public float m_energy;

    public bool m_isAdsDisabled;

    public AchievementSaveDataList m_achievementsSaveDataList;
    public TikiSaveDataList m_tikiSaveDataList;
    public PowerUpSaveDataList m_powerUpSaveDataList;

    /// <summary>
    /// Written with DateTime.ToString(), so its text follows the current culture.
    /// </summary>
    public string m_dateTimeTimestamp;

    /// <summary>
    /// Holds TimeSpan.ToString() output such as "00:00:00", the form that AddPlaytime parses.
    /// </summary>
    public string m_totalPlaytime;

    public SaveData(float Coins, float Gems, int Bombs, int Score)
    {
        m_gpId = string.Empty;
        m_coins = Coins;
        m_gems = Gems;
        m_bombs = Bombs;
        m_score = Score;
        // A new profile starts with full energy, read from TestTimeManager, which must exist when
        // this runs.
        m_energy = Singleton<TestTimeManager>.Instance.MaxEnergy;
        m_isAdsDisabled = false;
        m_achievementsSaveDataList = new AchievementSaveDataList();
        m_tikiSaveDataList = new TikiSaveDataList();
        m_powerUpSaveDataList = new PowerUpSaveDataList();
        // This constructor stores UTC, while the other constructor and SetTimeStamp store whatever
        // DateTime they receive.
        m_dateTimeTimestamp = DateTime.UtcNow.ToString();
        m_totalPlaytime = new TimeSpan(0,0,0).ToString();
    }

    public SaveData(string GpId, float Coins, float Gems, int Bombs, int Score, float Energy, bool Ads, DateTime SaveTimestamp, TimeSpan TotalPlaytime)
    {
        m_gpId = GpId;
        m_coins = Coins;
        m_gems = Gems;
        m_bombs = Bombs;
        m_energy = Energy;
        m_score = Score;
        m_isAdsDisabled = Ads;
        m_achievementsSaveDataList = new AchievementSaveDataList();
        m_tikiSaveDataList = new TikiSaveDataList();
        m_powerUpSaveDataList = new PowerUpSaveDataList();
        
        if (!string.IsNullOrEmpty(SaveTimestamp.ToString()))
        {
            m_dateTimeTimestamp = SaveTimestamp.ToString();       
        }
        else
        {
            m_dateTimeTimestamp = DateTime.UtcNow.ToString();
        }
        
        if (!string.IsNullOrEmpty(TotalPlaytime.ToString()))
        {
            m_totalPlaytime = TotalPlaytime.ToString();
        }
        else
        {
            m_totalPlaytime = new TimeSpan(0,0,0).ToString();
        }
    }

    public void SetCoins(float amount)
    {
        m_coins = amount;
    }

    public void SetGems(float amount)
    {
        m_gems = amount;
    }

    public void SetBombs(int amount)
    {
        m_bombs = amount;
    }

    public void SetEnergy(float amount)
    {
        // The log shows the old value, since it runs before the assignment.
        DebugMode.Log("SAVED ENERGY: " + m_energy);
        m_energy = amount;
    }

    public void SetScore(int amount)
    {
        m_score = amount;
    }

    public void SetTimeStamp(DateTime TimeStamp)
    {
        m_dateTimeTimestamp = TimeStamp.ToString();
    }

    public void SetAchievements(AchievementSaveDataList AchievementSaveDataList)
    {
        m_achievementsSaveDataList = AchievementSaveDataList;
    }

    public void SetTikiSaveDataList(List<TikiData> tikiDataList)
    {
        // The stored tiki list is rebuilt from scratch, copying type, isCurrent, isSelected and
        // isUnlocked from each TikiData.
        m_tikiSaveDataList.m_tikiDataList.Clear();

        for (int i = 0; i < tikiDataList.Count; i++)
        {
            TikiSaveData tikiData = new TikiSaveData(tikiDataList[i].type, tikiDataList[i].isCurrent, tikiDataList[i].isSelected, tikiDataList[i].isUnlocked);
            
            m_tikiSaveDataList.m_tikiDataList.Add(tikiData);
        }
    }

    public void SetPowerUpSaveDataList(List<PowerUp> powerUps)
    {
        // Only each power-up's Type is stored; PowerUpMgr.SetPowerUpList maps these types back to
        // prefabs on load.
        m_powerUpSaveDataList.SaveDataList.Clear();

        powerUps.ForEach(x =>
        {
            m_powerUpSaveDataList.SaveDataList.Add(new PowerUpData(x.Type));
        });
    }

    /// <summary>
    /// Adds time seconds to the stored total, so "00:01:30" plus 45 gives "00:02:15";
    /// TimeSpan(0,0,time) carries seconds past 59 into minutes and hours.
    /// </summary>
    public void AddPlaytime(int time)
    {
        TimeSpan timeSpan = new TimeSpan(0,0,0);
        // m_totalPlaytime must hold a parsable TimeSpan string, otherwise Parse throws a
        // FormatException.
        timeSpan = TimeSpan.Parse(m_totalPlaytime);
        timeSpan = timeSpan.Add(new TimeSpan(0,0,time));
        m_totalPlaytime = timeSpan.ToString();
    }
}
