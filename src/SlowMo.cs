/*
 * A power-up that starts slow motion on the player who picks it up. Update fires the model's
 * rotation animation once. Pickup plays sounds, replaces any other buff with a SlowMoEffect (or
 * restarts the current one) for m_skillDuration, records achievement progress and destroys the
 * power-up.
 */
using UnityEngine;

public class SlowMo : PowerUp
{
    [SerializeField] private AudioClip m_musicSpecialSkill;
    [SerializeField] private AudioClip m_sfx_slowmo;
    public float m_skillDuration;
    private bool isInit;

    private void Update()
    {
        // Runs once, on the first Update, since the flag is never reset.
        if (!isInit)
        {
            isInit = true;
            m_model.GetComponent<Animator>().SetTrigger("StartRotation");
        }
    }

    public override void Pickup(GameObject picker)
    {
        Player player = picker.GetComponent<Player>();

        if (player)
        {
            if (player.GetComponent<Health>().IsAlive)
            {
                Singleton<AudioMgr>.Instance.PlaySFX(m_sfx_slowmo);

                // A positive duration plays the clip as special BGM; zero or less plays it as an
                // SFX.
                if (m_skillDuration > 0)
                {
                    Singleton<AudioMgr>.Instance.PlaySpecialBGM(m_musicSpecialSkill, true);
                }
                else
                {
                    Singleton<AudioMgr>.Instance.PlaySFX(m_musicSpecialSkill);
                }
                

                // Clears any other running buff first, so slow motion replaces it instead of
                // running alongside it; a running slow motion is restarted below.
                if (picker.GetComponent<BuffStats>() && !picker.GetComponent<SlowMoEffect>())
                {
                    picker.GetComponent<BuffStats>().RemoveBuff();
                }

                if (!picker.GetComponent<SlowMoEffect>())
                {
                    picker.AddComponent<SlowMoEffect>().StartBuff(m_skillDuration);
                }
                else
                {
                    picker.GetComponent<SlowMoEffect>().StartBuff(m_skillDuration);
                }

                Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireSlowmo, 1);
            }

            // Destroyed for any Player pickup, even when the player is dead and gets no effect.
            Destroy(gameObject);
        }
    }
}
