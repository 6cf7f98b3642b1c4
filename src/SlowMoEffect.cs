/*
 * Slows the "Enemy" Chronos clock for a timed special skill and shows its progress on the
 * special-skill canvas. StartBuff tweens the clock scale down over transitionTime in unscaled
 * time, while the "MusicSlow" clock follows at 0.8 higher. The base countdown starts a second
 * later. Update fills the bar and ends the effect early once no tracked enemy remains. RemoveBuff
 * tweens both clocks back to 1 and destroys the component when the enemy tween finishes.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using Chronos;

public class SlowMoEffect : BuffStats
{
    private SpecialSkillCanvas specialSkillCanvas;
    private float scaledTime = 0.1f;
    private float transitionTime = 0.5f;
    private float curTimeScale = 1f;
    private float curSoundScale = 1f;

    public override void StartBuff(float duration = 1.0F)
    {
        // From the field defaults, the enemy clock goes from 1 to 0.1 and the music clock from 1.8
        // to 0.9.
        LeanTween.value(gameObject, curTimeScale, scaledTime, transitionTime)
                 .setOnUpdate((float v) =>
                 {
                     if (Timekeeper.instance.HasClock("Enemy"))
                     {
                         Timekeeper.instance.Clock("Enemy").localTimeScale = v;
                         curTimeScale = v;
                     }
                     if (Timekeeper.instance.HasClock("MusicSlow"))
                     {
                         Timekeeper.instance.Clock("MusicSlow").localTimeScale = v + 0.8f;
                         curSoundScale = v + 0.8f;
                     }
                 })
                 .setIgnoreTimeScale(true);

        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
        specialSkillCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SPECIALSKILL_CANVAS) as SpecialSkillCanvas;
        specialSkillCanvas.SpecialSkillPanel(PowerUpType.SloMo, DurationType.Duration);

        // The one-second delay outlasts the 0.5-second transition, so the countdown begins after
        // the slowdown has settled.
        LeanTween.delayedCall(1.0f, () =>
        {
            base.StartBuff(duration);
        });
    }

    protected override void Update()
    {
        base.Update();

        if (isActive)
        {
            specialSkillCanvas.UpdateSpecialSkill(1.0f - tick / timer);

            // Clearing the tile ends the slow motion before its timer runs out.
            if (Singleton<EnemySpawner>.Instance.SpawnedEnemiesInTile.Count <= 0)
            {
                RemoveBuff();
            }
        }
    }

    public override void RemoveBuff()
    {
        // Ended once: Update stops counting while the exit tween runs.
        isActive = false;
        // SLOW MO ANIMATION EXIT
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS, true, 0.5f);
        // Both exit tweens start from the last values written, so leaving mid-transition continues
        // from there. Only the enemy tween destroys the component.
        LeanTween.value(gameObject, curTimeScale, 1.0f, transitionTime)
                 .setIgnoreTimeScale(true)
                 .setOnUpdate((float v) =>
                 {
                     if (Timekeeper.instance.HasClock("Enemy"))
                     {
                         Timekeeper.instance.Clock("Enemy").localTimeScale = v;
                         curTimeScale = v;
                     }
                 }).setOnComplete(() =>
                 {
                     // END OF SLOWMO
                     Destroy(this);
                 });
        LeanTween.value(gameObject, curSoundScale, 1.0f, transitionTime)
                 .setIgnoreTimeScale(true).setOnUpdate((float v) =>
                 {
                     if (Timekeeper.instance.HasClock("MusicSlow"))
                     {
                         Timekeeper.instance.Clock("MusicSlow").localTimeScale = v;
                         curSoundScale = v;
                     }
                 });
        Singleton<AudioMgr>.Instance.ResumeBGM();
    }

    private void OnDestroy()
    {
        // Gone with the player when the run ends first (its tweens go too): the clocks and the banner are put back.
        Timekeeper.instance.Clock("Enemy").localTimeScale = 1f;
        Timekeeper.instance.Clock("MusicSlow").localTimeScale = 1f;
        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
    }
}
