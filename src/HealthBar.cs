/*
 * Mirrors the player's health on a front and a back bar image. Init subscribes to the damage,
 * death and heal events and then fills both bars. Every handler re-reads current and max health
 * from GameController's player instead of using the event's value. Damage bounces the bar, snaps
 * the front fill and drains the back fill after 0.2 s; healing sets the back fill at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField] private Image m_hpBar;
    [SerializeField] private Image m_hpBarBackground;

    private void Awake()
    {
    }

    public void Init(Player player)
    {
        player.Health.Damaged += (sender, args) => { OnDamage(args.damage); };
        // Death reuses the damage path; the value passed is ignored, so both fills simply move to
        // current over max.
        player.Health.Death += () => { OnDamage(1); };
        player.Health.Healed += OnRecoverHealth;

        // Example: 30 of 120 health gives a fill of 0.25 on both bars.
        OnRecoverHealth(player.GetComponent<Health>().Max);
    }

    private void OnRecoverHealth(int value)
    {
        Health health = GameController.Instance.Player.GetComponent<Health>();
        float fillAmt = (float)health.Current / health.Max;

        LeanTween.value(m_hpBar.fillAmount, fillAmt, 0.01f).setOnUpdate((float x) => 
        { 
            m_hpBar.fillAmount = x; 
        });
        m_hpBarBackground.fillAmount = fillAmt;
    }

    private void OnDamage(int value)
    {
        Health health = GameController.Instance.Player.GetComponent<Health>();
        float fillAmt = (float)health.Current / health.Max;

        if (this.gameObject != null)
        {
            BounceObj.Bounce(gameObject, 1.1f, 0.1f);
        }

        LeanTween.value(m_hpBar.fillAmount, fillAmt, 0.01f).setOnUpdate((float x) => { m_hpBar.fillAmount = x; });
        // The slower, delayed back fill leaves a trailing strip that shows how much was just lost.
        LeanTween.value(m_hpBarBackground.fillAmount, fillAmt, 0.5f).setDelay(0.2f).setOnUpdate((float x) => { m_hpBarBackground.fillAmount = x; });
    }
}
