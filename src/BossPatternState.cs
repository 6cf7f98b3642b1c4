/// <summary>
/// The attack patterns a boss's pattern selector can pick, by boss: Gorilla, Toad, Bat, Warchief.
/// </summary>
public enum BossPatternState
{
    ConsecutiveThrow, PatternThrow,
    ToadAttack, SweepAttack,
    BatAttack, BatSweep, BatAttackPattern,
    WarchiefAttack, SummonMinion, WarchiefScatter, WarchiefHoming
}
