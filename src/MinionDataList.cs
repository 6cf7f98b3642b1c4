/*
 * Defines serializable records for minion stats and level sets, plus a ScriptableObject table that
 * looks records up by EnemyType. MinionDataPoll indexes its array by the enum's integer value, so
 * the entries must follow the EnemyType order and reach every type requested. EnemySpawner reads
 * both prefabs and preset stats from it.
 */
using Game;
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MinionData
{
    [Space(10)]
    public string name;
    [HideInInspector]   public MinionType minionType;
    public EnemyType enemyType;
    public EnemyCategory enemyCategory;
    public Enemy minionPrefab;
    public int bountyPoints = 0;
    [Header("Minion Health")]
    public float health = 2;
    [Header("Idle")]
    public float idleMinTime = 5;
    public float idleMaxTime = 6;
    public float moveSpeed;
    [Header("Attack")]
    public float atkInterval = 1;
    [HideInInspector]   public float atkRange = 5;
    public float atkDuration;
    [Header("SpreadShot")]
    public float spreadCnt;
    [Header("Charge")]
    public float chargeSpeed = 0;
    public float chargeTime = 0;
    public float chargeRadius = 0;
}

[Serializable]
public class LevelData
{
    public string name;
    public List<MinionData> minionDataList;
}

[Serializable]
public class LevelMinionSet
{
    public string name;
    public List<EnemyType> enemySetData;
}

[CreateAssetMenu(fileName = "Minion Data Poll", menuName = "ScriptableObject/Gameplay Data/Minion Poll", order = 0)]
public class MinionDataPoll : ScriptableObject
{
    [SerializeField]
    private MinionData[] minionDataList;

    public MinionData GetMinionData(EnemyType type)
    {
        // There is no search: the integer value of the type is the array index.
        return minionDataList[(int)type];
    }

    public Enemy GetEnemyPrefab(EnemyType type)
    {
        return minionDataList[(int)type].minionPrefab.GetComponent<Enemy>();
    }
}
