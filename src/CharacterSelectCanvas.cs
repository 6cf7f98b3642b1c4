/*
 * Routes button clicks on the character select screen, either switching its panel between the info
 * view and the equipment view or forwarding to the CharacterHandler and InventoryHandler
 * components on the same GameObject.
 */
using UnityEngine;
using TMPro;

public class CharacterSelectCanvas : MenuCanvas
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnButtonClick(string name)
    {

        base.OnButtonClick(name);

        // The checks use substring matching and are not exclusive, so a name containing several
        // keys runs each matching branch.
        if (name.Contains("DisplayInfo"))
        {
            DebugMode.Log(name + " is pressed");
            ShowInfoView();
        }

        // The armors, masks and spears buttons all open the same equipment view.
        if (name.Contains("DisplayArmors"))
        {
            DebugMode.Log(name + " is pressed");
            ShowEquimentView();
        }

        if (name.Contains("DisplayMasks"))
        {
            DebugMode.Log(name + " is pressed");
            ShowEquimentView();
        }

        if (name.Contains("DisplaySpears"))
        {
            DebugMode.Log(name + " is pressed");
            ShowEquimentView();
        }

        if (name.Contains("CharacterLeft"))
        {
            // The -1 and +1 arguments step one character left or right.
            GetComponent<CharacterHandler>().SelectCharacter(-1);
        }

        if (name.Contains("CharacterRight"))
        {
            GetComponent<CharacterHandler>().SelectCharacter(+1);

        }

        if (name.Contains("AddCharacterBtn"))
        {

           GetComponent<CharacterHandler>().CreateCharacter("testing");

        }

        // Unlike the other checks, this one needs an exact name match.
        if (name == "SellBtn")
        {
            DebugMode.LogUI(name + " is pressed");
            GetComponent<InventoryHandler>().ShowSellPrompt();
        }
    }

    /// <summary>
    /// The two views live under InventoryAndStatPanel, and each Show method turns on one view and
    /// turns off the other.
    /// </summary>
    public void ShowInfoView()
    {
        transform.Find("InventoryAndStatPanel/InfoView").gameObject.SetActive(true);
        transform.Find("InventoryAndStatPanel/EquipmentView").gameObject.SetActive(false);
    }

    public void ShowEquimentView()
    {
        transform.Find("InventoryAndStatPanel/InfoView").gameObject.SetActive(false);
        transform.Find("InventoryAndStatPanel/EquipmentView").gameObject.SetActive(true);
    }
}
