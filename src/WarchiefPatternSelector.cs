/*
 * On each Enter, picks the boss's next attack pattern at random from a list tied to the current
 * difficulty and exposes the choice through PatternType.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarchiefPatternSelector : State
{
    bool isInit = false;
    public BossPatternState PatternType { get; private set; }
    public bool UsedTeleport { get; set; }

    [SerializeField]
    List<PatternTier> patternTier = new List<PatternTier>();
    List<BossPatternState> bossPatternBehaviour = new List<BossPatternState>();

    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            // The count check uses the difficulty's integer value, but the tier itself is found by
            // its difficultyLevel field; when the list is too short, the last tier is used.
            if (patternTier.Count > (int)EnemySpawner.Instance.CurrentDifficulty)
            {
                bossPatternBehaviour.AddRange(patternTier.Find(x => x.difficultyLevel == EnemySpawner.Instance.CurrentDifficulty).bossPatternBehaviour);
            }
            else
            {
                bossPatternBehaviour.AddRange(patternTier[patternTier.Count - 1].bossPatternBehaviour);
            }
            isInit = true;
        }
        
        if (UsedTeleport)
        {
            // The list persists across entries and Remove drops only the first occurrence, so each
            // teleport permanently removes one SummonMinion entry.
            bossPatternBehaviour.Remove(BossPatternState.SummonMinion);
        } 

        // Integer Random.Range excludes the maximum, so every index can be picked; duplicated
        // entries come up more often, and the list must not be empty.
        PatternType = bossPatternBehaviour[Random.Range(0, bossPatternBehaviour.Count)];
    }

    public override void Execute(StateMachine stateController)
    {
    }

    public override void Exit(StateMachine stateController)
    {
        UsedTeleport = false;
    }

    [System.Serializable]
    private class PatternTier
    {
        public string name;
        public GameDifficulty difficultyLevel;
        public BossPatternState[] bossPatternBehaviour;
    }
}
