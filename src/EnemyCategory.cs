/// <summary>
/// How an enemy takes a bomb blast: Normal ones are knocked back, Special and Boss ones only take
/// the damage.
/// </summary>
public enum EnemyCategory { Normal, Special, Boss }
