/// <summary>
/// Every kind of enemy with its difficulty tier (_L, _N, _H). The value indexes the minion data
/// poll's list (MinionDataPoll.GetMinionData), so that list follows this order with no gaps.
/// </summary>
public enum EnemyType
{
    Boss, Totem, TutorialTiki,
    LFT_L, LFT_N, LFT_H,
    HFT_L, HFT_N, HFT_H,
    SpreadShot_L, SpreadShot_N, SpreadShot_H,
    Charger_L, Charger_N, Charger_H,
    Lieutenant_L, Lieutenant_N, Lieutenant_H,
    Gorilla_L, Gorilla_N, Gorilla_H,
    Toad_L, Toad_N, Toad_H,
    Bat_L, Bat_N, Bat_H,
    WarchiefShaman_L, WarchiefShaman_N, WarchiefShaman_H
}
