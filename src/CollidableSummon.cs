/*
 * Fires a stored callback with a position at most once, then blocks further summons.
 */
using System;
using UnityEngine;

public class CollidableSummon : MonoBehaviour {

    public bool canSummon = true;

	/// <summary>
	/// The first call with canSummon true invokes CollideTarget with pos; later calls do nothing
	/// until canSummon is set true again.
	/// </summary>
	public void SummonEnemy(Vector3 pos){
		if (canSummon){
			CollideTarget(pos);
			canSummon = false;
		}
	}

    public Action<Vector3> CollideTarget;
}
