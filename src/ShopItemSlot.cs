/*
 * One purchasable entry in the shop list. Init fills the labels and images from a ShopItemData and
 * from the shop canvas's ShopHolder. It greys the slot out through DisableButton when the item is
 * already owned or its resource is full. A click, after the base MButton forwarding, checks that
 * the player can pay and asks for confirmation. It then deducts coins or gems, or starts a
 * real-money purchase through ShopMgr, and GiveItemReward grants the item and saves. Init must run
 * before any click, since every later step reads m_shopItemData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItemSlot : MButton 
{
    [SerializeField] private TextMeshProUGUI m_nameText = null;
    [SerializeField] private TextMeshProUGUI m_descriptionText = null;
    [SerializeField] private TextMeshProUGUI m_priceText = null;
    /// <summary>
    /// Index 0 colours coin and money prices, index 1 every other pricing type.
    /// </summary>
    [SerializeField] private Color[] m_priceTextColors = null;
    /// <summary>
    /// Slots 0 to 3 are read by GetPowerUpSprite.
    /// </summary>
    [SerializeField] private Sprite[] m_powerUpSprites = null;
    /// <summary>
    /// Must carry a TextMeshProUGUI, since DisableButton relabels it for replenish items.
    /// </summary>
    [SerializeField] private GameObject m_purchasedText = null;
    [SerializeField] private GameObject m_lockedImage = null;
    [SerializeField] private GameObject m_unlockedImage = null;
    [SerializeField] private Button m_infoBtn = null;
    [SerializeField] private Image m_categoryImage = null;
    [SerializeField] private Image m_priceImage = null;
    [SerializeField] private Image m_itemImage = null;
    [SerializeField] private Transform m_closeBtnTransform = null;

    /// <summary>
    /// Set only by Init; every purchase and reward step reads it, so Init must come first.
    /// </summary>
    private ShopItemData m_shopItemData;

    public Transform CloseBtnTransform { get { return m_closeBtnTransform; } }

    public ShopItemData CurrentItemData { get { return m_shopItemData; } }

    public void Init(ShopItemData item)
    {
        m_shopItemData = item;

        m_nameText.text = item.name;

        if(m_shopItemData.pricingType == PricingType.Coin || m_shopItemData.pricingType == PricingType.Money)
        {
            m_priceText.color = m_priceTextColors[0];
        }
        else
        {
            m_priceText.color = m_priceTextColors[1];
        }

        // Without a store controller, and for items with no productId, the raw numeric price is
        // shown; otherwise the store's localized string is used.
        if (Singleton<ShopMgr>.Instance.StoreController != null)
        {
            if(string.IsNullOrEmpty(item.productId))
            {
                m_priceText.text = item.price.ToString();
            }
            else
            {
                string priceString = Singleton<ShopMgr>.Instance.StoreController.products.WithID(item.productId).metadata.localizedPriceString;

                // The first character is replaced with a space, e.g. "$0.99" becomes " 0.99"; an
                // empty price string would make the index throw.
                var tempArray = priceString.ToCharArray();
                tempArray[0] = ' ';
                m_priceText.text = TMPro.TMPro_ExtensionMethods.ArrayToString(tempArray);
            }
        }
        else
        {
            m_priceText.text = item.price.ToString();
        }

        // The as-cast gives null if the registered SHOP_CANVAS is not a ShopCanvas; the sprites
        // come from a ShopHolder on it.
        ShopCanvas shopCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SHOP_CANVAS) as ShopCanvas;
        // Sprites are keyed by enum names, e.g. pricing type Gem looks up "Gem", while the item
        // picture is keyed by the item name.
        m_priceImage.sprite = shopCanvas.GetComponent<ShopHolder>().GetPriceSprite(item.pricingType.ToString());
        m_itemImage.sprite = shopCanvas.GetComponent<ShopHolder>().GetBodySprite(item.name);

        // GameItem and Remove items get no category badge; Init never disables the image, so it
        // keeps its prefab state.
        if (item.shopItemCategory != ShopItemCategory.GameItem && item.shopItemCategory != ShopItemCategory.Remove)
        {
            m_categoryImage.enabled = true;
            m_categoryImage.sprite = shopCanvas.GetComponent<ShopHolder>().GetCategorySprite(item.shopItemCategory.ToString());
        }

        // These checks grey the slot out when buying would change nothing: energy or bombs already
        // at maximum, ads already off, or HasAllSS returning true.
        if(m_shopItemData.shopItemType == ShopItemType.ReplenishAp && Singleton<TestTimeManager>.Instance.CurrentEnergy >= Singleton<TestTimeManager>.Instance.MaxEnergy)
        {
            DisableButton();
        }

        // The bomb cap comes from PlayerData, while the current count comes from save data.
        if (m_shopItemData.shopItemType == ShopItemType.ReplenishBomb && Singleton<TestDataMgr>.Instance.SaveData.m_bombs >= Singleton<GameController>.Instance.PlayerData.MaxBombCount)
        {
            DisableButton();
        }

        if (m_shopItemData.shopItemType == ShopItemType.RemoveAds && Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled)
        {
            DisableButton();
        }

        if(m_shopItemData.shopItemType == ShopItemType.UnlockAllSS && Singleton<PowerUpMgr>.Instance.HasAllSS())
        {
            DisableButton();
        }

        // The four unlock types repeat one pattern: show the description, then grey out if the
        // power-up is already unlocked, else show the lock and wire the info button to a prompt.
        if (m_shopItemData.shopItemType == ShopItemType.UnlockRambo)
        {
            m_descriptionText.text = m_shopItemData.description;

            if(Singleton<PowerUpMgr>.Instance.IsPowerUpUnlocked(PowerUpType.Rambo))
            {
                DisableButton();
            }
            else
            {
                m_lockedImage.SetActive(true);
                m_infoBtn.gameObject.SetActive(true);
                // Clearing listeners first leaves a single handler when Init runs again on the
                // same slot.
                m_infoBtn.onClick.RemoveAllListeners();
                m_infoBtn.onClick.AddListener(() => 
                {
                    // The prompt shows the power-up sprite beside the item image, with the current
                    // name and price text.
                    Singleton<MenuMgr>.Instance.ShowPowerUpInfoPrompt(m_shopItemData.description, GetPowerUpSprite(), m_itemImage.sprite, // power up
                            m_nameText.text, m_priceImage.sprite, m_priceText.text);
                });
            }
        }

        if (m_shopItemData.shopItemType == ShopItemType.UnlockInstakill)
        {
            m_descriptionText.text = m_shopItemData.description;

            if (Singleton<PowerUpMgr>.Instance.IsPowerUpUnlocked(PowerUpType.InstaKill))
            {
                DisableButton();
            }
            else
            {
                m_lockedImage.SetActive(true);
                m_infoBtn.gameObject.SetActive(true);
                m_infoBtn.onClick.RemoveAllListeners();
                m_infoBtn.onClick.AddListener(() =>
                {
                    Singleton<MenuMgr>.Instance.ShowPowerUpInfoPrompt(m_shopItemData.description, GetPowerUpSprite(), m_itemImage.sprite, // power up
                            m_nameText.text, m_priceImage.sprite, m_priceText.text);
                });
            }
        }

        if (m_shopItemData.shopItemType == ShopItemType.UnlockSlomo)
        {
            m_descriptionText.text = m_shopItemData.description;

            if (Singleton<PowerUpMgr>.Instance.IsPowerUpUnlocked(PowerUpType.SloMo))
            {
                DisableButton();
            }
            else
            {
                m_lockedImage.SetActive(true);
                m_infoBtn.gameObject.SetActive(true);
                m_infoBtn.onClick.RemoveAllListeners();
                m_infoBtn.onClick.AddListener(() =>
                {
                    Singleton<MenuMgr>.Instance.ShowPowerUpInfoPrompt(m_shopItemData.description, GetPowerUpSprite(), m_itemImage.sprite, // power up
                            m_nameText.text, m_priceImage.sprite, m_priceText.text);
                });
            }
        }

        if (m_shopItemData.shopItemType == ShopItemType.UnlockTikiments)
        {
            m_descriptionText.text = m_shopItemData.description;

            if (Singleton<PowerUpMgr>.Instance.IsPowerUpUnlocked(PowerUpType.Tikiments))
            {
                DisableButton();
            }
            else
            {
                m_lockedImage.SetActive(true);
                m_infoBtn.gameObject.SetActive(true);
                m_infoBtn.onClick.RemoveAllListeners();
                m_infoBtn.onClick.AddListener(() =>
                {
                    Singleton<MenuMgr>.Instance.ShowPowerUpInfoPrompt(m_shopItemData.description, GetPowerUpSprite(), m_itemImage.sprite, // power up
                            m_nameText.text, m_priceImage.sprite, m_priceText.text);
                });
            }
        }
    }

    /// <summary>
    /// Puts the slot in its owned or maxed-out state. SS items swap the lock image for the unlocked
    /// one. The price text and image are hidden and the purchased text is shown. Needs a Button on
    /// the same object.
    /// </summary>
    private void DisableButton()
    {
        if (m_shopItemData.shopItemCategory == ShopItemCategory.SS)
        {
            m_unlockedImage.SetActive(true);
            m_lockedImage.SetActive(false);
        }

        // Replenish items keep their name colour and get a MAX label; every other item greys its
        // name and keeps the prefab's purchased text.
        if (m_shopItemData.shopItemType != ShopItemType.ReplenishAp && m_shopItemData.shopItemType != ShopItemType.ReplenishBomb)
        {
            m_nameText.color = Color.gray;
        }
        else
        {
            if(m_shopItemData.shopItemType == ShopItemType.ReplenishAp)
            {
                m_purchasedText.GetComponent<TextMeshProUGUI>().text = "MAX ENERGY";
            }
            else if (m_shopItemData.shopItemType == ShopItemType.ReplenishBomb)
            {
                m_purchasedText.GetComponent<TextMeshProUGUI>().text = "MAX BOMB";
            }
        }

        m_priceText.gameObject.SetActive(false);
        m_purchasedText.SetActive(true);
        m_priceImage.gameObject.SetActive(false);

        m_itemImage.color = Color.gray;
        // Turning off both the Button and isInteractable makes the MButton handlers and
        // OnPointerClick ignore later presses.
        GetComponent<Button>().interactable = false;
        isInteractable = false;
    }

    /// <summary>
    /// Coin and gem prices compare the player's total with the price. For example, 40 coins against
    /// a price of 50 shows "Not enough coins" and returns false, while 50 passes. Money always
    /// passes here, as payment happens through ShopMgr; any other pricing type ends in "Purchase
    /// failed".
    /// </summary>
    private bool CheckIfCanBuyItem()
    {
        switch(m_shopItemData.pricingType)
        {
            case PricingType.Coin:
                float coins = Singleton<GameController>.Instance.PlayerData.TotalCoins;
                if (coins >= m_shopItemData.price)
                {
                    return true;
                }
                else if (coins < m_shopItemData.price)
                {
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Not enough coins");
                    return false;
                }
                break;

            case PricingType.Gem:
                float gems = Singleton<GameController>.Instance.PlayerData.TotalGems;
                if (gems >= m_shopItemData.price)
                {
                    return true;
                }
                else if (gems < m_shopItemData.price)
                {
                    Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Not enough gems");
                    return false;
                }
                break;

            case PricingType.Money:
                return true;
        }

        Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Purchase failed");
        return false;
    }

    /// <summary>
    /// The confirmation shows the displayed price text and the pricing sprite; the user's yes or no
    /// comes back through PurchaseResult.
    /// </summary>
    private void ShowPurchasePrompt()
    {
        ShopCanvas shopCanvas = Singleton<MenuMgr>.Instance.GetCanvas(MenuCanvasType.SHOP_CANVAS) as ShopCanvas;

        Singleton<MenuMgr>.Instance.ShowNotificationPrompt("Are you sure to purchase this item?", m_priceText.text, 
            shopCanvas.GetComponent<ShopHolder>().GetPriceSprite(m_shopItemData.pricingType.ToString()), PurchaseResult);
    }

    /// <summary>
    /// On yes, coins or gems are deducted and the reward is granted right away; for money the
    /// method returns early and passes GiveItemReward to BuyProductID as the callback instead. On
    /// no, only a cancel message appears.
    /// </summary>
    private void PurchaseResult(bool result)
    {
        if(result)
        {
           switch(m_shopItemData.pricingType)
           {
                case PricingType.Coin:
                    Singleton<GameController>.Instance.PlayerData.ReduceCoins(m_shopItemData.price);
                    break;
                case PricingType.Gem:
                    Singleton<GameController>.Instance.PlayerData.ReduceGems(m_shopItemData.price);
                    break;
                case PricingType.Money:
                    Singleton<ShopMgr>.Instance.BuyProductID(m_shopItemData.productId, GiveItemReward);
                    return;
           }

            GiveItemReward();
        }
        else
        {
            Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Purchase Cancelled");
        }

        
    }

    /// <summary>
    /// Grants the reward for the item type and shows a reward prompt with the item image. One-off
    /// unlocks, ad removal and replenish items are then greyed out, while coin, gem and bundle
    /// packs stay buyable. An unmatched type grants nothing.
    /// </summary>
    private void GiveItemReward()
    {
        switch (m_shopItemData.shopItemType)
        {
            case ShopItemType.GetCoin:
                Singleton<GameController>.Instance.PlayerData.AddCoins(m_shopItemData.coinRewardAmount);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\n{m_shopItemData.coinRewardAmount} Coin(s)!", m_itemImage.sprite);
                break;

            case ShopItemType.UnlockRambo:
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.Rambo);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nNew Special Skill!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.UnlockSlomo:
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.SloMo);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nNew Special Skill!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.UnlockInstakill:
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.InstaKill);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nNew Special Skill!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.UnlockTikiments:
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.Tikiments);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nNew Special Skill!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.UnlockAllSS:
                // Calls AddPowerUp for all four, whether or not some are already unlocked.
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.Rambo);
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.InstaKill);
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.SloMo);
                Singleton<PowerUpMgr>.Instance.AddPowerUp(PowerUpType.Tikiments);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nAll Special Skill!",m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.ReplenishAp:
                // Passes the full MaxEnergy as the amount added, whatever the current energy.
                Singleton<TestTimeManager>.Instance.AddEnergy(Singleton<TestTimeManager>.Instance.MaxEnergy);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"AP Recovered!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.ReplenishBomb:
                // Bombs are set to the maximum, not added to.
                Singleton<TestDataMgr>.Instance.SaveData.SetBombs(Singleton<GameController>.Instance.PlayerData.MaxBombCount);
                DisableButton();
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Bombs Reloaded!", m_itemImage.sprite);
                break;

            case ShopItemType.RemoveAds:
                // The flag is written to save data before the StartSave call at the end, and the
                // banner is hidden at once.
                Singleton<TestDataMgr>.Instance.SaveData.m_isAdsDisabled = true;
                Singleton<AdsMgr>.Instance.HideBanner(); 
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nRemove Ads!", m_itemImage.sprite);
                DisableButton();
                break;

            case ShopItemType.GetGem:
                Singleton<GameController>.Instance.PlayerData.AddGems(m_shopItemData.gemRewardAmount);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\n{m_shopItemData.gemRewardAmount} Gem(s)!", m_itemImage.sprite);
                break;

            case ShopItemType.GetCoinGem:
                Singleton<GameController>.Instance.PlayerData.AddCoins(m_shopItemData.coinRewardAmount);
                Singleton<GameController>.Instance.PlayerData.AddGems(m_shopItemData.gemRewardAmount);
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt(PromptType.Reward, $"Purchased\nBundle Reward!", m_itemImage.sprite);
                break;
        }

        // Every path, an unmatched type included, ends with this save and an empty completion
        // callback.
        Singleton<TestDataMgr>.Instance.StartSave(() => { });
    }

    /// <summary>
    /// Maps Rambo, Slomo, Instakill and Tikiments unlocks to sprite slots 0, 1, 2 and 3; any other
    /// type returns null.
    /// </summary>
    public Sprite GetPowerUpSprite()
    {
        if (m_shopItemData.shopItemType == ShopItemType.UnlockRambo)
            return m_powerUpSprites[0];
        else if (m_shopItemData.shopItemType == ShopItemType.UnlockSlomo)
            return m_powerUpSprites[1];
        else if (m_shopItemData.shopItemType == ShopItemType.UnlockInstakill)
            return m_powerUpSprites[2];
        else if (m_shopItemData.shopItemType == ShopItemType.UnlockTikiments)
            return m_powerUpSprites[3];
        else
            return null;
    }

    /// <summary>
    /// The base call forwards the click to a MenuSliderCanvas parent if there is one; then an
    /// interactable slot the player can afford opens the confirmation prompt. A disabled slot does
    /// nothing here because DisableButton cleared isInteractable.
    /// </summary>
    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        if (isInteractable)
        {
            if(CheckIfCanBuyItem())
            {
                ShowPurchasePrompt();
            }
        }
    }
}
