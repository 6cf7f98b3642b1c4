/*
 * A ScriptableObject asset exposing an achievement list; Init stores the given list reference
 * itself, so the asset and the caller share one list object.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementList", menuName = "ScriptableObject/Achievement/Achievement List")]
public class AchievementList : ScriptableObject
{
    [SerializeField] private List<AchievementData> m_achievementDataList;

    public List<AchievementData> AchievementDataList
    {
        get { return m_achievementDataList; }
    }

    public void Init(List<AchievementData> achievementList)
    {
        m_achievementDataList = achievementList;
    }
}
