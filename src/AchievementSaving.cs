/*
 * Serializable containers that JsonUtility converts to and from the achievement save file: a
 * wrapper object, because JsonUtility needs an object at the top level, holding each achievement's
 * id, count and done flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class AchievementSaveDataList
{
    public List<AchievementSaveData> SaveDataList = new List<AchievementSaveData>();
}

[System.Serializable]
public class AchievementSaveData
{
    public string achievementId;
    public float currentCount;
    public bool isDone;

    public AchievementSaveData(string ID, float CurrentCount, bool IsDone)
    {
        achievementId = ID;
        currentCount = CurrentCount;
        isDone = IsDone;
    }
}
