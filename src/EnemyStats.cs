using System;
using UnityEngine;

/// <summary>
/// Basic enemy data for prefab enemies
/// </summary>
[Serializable]
public class EnemyStats {
	public string name;
	[HideInInspector]
	public MinionType minionType;
	public EnemyType enemyType;
	public EnemyCategory enemyCategory;
}
