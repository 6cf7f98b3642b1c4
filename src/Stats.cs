/*
 * Tunable numbers for an enemy: movement and attack Stat values, spread, bounty, charge settings,
 * health, idle timing and attack range.
 */
using System;
using UnityEngine;

public class Stats : MonoBehaviour {

	[Header("Move Speed")]
    [SerializeField] private Stat moveSpeed;
	public Stat MoveSpeed { get { return moveSpeed; } set { moveSpeed = value; } }
	
	[Header("Attack")]
    [SerializeField] private Stat atkDuration;
	public Stat AtkDuration { get { return atkDuration; } set { atkDuration = value; } }

	[Header("SpreadShot")]
	public float spreadCnt = new float();
    public int bountyPoints = new int(); 

    [Header("Charge")]
	public float chargeSpeed = new float();
    public float chargeTime = new float();
	public float chargeRadius = new float();

	[Header("Minion Health")]
	public float health = 2f;

	[Header("Idle")]
	public float idleMinTime = 5f;
	public float idleMaxTime = 6f;
	public float atkInterval = 1f;
	/// <summary>
	/// DetectTarget_Sphere copies this into its detection radius on enemies.
	/// </summary>
	public float atkRange = 5f;
	/// <summary>
	/// Each read rolls a new value, between 5 and 6 with the defaults.
	/// </summary>
	public float IdleTime { get { return UnityEngine.Random.Range(idleMinTime, idleMaxTime); } }
}
