/*
 * Drives the character-select panel: Start builds one scroll-snap slot per entry in CharacterMgr's
 * TikiDataList, shows the 3D avatar of the entry flagged isSelected, and fills the buy and select
 * controls for m_curSelected. Two flags on TikiData matter here: isSelected marks the entry being
 * browsed and isCurrent marks the one in use. OnButtonClick acts on button names. Depending on the
 * name, it equips the browsed entry, opens a purchase prompt whose callback
 * GetPurchasePromptResult spends currency and unlocks the entry, or toggles the description panel.
 * Pressing and releasing the rotate buttons set a direction that Update applies to the avatar and
 * its platform each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
public class CharacterSelectSlider : MenuSliderCanvas
{

    /// <summary>
    /// Entry being browsed. Init overwrites the serialized value with the list entry whose
    /// isSelected is true, and every button-state method reads it.
    /// </summary>
    [SerializeField]
    private TikiData m_curSelected;

    /// <summary>
    /// Filled by CreateButtons in TikiDataList order, so slot i belongs to data entry i.
    /// </summary>
    [SerializeField]
    private List<CharacterUISlot> m_charUIButtons = new List<CharacterUISlot>();

    [SerializeField]
    private GameObject m_characterSlotObj;

    [SerializeField]
    private GameObject m_slotParent;

    [SerializeField]
    private VerticalScrollSnap VSS;

    [Space(10)]
    [Header("Btns")]

    [SerializeField]
    private GameObject m_buyBtn;

    [SerializeField]
    private GameObject m_selectBtn;

    [Space(10)]
    [Header("Select Btn")]

    [SerializeField]
    private TextMeshProUGUI m_selectText;

    [Space(10)]
    [Header("Purchase Btn")]

    [SerializeField]
    private TextMeshProUGUI m_priceText;

    /// <summary>
    /// Indexed by the integer value of PricingType in UpdateCurrentCharBtns, so the element order
    /// must follow the enum.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_priceIcon;

    [Space(10)]
    [Header("Character Description")]

    [SerializeField]
    private GameObject m_charDescPanel;

    [SerializeField]
    private Image m_charSelectImg;

    [SerializeField]
    private TextMeshProUGUI m_tikiNameText;

    [SerializeField]
    private TextMeshProUGUI m_tikiSkillText;

    [SerializeField]
    private TextMeshProUGUI m_tikiDescText;


    [Header("Prefabs")]

    [SerializeField]
    private List<GameObject> m_avatarObj = new List<GameObject>();

    [SerializeField]
    private Transform objParentTransform;

    [SerializeField]
    private Transform objPlatformTrans;

    private enum AvatarRotateDir
    {
        Left = 0,
        Right = 1
    }

    private bool isRotatingAvatar;

    /// <summary>
    /// Degrees per second around Y; at 150, holding a rotate button for 2 seconds turns the avatar
    /// 300 degrees.
    /// </summary>
    private float rotateSpeed = 150.0f;

    /// <summary>
    /// Sign of the rotation, set by SetRotateAvatar: +1 for Left, -1 for Right.
    /// </summary>
    private float rotateDir;

    [SerializeField]
    private ParticleSystem m_characterFX;

    [SerializeField]
    private Transform m_objFXTransform;

    private void Start()
    {
        // Init builds the slots before HideDescription closes the info panel, so the panel starts
        // hidden whatever its state in the scene.
        Init();
        HideDescription();
    }

    private void Init()
    {

        // One slot per data entry, added to the snap in list order so page indices match data
        // indices.
        for(int i = 0; i < Singleton<CharacterMgr>.Instance.TikiDataList.Count; ++i)
        {
            CreateButtons(Singleton<CharacterMgr>.Instance.TikiDataList[i]);
        }

        // Runs before m_curSelected is read from the list, because it works from the isSelected
        // flags directly.
        Refresh3DObj();

        // The lambda reads m_curSelected when it fires half a second later, so it sees the value
        // assigned below rather than the serialized one.
        LeanTween.delayedCall(gameObject, 0.5f, () =>
        {
            // Delayed so the snap has its children laid out before jumping to the selected one's page.
            VSS.ChangePage(Singleton<CharacterMgr>.Instance.TikiDataList.IndexOf(m_curSelected));
        });

        // The first entry with isSelected true becomes the browsed one, and its buttons are filled
        // right after.
        m_curSelected = Singleton<CharacterMgr>.Instance.TikiDataList.Find(x => x.isSelected == true);

        UpdateCurrentCharBtns();
    }

    GameObject CreateButtons(TikiData tikiData)
    {
        // Each slot is parented to m_slotParent and reset to zero local offset and unit scale
        // before the snap takes it as a page.
        var slotObj = Instantiate(m_characterSlotObj);
        slotObj.transform.SetParent(m_slotParent.transform);
        slotObj.transform.localPosition = Vector3.zero;
        slotObj.transform.localScale = Vector3.one;
        // Availability drives both the icon state and whether the slot accepts input.
        slotObj.GetComponent<CharacterUISlot>().SetIcon(tikiData.spriteIcon, tikiData.isAvailable);
        slotObj.GetComponent<CharacterUISlot>().SetSelected(tikiData);
        slotObj.GetComponent<CharacterUISlot>().SetUnlock(tikiData.isUnlocked);
        slotObj.GetComponent<CharacterUISlot>().IsInteractable = tikiData.isAvailable;
        VSS.AddChild(slotObj);
        m_charUIButtons.Add(slotObj.GetComponent<CharacterUISlot>());
        return slotObj;
    }

    public void ResetCurrent()
    {
        // Clears isCurrent on every entry; OnButtonClick calls this before flagging the newly
        // equipped entry, so one entry stays current.
        Singleton<CharacterMgr>.Instance.TikiDataList.ForEach(x => x.isCurrent = false);
    }

    public void ResetSelected()
    {
        Singleton<CharacterMgr>.Instance.TikiDataList.ForEach(x => x.isSelected = false);
    }

    /// <summary>
    /// Makes tikiData the only entry with isSelected set and refreshes the buy and select controls
    /// for it. The 3D avatar does not change until RefreshAll runs.
    /// </summary>
    public void CurrentSelected(TikiData tikiData)
    {
        ResetSelected();

        // Matches with ==, so tikiData should be an entry of TikiDataList.
        var selected = Singleton<CharacterMgr>.Instance.TikiDataList.Find(x => x == tikiData);

        selected.isSelected = true;

        m_curSelected = selected;

        UpdateCurrentCharBtns();
    }

    /// <summary>
    /// Rebuilds the price text, the currency icon and both buttons from m_curSelected's flags;
    /// callers run it after changing those flags.
    /// </summary>
    public void UpdateCurrentCharBtns()
    {
        m_priceText.text = m_curSelected.price.ToString();

        m_priceIcon.ForEach(x => x.SetActive(false));
        // Example: a priceType with integer value 1 activates m_priceIcon[1] after all icons are
        // hidden.
        m_priceIcon[(int)m_curSelected.priceType].SetActive(true);

        // An entry already in use shows "Selected" with the button disabled, so it cannot be
        // equipped again.
        if (m_curSelected.isCurrent)
        {
            m_selectText.text = "Selected";
            m_selectBtn.GetComponent<Button>().interactable = false;
            m_selectBtn.GetComponent<MButton>().IsInteractable = false;
        }
        else
        {
            m_selectText.text = "Select";
            m_selectBtn.GetComponent<Button>().interactable = true;
            m_selectBtn.GetComponent<MButton>().IsInteractable = true;
        }


        // Locked entries show only the buy button, and unlocked ones only the select button.
        if (m_curSelected.isUnlocked)
        {
            m_buyBtn.SetActive(false);
            m_selectBtn.SetActive(true);
        }
        else
        {
            m_buyBtn.SetActive(true);
            m_selectBtn.SetActive(false);
        }

        // For a locked but unavailable entry, the buy button stays visible but cannot be clicked.
        if (!m_curSelected.isAvailable)
        {
            m_buyBtn.GetComponent<Button>().interactable = false;
            m_buyBtn.GetComponent<MButton>().IsInteractable = false;
        }
        else
        {
            m_buyBtn.GetComponent<Button>().interactable = true;
            m_buyBtn.GetComponent<MButton>().IsInteractable = true;
        }
    }

    /// <summary>
    /// Refreshes every slot first and then the 3D avatar.
    /// </summary>
    public void RefreshAll()
    {
        RefreshAllButtons();
        Refresh3DObj();
    }

    void RefreshAllButtons()
    {
        m_charUIButtons.ForEach(x => x.RefreshButtons());
    }

    /// <summary>
    /// Clears the rotation first, then walks the data list, showing the selected entry's avatar and
    /// hiding the others.
    /// </summary>
    void Refresh3DObj()
    {
        ResetRotate();
        for (int i = 0; i < Singleton<CharacterMgr>.Instance.TikiDataList.Count; ++i)
        {
            if(Singleton<CharacterMgr>.Instance.TikiDataList[i].isSelected)
            {
                // The effect is spawned only when the avatar goes from hidden to shown, so a
                // refresh with the same selection adds no effect.
                if(!m_avatarObj[i].activeSelf)
                {
                    m_avatarObj[i].SetActive(true);
                    GameObject fx = Instantiate(m_characterFX.gameObject, m_objFXTransform.position, Quaternion.identity);
                    // The spawned effect object is destroyed after one second.
                    Destroy(fx, 1);
                }
                    
            }
            else
            {
                m_avatarObj[i].SetActive(false);
            }
                
        }
    }

    private void HideDescription()
    {
        m_charDescPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the panel rather than forcing it open, then fills it from tikiData in either case.
    /// </summary>
    private void ShowDescription(TikiData tikiData)
    {
        if (m_charDescPanel.gameObject.activeSelf)
            m_charDescPanel.gameObject.SetActive(false);
        else
            m_charDescPanel.gameObject.SetActive(true);

        m_charSelectImg.sprite = tikiData.spriteIcon;
        m_tikiNameText.text = tikiData.name;
        m_tikiSkillText.text = tikiData.skillDesc;
        m_tikiDescText.text = tikiData.desc;
    }

    /// <summary>
    /// Returns true only when the browsed entry is locked and its currency allows the purchase, and
    /// shows a message for each refusal. Example: with 120 coins and amountNeeded 100 the coin case
    /// returns true; with 80 it shows the coins message and returns false. Entries priced in Money
    /// pass with no balance check.
    /// </summary>
    private bool CheckIfCanUnlockCharacter(float amountNeeded)
    {
        if(m_curSelected.isUnlocked)
        {
            Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Character already unlocked");
            return false;
        }

        switch(m_curSelected.priceType)
        {
            case PricingType.Coin:

                float coinBalance = Singleton<GameController>.Instance.PlayerData.TotalCoins;
                if (coinBalance >= amountNeeded)
                {
                    return true;
                }
                else if (coinBalance < amountNeeded)
                {
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Not enough coins");
                    return false;
                }

                break;

            case PricingType.Gem:
                float gemBalance = Singleton<GameController>.Instance.PlayerData.TotalGems;
                if (gemBalance >= amountNeeded)
                {
                    return true;
                }
                else if (gemBalance < amountNeeded)
                {
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Not enough gems");
                    return false;
                }
                break;

            case PricingType.Money:
                return true;
        }

        // Reached for a priceType that has no case above.
        Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Purchase failed");

        return false;
    }

    /// <summary>
    /// Callback of the confirmation prompt opened from OnButtonClick; result is true when the
    /// player confirms.
    /// </summary>
    private void GetPurchasePromptResult(bool result)
    {
        if (result)
        {
            switch (m_curSelected.priceType)
            {
                case PricingType.Coin:
                    // The charge and the unlock both act on m_curSelected as it is when the player
                    // answers the prompt.
                    Singleton<GameController>.Instance.PlayerData.ReduceCoins(m_curSelected.price);
                    m_curSelected.isUnlocked = true;
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(m_curSelected.name + " unlocked");
                    break;
                case PricingType.Gem:
                    Singleton<GameController>.Instance.PlayerData.ReduceGems(m_curSelected.price);
                    m_curSelected.isUnlocked = true;
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(m_curSelected.name + " unlocked");
                    break;
                // Entries priced in Money show a message and stay locked.
                case PricingType.Money:
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Google play billing disabled");
                    break;
            }

            // Redraws the browsed entry's controls and all slots so that an unlock shows at once.
            UpdateCurrentCharBtns();
            RefreshAllButtons();
        }
        else
        {
            Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Purchase cancelled");
        }


    }

    /// <summary>
    /// Names are matched with Contains, so one click can satisfy several branches.
    /// </summary>
    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        // Equipping needs an unlocked entry. The flags are set first so that CharacterMgr and
        // GameController read the new current entry.
        if (name.Contains("SelectBtn") && m_curSelected.isUnlocked)
        {
            ResetCurrent();
            m_curSelected.isCurrent = true;
            Singleton<CharacterMgr>.Instance.UpdateSelectedTiki(m_curSelected);
            Singleton<GameController>.Instance.CreateCharacter(Singleton<CharacterMgr>.Instance.GetCurrentTiki);
            RefreshAllButtons();
            UpdateCurrentCharBtns();
        }


        // Because of short-circuit evaluation, CheckIfCanUnlockCharacter runs only for names
        // containing BuyBtn, so its refusal messages appear only on buy clicks.
        if (name.Contains("BuyBtn") && CheckIfCanUnlockCharacter(m_curSelected.price))
        {
            ShopCanvas sCanvas = (Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SHOP_CANVAS) as ShopCanvas);
            // The prompt's currency sprite is looked up on the shop canvas by the enum value's
            // name.
            Sprite itemSprite = sCanvas.GetComponent<ShopHolder>().GetPriceSprite(m_curSelected.priceType.ToString());
            Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Are you sure to purchase this character?", m_curSelected.price.ToString(), itemSprite, GetPurchasePromptResult);
        }

        if(name.Contains("InfoBtn"))
        {
            ShowDescription(m_curSelected);
        }

        // A name containing CloseInfoBtn also contains InfoBtn, so the branch above toggles the
        // panel first; this call then leaves it hidden either way.
        if(name.Contains("CloseInfoBtn"))
        {
            HideDescription();
        }
    }

    /// <summary>
    /// Does not call the base method, so pressing a rotate button logs nothing and plays no button
    /// sound.
    /// </summary>
    public override void OnButtonPressed(string name)
    {
        if(name.Contains("RotateRight"))
        {
            SetRotateAvatar(AvatarRotateDir.Right);
        }

        if(name.Contains("RotateLeft"))
        {
            SetRotateAvatar(AvatarRotateDir.Left);
        }

    }

    /// <summary>
    /// Releasing either rotate button stops the rotation, and the angle reached is kept.
    /// </summary>
    public override void OnButtonReleased(string name)
    {
        if(name.Contains("RotateRight"))
        {
            StopRotate();
        }

        if (name.Contains("RotateLeft"))
        {
            StopRotate();
        }
    }

    void Update()
    {
        if (isRotatingAvatar)
        {
            // The avatar parent and its platform turn by the same amount, scaled by frame time so
            // the speed does not depend on frame rate.
            objParentTransform.transform.Rotate(new Vector3(0, rotateSpeed, 0) * rotateDir * Time.deltaTime);
            objPlatformTrans.transform.Rotate(new Vector3(0, rotateSpeed, 0) * rotateDir * Time.deltaTime);
        }
    }

    void SetRotateAvatar(AvatarRotateDir dir)
    {
        // Left maps to +1 and Right to -1 around the Y axis.
        rotateDir = dir == AvatarRotateDir.Left ? 1 : -1;
        isRotatingAvatar = true;
    }

    void ResetRotate()
    {
        // Resets the avatar parent to zero rotation and stops any ongoing rotation.
        objParentTransform.transform.rotation = Quaternion.Euler(Vector3.zero);
        isRotatingAvatar = false;
    }

    void StopRotate()
    {
        isRotatingAvatar = false;
    }

}
