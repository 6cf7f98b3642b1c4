using UnityEngine;
using DG.Tweening;

public class Tikiments : PowerUp
{
    [SerializeField] private AudioClip m_musicSpecialSkill;
    [SerializeField] private AudioClip m_sfx_tikiments;
    public float m_skillDuration;
    private bool isInit;
    
    [SerializeField] private GameObject tikiMentsObj;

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
            if (player.GetComponent<Health>().IsAlive)
            {
                Singleton<AudioMgr>.Instance.PlaySFX(m_sfx_tikiments);
                // The music waits 0.5 s, after the pickup SFX, and is tied to this object, which
                // is destroyed later, at the 1 s mark.
                LeanTween.delayedCall(gameObject, 0.5f, () =>
                {
                    if (m_skillDuration > 0)
                    {
                        Singleton<AudioMgr>.Instance.PlaySpecialBGM(m_musicSpecialSkill);
                    }
                    else
                    {
                        Singleton<AudioMgr>.Instance.PlaySFX(m_musicSpecialSkill);
                    }
                });

                // Allies appear at the current tile's player spawn point, not where the pickup was
                // collected.
                GameObject tikiment = Instantiate(tikiMentsObj, Singleton<TileMgr>.Instance.CurrentTile.GetPoints().PlayerSpawnPoint.position, Quaternion.identity);
                tikiment.GetComponent<TikimentsAI>().Duration = m_skillDuration;
                tikiment.transform.SetParent(Singleton<PowerUpMgr>.Instance.PowerUpParent);
                // The collider is removed and the model hidden at once, so the object can't be
                // picked up again during its 1 s delayed destroy.
                Destroy(GetComponent<Collider>());
                m_model.SetActive(false);

                Singleton<AchievementMgr>.Instance.UpdateAcquireAchievementProgress(AchievementType.AcquireTikiment, 1);
            }

            // The delayed destroy lets the delayed music call run before the object goes away.
            Destroy(gameObject, 1f);
        }
    }
}
