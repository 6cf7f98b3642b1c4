/// <summary>
/// Serializable pairing of an enemy type with an integer count.
/// </summary>
[System.Serializable]
public class BossDataCounter {
    public EnemyType bossType;
    public int instance;

    public BossDataCounter(EnemyType bType, int cnt){
        bossType = bType;
        instance = cnt;
    }
}
