/*
 * Invulnerability buff: shows the special-skill canvas at once but starts the base timer only
 * after 1 second, and shows the remaining fraction 1 - tick/timer (tick 2 of 8 shows 0.75). It
 * ends early once no spawned enemies remain in the tile. Its removal hides the canvas, resumes
 * BGM, calls RemoveBarrier and destroys only this component.
 */
using System;
using UnityEngine;

public class ShieldEffect : BuffStats
{
    private SpecialSkillCanvas specialSkillCanvas;

    public override void StartBuff(float duration = 1)
    {
        MenuMgr.Instance.ShowCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
        specialSkillCanvas = MenuMgr.Instance.GetCanvas(MenuCanvasType.SPECIALSKILL_CANVAS) as SpecialSkillCanvas;
        specialSkillCanvas.SpecialSkillPanel(PowerUpType.Invulnerable, DurationType.Duration);

        LeanTween.delayedCall(1f, () => { base.StartBuff(duration); });
    }

    protected override void Update()
    {
        base.Update();

        if (isActive)
        {
            specialSkillCanvas.UpdateSpecialSkill(1 - (tick / timer));

            if (EnemySpawner.Instance.SpawnedEnemiesInTile.Count <= 0)
            {
                RemoveBuff();
            }
        }
    }

    public override void RemoveBuff()
    {
        MenuMgr.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS, true, 0.5f);
        AudioMgr.Instance.ResumeBGM();
        this.GetComponent<Player>().RemoveBarrier();

        Destroy(this);
    }
}
