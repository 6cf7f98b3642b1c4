/*
 * Holds two constant asset paths for achievement data, plus a class wrapping a list of
 * AchievementData entries.
 */
using System.Collections.Generic;
using UnityEngine;

internal class AchievementDatabase
{
    private const string ASSET_PATH = "Game/AchievementDB/Achievements";
    private const string JSON_PATH = "Game/AchievementJson/";
}

internal class TempAchievementList
{
    public List<AchievementData> Achievements = new List<AchievementData>();
}
