/*
 * Passes shop panel clicks to the ShopHolder on the same GameObject. Names are compared exactly:
 * each category button opens its item category, and CloseButton or ShowShop return to the main
 * shop panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopSlider : MenuSliderCanvas
{
    [SerializeField]
    private ShopHolder m_shopHolder;

    public bool IsShopHolderActive => m_shopHolder.IsOpenCategory;

    public ShopHolder ShopHolder => m_shopHolder;

    private void Start()
    {
        // Replaces any serialized reference with the component on this object, so both properties
        // read it after Start.
        m_shopHolder = GetComponent<ShopHolder>();
    }

    /// <summary>
    /// Exact equality is used here, so a button must be named exactly as listed.
    /// </summary>
    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);

        if (name == "CloseButton")
        {
            m_shopHolder.ShowShopPanel();
        }

        if (name == "ShopRemoveAd")
        {
            m_shopHolder.ShowItems(ShopItemCategory.Remove);
        }

        if (name == "ShopCoin")
        {
            m_shopHolder.ShowItems(ShopItemCategory.Coin);
        }

        if (name == "ShopGem")
        {
            m_shopHolder.ShowItems(ShopItemCategory.Gem);
        }

        if (name == "ShopSpecialSkill")
        {

            m_shopHolder.ShowItems(ShopItemCategory.SS);
        }

        if (name == "ShopGameItem")
        {
            m_shopHolder.ShowItems(ShopItemCategory.GameItem);
        }

        if (name == "ShopBundle")
        {
            m_shopHolder.ShowItems(ShopItemCategory.Bundle);
        }

        if (name == "ShowShop")
        {
            m_shopHolder.ShowShopPanel();
        }

    }

    /// <summary>
    /// Empty overrides keep press and release from logging or playing the base button sound.
    /// </summary>
    public override void OnButtonPressed(string name)
    {
    }

    public override void OnButtonReleased(string name)
    {
    }


}
