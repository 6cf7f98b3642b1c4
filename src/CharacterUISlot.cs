/*
 * A character slot button that shows its icon, its lock state and frames for the selected and
 * current hero, all driven by a TikiData record. When it is clicked it reports that record to the
 * CharacterSelectSlider higher up the hierarchy and asks the slider to refresh every slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class CharacterUISlot : MButton
{
    public int ButtonIndex { get; set; }

    [SerializeField] private Image m_buttonIcon;
    [SerializeField] private Image m_selectedFrame;
    [SerializeField] private Image m_curHeroSelect;
    [SerializeField] private Image m_lockImg;
    [SerializeField] private Sprite m_lockSprite, m_unlockSprite, m_wipSprite;

    private TikiData m_tikiData;

    /// <summary>
    /// Sets only the lock sprite. RefreshButtons sets the same sprite again from the stored record.
    /// </summary>
    public void SetUnlock(bool isUnlocked)
    {

        if (!isUnlocked)
        {
            m_lockImg.sprite = m_lockSprite;
        }
        else
        {
            m_lockImg.sprite = m_unlockSprite;
        }
    }

    /// <summary>
    /// When the character is not available, the slot shows the work-in-progress sprite and ignores
    /// the sprite passed in.
    /// </summary>
    public void SetIcon(Sprite sprite, bool isAvalable)
    {
        if (isAvalable)
        {
            m_buttonIcon.sprite = sprite;
        }
        else
        {
            m_buttonIcon.sprite = m_wipSprite;
        }
    }

    /// <summary>
    /// The stored record has to be assigned here before RefreshButtons or a click reads it.
    /// </summary>
    public void SetSelected(TikiData tikiData)
    {
        m_tikiData = tikiData;
        RefreshButtons();
    }

    /// <summary>
    /// Redraws both frames and the lock sprite from the record's isSelected, isCurrent and
    /// isUnlocked flags.
    /// </summary>
    public void RefreshButtons()
    {
        if (m_tikiData.isSelected)
        {
            m_selectedFrame.gameObject.SetActive(true);
        }
        else
        {
            m_selectedFrame.gameObject.SetActive(false);
        }

        if (m_tikiData.isCurrent)
        {
            m_curHeroSelect.gameObject.SetActive(true);
        }
        else
        {
            m_curHeroSelect.gameObject.SetActive(false);
        }

        if (!m_tikiData.isUnlocked)
        {
            m_lockImg.sprite = m_lockSprite;
        }
        else
        {
            m_lockImg.sprite = m_unlockSprite;
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        // The base click handler runs even when the slot is not interactable, and only the
        // selection logic below is skipped.
        if (!isInteractable) return;

        // Refreshing after the selection lets every slot redraw its frames from the updated
        // records.
        GetComponentInParent<CharacterSelectSlider>().CurrentSelected(m_tikiData);
        GetComponentInParent<CharacterSelectSlider>().RefreshAll();
    }
}
