/*
 * Tracks achievement progress for the game. SetAchievementSaveDataList builds one runtime
 * AchievementData for each entry of the serialized m_achievementList, seeding counts and done
 * flags from saved entries matched by id. The public Update...Progress methods and the Count and
 * Check helpers turn game events into achievement types. They collect the ids of matching
 * achievements and route each one through UpdateAchievementProgress to IncreaseCount. Saving
 * copies runtime progress back into the save list by index and writes it as JSON under
 * Application.persistentDataPath. Loading only replaces the save list, which feeds progress only
 * when the runtime data is first built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Two lists are kept in step by index: m_achievementDataList and the save list's entries.
/// GetAchievementSaveDataList and SaveAchievementsToDevice write entry i from achievement i, so the
/// save list must hold at least one entry per achievement. SetUpAchievementData provides this by
/// padding the save list.
/// </summary>
public class AchievementMgr : Singleton<AchievementMgr>
{
    /// <summary>
    /// Template asset whose AchievementDataList supplies names, ids, descriptions, types, rewards
    /// and required counts but no progress; SetUpAchievementData copies each entry into a fresh
    /// AchievementData.
    /// </summary>
    [SerializeField]
    private AchievementList m_achievementList;
    /// <summary>
    /// Runtime achievements, filled once by SetUpAchievementData in the template's order. Every
    /// progress method reads and updates these, so until that has run the list is empty and all
    /// updates do nothing.
    /// </summary>
    private List<AchievementData> m_achievementDataList = new List<AchievementData>();

    /// <summary>
    /// Filled by AddAchievementDoneInRun and emptied only by ClearAchievementDoneInRun.
    /// </summary>
    private List<AchievementData> m_completedAchievementsInRun = new List<AchievementData>();

    /// <summary>
    /// Persisted form of progress. It is replaced wholesale by Start, by SetAchievementSaveDataList
    /// and by a successful load, so a reference handed out earlier may no longer be the live list.
    /// </summary>
    private AchievementSaveDataList m_achievementSaveDataList = new AchievementSaveDataList();

    /// <summary>
    /// Joined to Application.persistentDataPath by both save and load, so both use the same file.
    /// </summary>
    private const string SAVE_DATA_FILE_NAME = "AchievementSaveData.json";
    /// <summary>
    /// Set and read only through HasUsedBombAgainstBoss.
    /// </summary>
    private bool m_hasUsedBombToBoss;

    public bool HasUsedBombAgainstBoss { get => m_hasUsedBombToBoss; set => m_hasUsedBombToBoss = value; }
    public AchievementSaveDataList AchievementSaveDataList { get => m_achievementSaveDataList; }
    public List<AchievementData> CompletedAchievementsInRun { get => m_completedAchievementsInRun; }

    /// <summary>
    /// Replaces the save list with an empty one when Unity calls Start, so a list adopted or loaded
    /// before this object's Start is dropped; setting or loading has to happen after it.
    /// </summary>
    private void Start()
    {
        m_achievementSaveDataList = new AchievementSaveDataList();
    }

    private void Update()
    {

    }

    public AchievementSaveDataList GetAchievementSaveDataList()
    {
        // An empty save list means nothing was adopted and SetUpAchievementData has not padded it
        // (or there are no achievements); callers then get null rather than an empty list.
        if (m_achievementSaveDataList.SaveDataList.Count <= 0)
            return null;

        // Copies runtime progress into the save entries by position, overwriting each entry's id
        // as well, so entry i ends up describing achievement i whatever order it was loaded in.
        for (int i = 0; i < m_achievementDataList.Count; i++)
        {
            m_achievementSaveDataList.SaveDataList[i].achievementId = m_achievementDataList[i].achievementId;
            m_achievementSaveDataList.SaveDataList[i].currentCount = m_achievementDataList[i].CurrentCount;
            m_achievementSaveDataList.SaveDataList[i].isDone = m_achievementDataList[i].IsDone;
        }

        return m_achievementSaveDataList;
    }

    public void SetAchievementSaveDataList(AchievementSaveDataList achievementSaveDataList)
    {
        // A null or empty argument keeps the current save list, possibly one loaded from disk, and
        // runtime data is then built from whichever list is current.
        if (achievementSaveDataList != null && achievementSaveDataList.SaveDataList.Count > 0)        
            m_achievementSaveDataList = achievementSaveDataList;

        // Builds the runtime list only on the first call; later calls can swap the save list but
        // leave existing runtime progress as it is.
        SetUpAchievementData();
    }

    /// <summary>
    /// Must be run as a coroutine, for example through StartCoroutine; the loading canvas stays up
    /// from the first step until the file has been written.
    /// </summary>
    public IEnumerator SaveAchievementsToDevice()
    {
        bool isDone = false;
        MenuMgr.Instance.ShowLoadingCanvas();

        // Same index copy as GetAchievementSaveDataList but without its empty check; it relies on
        // the save list having an entry for each achievement.
        for (int i = 0; i < m_achievementDataList.Count; i++)
        {
            m_achievementSaveDataList.SaveDataList[i].achievementId = m_achievementDataList[i].achievementId;
            m_achievementSaveDataList.SaveDataList[i].currentCount = m_achievementDataList[i].CurrentCount;
            m_achievementSaveDataList.SaveDataList[i].isDone = m_achievementDataList[i].IsDone;
        }

        string filepath = Path.Combine(Application.persistentDataPath, SAVE_DATA_FILE_NAME);
        // JsonUtility writes the public fields, giving an object with a SaveDataList array whose
        // items carry achievementId, currentCount and isDone.
        string saveData = JsonUtility.ToJson(m_achievementSaveDataList);
        // WriteAllText creates the file or completely replaces any earlier save.
        File.WriteAllText(filepath, saveData);
        isDone = true;

        // The write above is synchronous and isDone is already true here, so the predicate holds
        // at its first check.
        yield return new WaitUntil(()=> isDone);
        MenuMgr.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
    }

    /// <summary>
    /// Reads the save file if present; a missing file leaves the current save list in place and
    /// still hides the loading canvas.
    /// </summary>
    public IEnumerator LoadAchievementsFromDevice()
    {
        bool isDone = false;
        MenuMgr.Instance.ShowLoadingCanvas();

        string filePath = Path.Combine(Application.persistentDataPath, SAVE_DATA_FILE_NAME);

        if (File.Exists(filePath))
        {
            string loadData = File.ReadAllText(filePath);

            AchievementSaveDataList loadedSaveData = JsonUtility.FromJson<AchievementSaveDataList>(loadData);

            // A file whose list is missing or empty keeps the current save list. A loaded list
            // reaches runtime achievements only when SetUpAchievementData first builds them, so
            // loading has to finish before that build for its progress to show.
            if (loadedSaveData.SaveDataList != null && loadedSaveData.SaveDataList.Count > 0)
                m_achievementSaveDataList = loadedSaveData;

            isDone = true;
        }
        else
        {
            isDone = true;
        }
        yield return new WaitUntil(() => isDone);
        MenuMgr.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
    }

    /// <summary>
    /// Builds runtime achievements once from the template, then pads the save list so the by-index
    /// copies have a slot for every achievement.
    /// </summary>
    private void SetUpAchievementData()
    {
        // This guard makes repeat calls harmless: a second call neither duplicates achievements
        // nor reapplies saved progress.
        if (m_achievementDataList.Count > 0)
            return;

        foreach (AchievementData eachAchievement in m_achievementList.AchievementDataList)
        {
            // Matching is by id rather than position, so saved entries in any order still map
            // correctly; Find returns the first entry with that id, and entries whose id is not in
            // the template are never read here.
            AchievementSaveData saveData = GetAchievementSave(eachAchievement.achievementId);
            // An achievement with no saved entry starts at count 0 and not done. For example, a
            // saved entry with currentCount 3 yields 3, while no entry yields 0.
            float targetCurrentCount = saveData != null ? saveData.currentCount : 0;
            bool targetIsDone = saveData != null ? saveData.isDone : false;

            // Progress lives in this new object rather than in the template entry, which only
            // supplies the fixed fields.
            AchievementData dataToAdd = new AchievementData(
                eachAchievement.name,
                eachAchievement.achievementId,
                eachAchievement.description,
                eachAchievement.achievementType,
                eachAchievement.rewardType,
                eachAchievement.rewardAmount,
                eachAchievement.requiredCount,
                targetCurrentCount, targetIsDone);

            // Added in template order, which fixes the index each achievement occupies in the
            // by-index save copies.
            m_achievementDataList.Add(dataToAdd);
        }

        // Saved entries are kept as loaded (the index copies rewrite them in the data list's
        // order); a save list as long as the data list needs nothing more.
        if (m_achievementSaveDataList.SaveDataList.Count >= m_achievementDataList.Count)
            return;

        // Seed one save entry per achievement past the saved ones (all of them with no saved
        // data), so the index copies have an entry for every achievement.
        for (int i = m_achievementSaveDataList.SaveDataList.Count; i < m_achievementDataList.Count; i++)
        {
            // Example: with 5 achievements and 2 saved entries, i runs 2, 3 and 4, adding three
            // entries seeded from achievements 2 to 4 as they were just built.
            AchievementSaveData newSaveData = new AchievementSaveData(
                m_achievementDataList[i].achievementId,
                m_achievementDataList[i].CurrentCount,
                m_achievementDataList[i].IsDone);

            m_achievementSaveDataList.SaveDataList.Add(newSaveData);
        }
    }

    /// <summary>
    /// Returns the first save entry with this id, or null when there is none.
    /// </summary>
    private AchievementSaveData GetAchievementSave(string id)
    {
        return m_achievementSaveDataList.SaveDataList.Find(x => x.achievementId == id);
    }
    
    public void AddAchievementDoneInRun(AchievementData achievement)
    {
        // No duplicate or null check, so the same achievement can be recorded more than once in a
        // run.
        m_completedAchievementsInRun.Add(achievement);
    }

    public void ClearAchievementDoneInRun()
    {
        m_completedAchievementsInRun.Clear();
    }

    private void UpdateAchievementProgress(string id, float amount)
    {
        // Unknown ids are ignored without any error.
        AchievementData data = GetAchievementData(id);
        if (data != null)
        {
            data.IncreaseCount(amount);
        }
    }

    private AchievementData GetAchievementData(string id)
    {
        // Linear search that returns the first achievement with the id, or null. If two
        // achievements share an id, every update for that id lands on the first one.
        return m_achievementDataList.Find(x => x.achievementId == id);
    }

    #region Complete Story Level
    /// <summary>
    /// Adds amount to every achievement of the given completion type; unlisted types do nothing.
    /// CompleteTutorial is reachable only by calling this directly, since CountLevelCompleted never passes it.
    /// </summary>
    public void UpdateCompleteAchievementProgress(AchievementType achievementType, float amount)
    {
        // Ids are gathered first and progress is applied afterwards; every Update...Progress
        // method here follows this pattern.
        List<string> completeAchievementIDs = new List<string>();

        switch (achievementType)
        {
            case AchievementType.CompleteTutorial:
                m_achievementDataList.ForEach(x =>
                {
                    if (x.achievementType == AchievementType.CompleteTutorial)
                        completeAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CompleteNormal:
                m_achievementDataList.ForEach(x =>
                {
                    if (x.achievementType == AchievementType.CompleteNormal)
                        completeAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CompleteHard:
                m_achievementDataList.ForEach(x =>
                {
                    if (x.achievementType == AchievementType.CompleteHard)
                        completeAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CompleteUltraHard:
                m_achievementDataList.ForEach(x =>
                {
                    if (x.achievementType == AchievementType.CompleteUltraHard)
                        completeAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CompleteEndless:
                m_achievementDataList.ForEach(x =>
                {
                    if (x.achievementType == AchievementType.CompleteEndless)
                        completeAchievementIDs.Add(x.achievementId);
                });
                break;
        }

        // Each collected id goes through UpdateAchievementProgress; with two CompleteNormal
        // achievements and amount 1, each gains 1.
        completeAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }

    public void CountLevelCompleted(GameDifficulty difficulty)
    {
        // Each finished level adds 1 to every completion achievement of its difficulty; a
        // difficulty not listed adds nothing.
        switch (difficulty)
        {
            case GameDifficulty.Normal:
                UpdateCompleteAchievementProgress(AchievementType.CompleteNormal, 1);
                break;
            case GameDifficulty.Hard:
                UpdateCompleteAchievementProgress(AchievementType.CompleteHard, 1);
                break;
            case GameDifficulty.UltraHard:
                UpdateCompleteAchievementProgress(AchievementType.CompleteUltraHard, 1);
                break;
            case GameDifficulty.Endless:
                UpdateCompleteAchievementProgress(AchievementType.CompleteEndless, 1);
                break;
        }
    }
    #endregion

    #region Revive And Died
    public void UpdateReviveAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> reviveAchievementIDs = new List<string>();

        // Adds amount to every Revive achievement, whatever achievementType is passed.
        m_achievementDataList.ForEach(x => {
            if (x.achievementType == AchievementType.Revive)
                reviveAchievementIDs.Add(x.achievementId);
        });

        reviveAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }

    public void UpdateDiedAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> diedAchievementIDs = new List<string>();

        // Adds amount to every Died achievement, whatever achievementType is passed.
        m_achievementDataList.ForEach(x => {
            if (x.achievementType == AchievementType.Died)
                diedAchievementIDs.Add(x.achievementId);
        });

        diedAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }
    #endregion

    #region Throw Weapon
    public void UpdateThrowAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> throwAchievementIDs = new List<string>();

        // Only ThrowSpear and ThrowBomb select anything; any other type leaves the list empty and
        // changes nothing.
        switch (achievementType)
        {
            case AchievementType.ThrowSpear:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.ThrowSpear)
                        throwAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.ThrowBomb:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.ThrowBomb)
                        throwAchievementIDs.Add(x.achievementId);
                });
                break;
        }

        throwAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }
    #endregion

    #region Collection
    public void UpdateCollectAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> collectAchievementIDs = new List<string>();

        switch (achievementType)
        {
            case AchievementType.CollectCoinWholeGame:
                m_achievementDataList.ForEach(x => {
                    // Unlike the other cases, a coin achievement qualifies only when this single
                    // amount reaches its requiredCount, and it then receives the whole amount. For
                    // example, requiredCount 100 with amount 150 adds 150, while amount 60 adds
                    // nothing.
                    if(x.achievementType == AchievementType.CollectCoinWholeGame && amount >= x.requiredCount)
                        collectAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CollectGemWholeGame:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.CollectGemWholeGame)
                        collectAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.CollectCoinMinigame:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.CollectCoinMinigame)
                        collectAchievementIDs.Add(x.achievementId);
                });
                break;
        }

        collectAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }
    #endregion

    #region Acquire Powerups
    public void UpdateAcquireAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> acquireAchievementIDs = new List<string>();

        // Each acquire type advances only achievements of the same type; unlisted types do
        // nothing.
        switch (achievementType)
        {
            case AchievementType.AcquireTikiment:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireTikiment) 
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.AcquireBarrier:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireBarrier)
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.AcquireSlowmo:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireSlowmo)
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.AcquireInstakill:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireInstakill)
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.AcquireRambo:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireRambo)
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.AcquireHealth:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.AcquireHealth)
                        acquireAchievementIDs.Add(x.achievementId);
                });
                break;
        }

        acquireAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }
    #endregion

    #region Kill
    public void UpdateKillAchievementProgress(AchievementType achievementType, float amount)
    {
        List<string> killAchievementIDs = new List<string>();

        // Single-enemy kills also feed an aggregate: Bat, Gorilla, Toad and Warchief add to
        // KillAllBoss, while Charger, Heavy, Lieutenant and SpreadShot add to KillAllTiki. Passing
        // KillAllTiki directly advances only KillAllTiki.
        switch (achievementType)
        {
            case AchievementType.KillBat:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillBat || x.achievementType == AchievementType.KillAllBoss)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillCharger:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillCharger || x.achievementType == AchievementType.KillAllTiki)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillGorilla:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillGorilla || x.achievementType == AchievementType.KillAllBoss)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillHeavy:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillHeavy || x.achievementType == AchievementType.KillAllTiki)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillAllTiki:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillAllTiki)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillLieutenant:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillLieutenant || x.achievementType == AchievementType.KillAllTiki)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillSpreadShot:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillSpreadShot || x.achievementType == AchievementType.KillAllTiki)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillToad:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillToad || x.achievementType == AchievementType.KillAllBoss)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillWarchief:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillWarchief || x.achievementType == AchievementType.KillAllBoss)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillGorillaWithSpear:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillGorillaWithSpear)
                        killAchievementIDs.Add(x.achievementId);
                });

                // The all-spear check reads IsDone before any amount from this call is applied,
                // because updates run only after the switch, so this kill's own progress is not
                // yet reflected in it.
                if(CheckIfAllBossDefeatedWithSpear())
                {
                    m_achievementDataList.ForEach(x => {
                        if (x.achievementType == AchievementType.KillAllBossWithSpear)
                            killAchievementIDs.Add(x.achievementId);
                    });
                }
                break;
            case AchievementType.KillToadWithSpear:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillToadWithSpear)
                        killAchievementIDs.Add(x.achievementId);
                });

                if (CheckIfAllBossDefeatedWithSpear())
                {
                    m_achievementDataList.ForEach(x => {
                        if (x.achievementType == AchievementType.KillAllBossWithSpear)
                            killAchievementIDs.Add(x.achievementId);
                    });
                }
                break;
            case AchievementType.KillBatWithSpear:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillBatWithSpear)
                        killAchievementIDs.Add(x.achievementId);
                });

                if (CheckIfAllBossDefeatedWithSpear())
                {
                    m_achievementDataList.ForEach(x => {
                        if (x.achievementType == AchievementType.KillAllBossWithSpear)
                            killAchievementIDs.Add(x.achievementId);
                    });
                }
                break;
            case AchievementType.KillWarchiefWithSpear:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillWarchiefWithSpear)
                        killAchievementIDs.Add(x.achievementId);
                });

                if (CheckIfAllBossDefeatedWithSpear())
                {
                    m_achievementDataList.ForEach(x => {
                        if (x.achievementType == AchievementType.KillAllBossWithSpear)
                            killAchievementIDs.Add(x.achievementId);
                    });
                }
                break;
            case AchievementType.KillWithBomb:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillWithBomb)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillWithRambo:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillWithRambo)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
            case AchievementType.KillWithInstakill:
                m_achievementDataList.ForEach(x => {
                    if (x.achievementType == AchievementType.KillWithInstakill)
                        killAchievementIDs.Add(x.achievementId);
                });
                break;
        }

        killAchievementIDs.ForEach(x => {
            UpdateAchievementProgress(x, amount);
        });
    }

    /// <summary>
    /// True when every achievement of the four spear-kill types is done. With none of those types
    /// present it stays true, because nothing clears isDone.
    /// </summary>
    private bool CheckIfAllBossDefeatedWithSpear()
    {
        bool isDone = true;

        m_achievementDataList.ForEach(x => {
            if (x.achievementType == AchievementType.KillGorillaWithSpear ||
                x.achievementType == AchievementType.KillToadWithSpear ||
                x.achievementType == AchievementType.KillBatWithSpear ||
                x.achievementType == AchievementType.KillWarchiefWithSpear)
            {
                if (x.IsDone == false)
                    isDone = false;
            }
        });

        return isDone;
    }

    public void CheckEnemyForInstakill(EnemyType type, float amount)
    {
        // Boss and Totem kills never count. The listed regular enemy tiers each add amount to
        // KillWithInstakill, and any other enemy type adds nothing.
        if (type == EnemyType.Boss || type == EnemyType.Totem) return;

        switch (type)
        {
            case EnemyType.LFT_L:
            case EnemyType.LFT_N:
            case EnemyType.LFT_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithInstakill, amount);
                break;
            case EnemyType.HFT_L:
            case EnemyType.HFT_N:
            case EnemyType.HFT_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithInstakill, amount);
                break;
            case EnemyType.SpreadShot_L:
            case EnemyType.SpreadShot_N:
            case EnemyType.SpreadShot_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithInstakill, amount);
                break;
            case EnemyType.Charger_L:
            case EnemyType.Charger_N:
            case EnemyType.Charger_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithInstakill, amount);
                break;
            case EnemyType.Lieutenant_L:
            case EnemyType.Lieutenant_N:
            case EnemyType.Lieutenant_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithInstakill, amount);
                break;
        }
    }

    public void CountEnemyKilled(EnemyType type, float amount)
    {
        // Boss and Totem return before any progress is made, including the mounted check below.
        if (type == EnemyType.Boss || type == EnemyType.Totem) return;

        switch (type)
        {
            // The _L, _N and _H tiers of each enemy share one achievement type. LFT kills go
            // straight to KillAllTiki; the others go to their own type, which
            // UpdateKillAchievementProgress also forwards to KillAllTiki.
            case EnemyType.LFT_L:
            case EnemyType.LFT_N:
            case EnemyType.LFT_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillAllTiki, amount);
                break;
            case EnemyType.HFT_L:
            case EnemyType.HFT_N:
            case EnemyType.HFT_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillHeavy, amount);
                break;
            case EnemyType.SpreadShot_L:
            case EnemyType.SpreadShot_N:
            case EnemyType.SpreadShot_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillSpreadShot, amount);
                break;
            case EnemyType.Charger_L:
            case EnemyType.Charger_N:
            case EnemyType.Charger_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillCharger, amount);
                break;
            case EnemyType.Lieutenant_L:
            case EnemyType.Lieutenant_N:
            case EnemyType.Lieutenant_H:
                AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillLieutenant, amount);
                break;
        }

        // Needs GameController.Instance.Player with a Movement component. When the player is
        // mounted, the kill also counts toward KillWithRambo, even for enemy types the switch
        // skipped.
        bool isMounted = GameController.Instance.Player.GetComponent<Movement>().IsMounted;

        if (isMounted)
        {
            AchievementMgr.Instance.UpdateKillAchievementProgress(AchievementType.KillWithRambo, amount);
        }
    }
    #endregion
}
