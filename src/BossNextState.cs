/// <summary>
/// What a boss attack state asks for when it ends. Null (0) means it is still running; the attack
/// states draw Idle or Jump with Random.Range(1, 3).
/// </summary>
public enum BossNextState { Null, Idle, Jump, InstantAttack }
