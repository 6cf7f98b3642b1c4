using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One finished achievement on the game-over results board: its description and its reward.
/// </summary>
public class AchievementSlot : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text m_descriptionText;
    [SerializeField] private TMPro.TMP_Text m_rewardAmountText;
    [SerializeField] private Image m_rewardImage;
    /// <summary>
    /// One sprite per RewardType, in its order: coin, then gem.
    /// </summary>
    [SerializeField] private Sprite[] m_rewardSprites;

    public void SetDetails(string description, RewardType rewardType, float amount)
    {
        m_descriptionText.text = description;
        m_rewardAmountText.text = "+" + amount;

        if (m_rewardSprites != null && (int)rewardType < m_rewardSprites.Length)
        {
            m_rewardImage.sprite = m_rewardSprites[(int)rewardType];
        }
    }
}
