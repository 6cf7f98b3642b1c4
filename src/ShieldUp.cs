using UnityEngine;

/// <summary>
/// Shield power-up: grants a timed ShieldEffect and spawns a barrier object that follows the
/// picker.
/// </summary>
public class ShieldUp : PowerUp
{
    [SerializeField] private float m_skillDuration;
    [SerializeField] private GameObject m_barrierObj;
    [SerializeField] private AudioClip m_musicSpecialSkill;
    private bool isInit;

    /// <summary>
    /// The rotation trigger is fired on the first Update rather than in Awake, once per instance.
    /// </summary>
    private void Update()
    {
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
            // Picking this up while the totem is dead does nothing and leaves the pickup in place,
            // because the method returns before the Destroy below.
            if (!Singleton<EnemySpawner>.Instance.GetTotem.IsAlive) return;
            if (player.GetComponent<Health>().IsAlive)
            {
                if (m_skillDuration > 0)
                {
                    Singleton<AudioMgr>.Instance.PlaySpecialBGM(m_musicSpecialSkill);
                }
                else
                {
                    Singleton<AudioMgr>.Instance.PlaySFX(m_musicSpecialSkill);
                }

                // Any other active BuffStats buff is cleared before the shield starts, so only one of
                // these buffs runs at a time.
                if(picker.GetComponent<BuffStats>() && !picker.GetComponent<ShieldEffect>())
                {
                    picker.GetComponent<BuffStats>().RemoveBuff();
                }

                // The effect component is added once and reused afterwards, so a second pickup
                // restarts the existing timer instead of stacking.
                if (!picker.GetComponent<ShieldEffect>())
                {
                    picker.AddComponent<ShieldEffect>().StartBuff(m_skillDuration);
                }
                else
                {
                    // The running shield's barrier makes way for the new one.
                    player.RemoveBarrier();
                    picker.GetComponent<ShieldEffect>().StartBuff(m_skillDuration);
                }
                
                GameObject barrier = Instantiate(m_barrierObj);
                barrier.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
                barrier.GetComponent<ShieldObj>().Target = picker.transform;
                // A blink still running is stopped first, so its end cannot take the barrier's
                // invulnerability away; every blink object is then forced visible.
                player.StopInvulnerablePhase();
                player.OnBarrier(barrier);

                foreach (GameObject go in player.ToBlink)
                {
                    go.SetActive(true);
                }

                Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireBarrier, 1);
            }

            // The pickup is destroyed even when the player is dead, so a dead player still uses it
            // up.
            Destroy(gameObject);
        }
    }
}
