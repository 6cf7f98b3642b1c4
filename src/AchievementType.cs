/// <summary>
/// What an achievement counts. The achievement list stores it as a number, so the order here is
/// the order of AchievementMgr's groups: completion, revive and death, throws, collection,
/// power-ups, then kills (CompleteTutorial is 0, KillWithInstakill is 35).
/// </summary>
public enum AchievementType
{
    CompleteTutorial, CompleteNormal, CompleteHard, CompleteUltraHard, CompleteEndless,
    Revive, Died,
    ThrowSpear, ThrowBomb,
    CollectCoinWholeGame, CollectGemWholeGame, CollectCoinMinigame,
    AcquireTikiment, AcquireBarrier, AcquireSlowmo, AcquireInstakill, AcquireRambo, AcquireHealth,
    KillAllTiki, KillHeavy, KillSpreadShot, KillCharger, KillLieutenant,
    KillAllBoss, KillBat, KillGorilla, KillToad, KillWarchief,
    KillBatWithSpear, KillGorillaWithSpear, KillToadWithSpear, KillWarchiefWithSpear, KillAllBossWithSpear,
    KillWithBomb, KillWithRambo, KillWithInstakill
}
