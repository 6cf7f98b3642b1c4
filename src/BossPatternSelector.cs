/*
 * Picks which boss pattern runs next. On the first entry it chooses the pattern list for the
 * current difficulty, and on every entry it draws one pattern from that list at random into
 * PatternType.
 */
using UnityEngine;
using System;

public class BossPatternSelector : State
{
    private BossPatternState[] bossPatternBehaviour;
    private bool isInit;

    [SerializeField]
    private System.Collections.Generic.List<PatternTier> patternTier = new System.Collections.Generic.List<PatternTier>();

    public BossPatternState PatternType { get; private set; }

    [Serializable]
    class PatternTier
    {
        public string name;
        public GameDifficulty difficultyLevel;
        public BossPatternState[] bossPatternBehaviour;
    }
    public override void Enter(StateMachine stateController)
    {
        if (!isInit)
        {
            // The tier count is compared with the difficulty's integer value. Example: with three
            // tiers, difficulty value 5 falls back to the last tier; otherwise the tier is looked
            // up by its difficultyLevel.
            if (patternTier.Count > (int)EnemySpawner.Instance.CurrentDifficulty)
            {
                bossPatternBehaviour = patternTier.Find(x => x.difficultyLevel == EnemySpawner.Instance.CurrentDifficulty).bossPatternBehaviour;
            }
            else
            {
                bossPatternBehaviour = patternTier[patternTier.Count - 1].bossPatternBehaviour;
            }
            isInit = true;
        }

        PatternType = bossPatternBehaviour[UnityEngine.Random.Range(0, bossPatternBehaviour.Length)];
    }

    public override void Execute(StateMachine stateController)
    {
    }

    public override void Exit(StateMachine stateController)
    {
    }
}
