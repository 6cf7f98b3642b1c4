/*
 * Holds named sequences of grid actions, from which one is picked at random. QueueingDataList is a
 * ScriptableObject asset made from the editor's create menu, and QueueingDataSet groups sequences
 * under a difficulty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Queue Enemy Data List", menuName = "ScriptableObject/Gameplay Data/Queue Enemy Data List")]
public class QueueingDataList : ScriptableObject {
	public List<QueueingData> dataSet;
	[HideInInspector]
	private List<QueueingDataSet> queueingDataSet;
	public QueueingData GetRandomDataSet {
		get {
			// Integer Random.Range excludes the upper bound, so every index from 0 to Count - 1 is
			// equally likely. An empty list throws.
			return dataSet[UnityEngine.Random.Range(0, dataSet.Count)];
		}
	}

}

[System.Serializable]
public class QueueingDataSet {
	public string name;
	public GameDifficulty difficulty;

	public List<QueueingData> dataSet;

	public QueueingData GetRandomDataSet {
		get {
			return dataSet[UnityEngine.Random.Range(0, dataSet.Count)];
		}
	}

}

[System.Serializable]
public class QueueingData {
	public string name;
	public GridActionType[] gridActionList;
}
