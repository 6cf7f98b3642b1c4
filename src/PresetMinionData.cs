/*
 * Holds minion spawn settings and presets. MinionSpawnData describes one prefab's spawn interval
 * and counts, and MinionSpawnListData groups them. PresetMinionData maps MinionType values to
 * minion data and holds per-level sets and a totem set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MinionSpawnData
{
	public Enemy Prefab;
	public Vector2 LevelRange;
	[HideInInspector] public int SpawnCount;

	public int Interval = 1;
	public int StartingSpawnCount = 1;
	public int SpawnCountIncrement = 1;

	/// <summary>
	/// Delegates to the full constructor with a LevelRange of (0, 0).
	/// </summary>
	public MinionSpawnData(Enemy prefab, int interval, int startingSpawnCount, int spawnCountIncrement) : this(prefab, interval, startingSpawnCount, spawnCountIncrement, new Vector2(0.0f, 0.0f))
	{
	}

	public MinionSpawnData(Enemy prefab, int interval, int startingSpawnCount, int spawnCountIncrement, Vector2 levelRange)
	{
		Prefab = prefab;
		Interval = interval;
		StartingSpawnCount = startingSpawnCount;
		SpawnCountIncrement = spawnCountIncrement;

		// SpawnCount starts at StartingSpawnCount and is only set here.
		SpawnCount = StartingSpawnCount;
		LevelRange = levelRange;
	}
}

[CreateAssetMenu(fileName = "Minion Spawnlist", menuName = "ScriptableObject/Gameplay Data/Minion Spawnlist")]
public class MinionSpawnListData : ScriptableObject
{ 
    public List<MinionSpawnData> List;
}


[CreateAssetMenu(fileName = "Minion Preset List", menuName = "ScriptableObject/Gameplay Data/Minion Preset List")]
public class PresetMinionData : ScriptableObject
{
	[SerializeField] private MinionData[] minionDataList;
	[SerializeField] private List<LevelMinionSet> levelMinionSetList;
	[SerializeField] private List<MinionType> m_totemMinionSet;

	public List<LevelMinionSet> LevelMinionSetList => levelMinionSetList;
	public List<MinionType> TotemMinionSet => m_totemMinionSet;

	public MinionData GetMinionData(MinionType type)
	{
		// Indexed by the enum's integer value, so minionDataList must follow MinionType's order:
		// value 2 reads the third entry.
		return minionDataList[(int)type];
	}

    public LevelMinionSet GetLevelSetData(int currentSetLevel)
	{
		// Levels are 1-based: level 1 reads index 0.
		return levelMinionSetList[currentSetLevel - 1];
	}

	public Enemy GetEnemyPrefab(MinionType type)
	{
		// GetComponent returns null when the prefab has no Enemy component.
		return minionDataList[(int)type].minionPrefab.GetComponent<Enemy>();
	}


}
