/*
 * An asset of per-level minion sets for one difficulty, read by 1-based level number from its
 * serialized list or from a JSON resource.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Minion Difficulty Data List", menuName = "ScriptableObject/Gameplay Data/Enemy")]
public class MinionDifficultyData : ScriptableObject
{
	//Json data
	public string name;
	public GameDifficulty gameDifficulty;
	private class EnemyDBTemp
	{
		public GameDifficulty gameDifficulty;
		public List<LevelMinionSet> levelMinionSetList = new List<LevelMinionSet>();
	};
	private const string ASSET_PATH = "Game/EnemyDB";
	private const string JSON_PATH = "Game/EnemyJson/";

	[SerializeField]
	private List<LevelMinionSet> levelMinionSetList = new List<LevelMinionSet>();

	public List<LevelMinionSet> LevelMinionSetList => levelMinionSetList;

    public LevelMinionSet GetLevelSetData(int currentSetLevel)
	{
		DebugMode.Log("current set level: " + currentSetLevel);
		// Levels are 1-based: level 1 reads index 0, and 0 or a level past the list's count
		// throws.
		return levelMinionSetList[currentSetLevel - 1];
	}

	public List<EnemyType> GetMinionSetList(LevelMinionSet currentLevelSet)
	{
		return currentLevelSet.enemySetData;
	}

	//Loads the enemy data for this level from Json.
	public LevelMinionSet GetLevelSetDataFromJson(int currentSetLevel)
	{
		MinionDifficultyData tempEnemyDB = new MinionDifficultyData();
		// Builds the resource name from the spawner's current difficulty. A difficulty named Hard
		// with enum value 2 would give enemy_3_hard_progression.
		string filename = "enemy_" + ((int)Singleton<EnemySpawner>.Instance.CurrentDifficulty + 1) + "_" + Singleton<EnemySpawner>.Instance.CurrentDifficulty.ToString().ToLower() + "_" + "progression";

		try
		{
			TextAsset asset = Resources.Load<TextAsset>(JSON_PATH + filename);

			// EnemyDBTemp mirrors the JSON's shape; only its level list is kept.
			EnemyDBTemp tempDB = JsonUtility.FromJson<EnemyDBTemp>(asset.text);

			tempEnemyDB.levelMinionSetList = tempDB.levelMinionSetList;

			DebugMode.LogDB("EnemyDB:LoadFromJson successful!");
		}
		catch (System.Exception e)
		{
			DebugMode.LogDB("EnemyDB:LoadFromJson failed! Error: " + e.Message);
		}

		// If loading or parsing failed, the list still holds its empty initial value and this
		// index throws.
		return tempEnemyDB.levelMinionSetList[currentSetLevel - 1];
	}

}
