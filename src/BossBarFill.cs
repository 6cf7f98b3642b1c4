/*
 * Tracks one ten-point segment of a boss health bar: UpdateHP subtracts damage, sets the front
 * fill at once, tweens the back fill after a delay, and reports how much damage spilled past an
 * emptied segment.
 */
using UnityEngine.UI;
using UnityEngine;

public class BossBarFill : MonoBehaviour
{
    [SerializeField] private Image imgBGFill;
    public Image imgFill;

    private bool m_isUsed = true;
    public bool IsUsed { get => m_isUsed; }

    private int curHP = 10;
    public int RemainingHPBar { get => curHP; }

    public int UpdateHP(int totalDamage, float delay)
    {
        curHP -= totalDamage;

        imgFill.fillAmount = (float)curHP / 10;

        // Cancelling first stops an earlier back-fill tween from overwriting this one when hits
        // arrive in quick succession.
        LeanTween.cancel(imgBGFill.gameObject);
        LeanTween.value(imgBGFill.gameObject, imgBGFill.fillAmount, (float)curHP / 10, 0.5f).setDelay(0.2f + delay).setOnUpdate((float x) =>
        {
            imgBGFill.fillAmount = x;
        });

        if (curHP > 0)
        {
            m_isUsed = true;
            return 0;
        }
        else
        {
            m_isUsed = false;
            // Example: curHP 3 and 5 damage leave curHP at -2, so 2 is returned as overflow.
            return Mathf.Abs(curHP);
        }
    }
}
