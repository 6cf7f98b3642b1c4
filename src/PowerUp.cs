using System.Collections;
using UnityEngine;

/// <summary>
/// A power-up on the field. Tikiments, SlowMo and ShieldUp give their own effect; the types with no
/// class of their own take effect here through the player: InstaKill, Rambo (mounted on the gatling
/// for m_duration seconds), ExtraLife (heals m_amount) and ExtraBomb (adds m_amount bombs).
/// </summary>
public class PowerUp : Collectible
{
    [SerializeField] protected GameObject m_model;
    [SerializeField] private PowerUpType m_type;
    [SerializeField] private string m_powerupName;

    [Header("Without a class of its own")]
    [SerializeField] private int m_amount = 1;
    [SerializeField] private float m_duration = 10f;
    [SerializeField] private Gatling m_gatling;
    [SerializeField] private AudioClip m_specialMusic;

    private const float BLINK_INTERVAL = 0.15f;

    public PowerUpType Type { get { return m_type; } }
    public string PowerupName { get { return m_powerupName; } }

    /// <summary>
    /// Lies on the field for lifeTime seconds, blinking for the last blinkTime of them, then goes.
    /// </summary>
    public void StartBlinking(float blinkTime, float lifeTime)
    {
        StartCoroutine(Blink(blinkTime, lifeTime));
    }

    private IEnumerator Blink(float blinkTime, float lifeTime)
    {
        yield return new WaitForSeconds(Mathf.Max(0, lifeTime - blinkTime));

        for (float time = 0; time < blinkTime; time += BLINK_INTERVAL)
        {
            m_model.SetActive(!m_model.activeSelf);
            yield return new WaitForSeconds(BLINK_INTERVAL);
        }

        Destroy(gameObject);
    }

    public override void Pickup(GameObject picker)
    {
        Player player = picker.GetComponent<Player>();
        if (!player)
            return;

        // A dead player uses the pickup up without its effect, as the power-ups with a class do.
        if (player.GetComponent<Health>().IsAlive)
        {
            switch (m_type)
            {
                case PowerUpType.InstaKill:
                    player.InstaKill();
                    Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireInstakill, 1);
                    break;
                case PowerUpType.Rambo:
                    MountGatling(player);
                    Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireRambo, 1);
                    break;
                case PowerUpType.ExtraLife:
                    player.OnHeal(m_amount);
                    Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireHealth, 1);
                    break;
                case PowerUpType.ExtraBomb:
                    Singleton<GameController>.Instance.PlayerData.AddBomb(m_amount);
                    break;
            }
        }

        Destroy(gameObject);
    }

    private void MountGatling(Player player)
    {
        Gatling gatling = Instantiate(m_gatling, player.transform.position, player.transform.rotation);
        gatling.transform.position = player.transform.position;
        gatling.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);

        player.GetComponent<Movement>().MountGatling(gatling, player.transform.position);

        if (m_specialMusic != null)
        {
            Singleton<AudioMgr>.Instance.PlaySpecialBGM(m_specialMusic);
        }

        // Runs on the player, since this pickup is gone at the end of the frame.
        player.StartCoroutine(RamboTime(player, gatling, m_duration, m_specialMusic != null));
    }

    private static IEnumerator RamboTime(Player player, Gatling gatling, float duration, bool hasMusic)
    {
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.SPECIALSKILL_CANVAS);
        SpecialSkillCanvas canvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SPECIALSKILL_CANVAS) as SpecialSkillCanvas;
        canvas.SpecialSkillPanel(PowerUpType.Rambo, DurationType.Duration);

        // Ends early when the player dies, so the player is never left mounted.
        for (float time = 0; time < duration && player.Health.IsAlive; time += Time.deltaTime)
        {
            canvas.UpdateSpecialSkill(1 - time / duration);
            yield return null;
        }

        player.GetComponent<Movement>().UnMountGatling();
        // Gone already when PowerUpMgr.Reset cleared the power-ups.
        if (gatling != null)
        {
            Destroy(gatling.gameObject);
        }

        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.SPECIALSKILL_CANVAS, true, 0.5f);
        if (hasMusic)
        {
            Singleton<AudioMgr>.Instance.ResumeBGM();
        }
    }
}
