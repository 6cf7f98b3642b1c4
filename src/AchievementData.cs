/// <summary>
/// Tracks one achievement's progress toward requiredCount and marks it done once the target is
/// reached. IncreaseCount adds progress only while the achievement is not done, and reports it
/// through TestDataMgr. When the count reaches the target, it clamps the count, sets the done flag
/// and registers the achievement with AchievementMgr for the current run, so later calls change
/// nothing.
/// </summary>
[System.Serializable]
public class AchievementData
{
    public string name;
    public string achievementId;
    public string description;
    public AchievementType achievementType;
    public RewardType rewardType;
    public float rewardAmount;
    public float requiredCount;

    private float m_currentCount;
    private bool m_isDone;

    public float CurrentCount
    {
        get { return m_currentCount; }
    }

    public bool IsDone
    {
        get { return m_isDone; }
    }

    public AchievementData(string Name,
        string ID,
        string Description,
        AchievementType AchievementType,
        RewardType RewardType,
        float RewardAmount,
        float RequiredCount,
        float CurrentCount,
        bool IsDone)
    {

        this.name = Name;
        this.achievementId = ID;
        this.description = Description;
        this.achievementType = AchievementType;
        this.rewardType = RewardType;
        this.rewardAmount = RewardAmount;
        this.requiredCount = RequiredCount;
        this.m_currentCount = CurrentCount;
        this.m_isDone = IsDone;
    }

    public void IncreaseCount(float amount)
    {
        if (!m_isDone)
        {
            m_currentCount += amount;

            ReportProgressToGooglePlay();

            if (m_currentCount >= requiredCount)
            {
                AddToAcquiredAchievements();
            }
        }

    }

    private void ReportProgressToGooglePlay()
    {
        // The progress is a percentage of the target: with requiredCount 5 and a count of 5 it is
        // 100, so only a completed achievement reaches UnlockAchievement.
        float progressValue = m_currentCount / requiredCount * 100;

        if (progressValue >= 100)
        {
            Singleton<TestDataMgr>.Instance.UnlockAchievement(achievementId, progressValue);
        }
    }

    private void AddToAcquiredAchievements()
    {
        // Overshoot is clamped, for example 7 of 5 becomes 5, so CurrentCount never reads above
        // the target after completion.
        m_currentCount = requiredCount;
        DebugMode.Log("ACHIIIIEEEEVEEEEMMEEEENNNTTTT DONE: " + description);
        m_isDone = true;
        Singleton<AchievementMgr>.Instance.AddAchievementDoneInRun(this);
    }
}
