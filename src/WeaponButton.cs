/*
 * A selection button for one weapon. It swaps its icon between the active and inactive sprites of
 * its WeaponDataIcon, shows or hides an ammo counter, and toggles a tutorial image. Presses go
 * straight to MSelectionButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponButton : MSelectionButton
{
    [SerializeField]
    private WeaponDataIcon m_weaponData;

    [SerializeField]
    private Image m_icon;

    [SerializeField]
    private Text m_weaponAmmoText;

    [Space(20)]
    [Header("Tutorial")]
    [SerializeField]
    private GameObject m_tutorialImage;

    public void UpdateAmmoText(int ammoLeft)
    {
        // A button with no ammo text assigned ignores updates.
        if (m_weaponAmmoText == null)
        {
            return;
        }

        // Values of -1 or below hide the counter; 0 and above are shown as numbers, so 0 still
        // displays.
        if (ammoLeft <= -1)
        {
            m_weaponAmmoText.gameObject.SetActive(false);
        }
        else
        {
            m_weaponAmmoText.gameObject.SetActive(true);
            m_weaponAmmoText.text = ammoLeft.ToString();
        }
    }

    public void EnableTutorialImage(bool state)
    {
        m_tutorialImage.SetActive(state);
    }

    public void SetIcon(bool state)
    {
        if (state)
        {
            m_icon.sprite = m_weaponData.active;
        }
        else
        {
            m_icon.sprite = m_weaponData.inactive;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
    }
}
