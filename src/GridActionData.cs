/*
 * Holds an action state for a grid-based unit and steps it through a repeating queue of action
 * types. Start replaces the built-in queue with a random data set taken from the EnemySpawner
 * singleton. NextAction and RandomAction advance the queue, and the ForceAction overloads set a
 * state directly, optionally after a LeanTween delay.
 */
using System;
using UnityEngine;

public class GridActionData : MonoBehaviour {

    public Vector2 Coordinate { get; set; }

    [SerializeField] GridActionType curAction;
	public GridActionType CurActionType { get { return curAction; } set { curAction = value; } }

	/// <summary>
	/// Default sequence, used only until Start swaps in the spawner's data set.
	/// </summary>
	private GridActionType[] m_queueingData = new GridActionType[]{
        GridActionType.Idle,
        GridActionType.Move,
        GridActionType.Shoot,
        GridActionType.Shoot,
        GridActionType.Move,
        GridActionType.Shoot,
        GridActionType.Shoot,
        GridActionType.Move
	};
    private int curActionIndex;

	public GridActionType GetRandomAction {
		get{
			return (GridActionType) UnityEngine.Random.Range(
			(int)GridActionType.Shoot,(int)GridActionType.Move);
		}
	}	
    
    void Start() {
        // Needs EnemySpawner.Instance to exist when Start runs.
        m_queueingData = EnemySpawner.Instance.QueueingData.GetRandomDataSet.gridActionList;
    }

    /// <summary>
    /// The index is wrapped before it is read: with a queue of 8, the call after the one that reads
    /// index 7 finds index 8, resets it to 0 and returns the first entry again.
    /// </summary>
    public void NextAction() {

        if (curActionIndex == m_queueingData.Length) {
            curActionIndex = 0;
        }

        CurActionType = m_queueingData[curActionIndex];
        curActionIndex++;
    }

	public void RandomAction() {
		// Steps the same queue as NextAction, wrapping the same way.
        if (curActionIndex == m_queueingData.Length) {
            curActionIndex = 0;
        }

		CurActionType = m_queueingData[curActionIndex];
        curActionIndex++;
    }

	public void ForceAction(GridActionType type) {
        CurActionType = type;
    }
    
	/// <summary>
	/// The state changes only when the delayed call fires, so a NextAction in the meantime can be
	/// overwritten by the forced type.
	/// </summary>
	public void ForceAction(GridActionType type, float delay) {
        LeanTween.delayedCall(delay, () => {
        CurActionType = type;
		});
    }
}
