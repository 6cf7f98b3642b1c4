/*
 * A shop canvas that takes its ShopHolder from its own GameObject on every enable, replacing any
 * Inspector value. A click on the button named exactly CloseButton, or the Android back key while
 * the shop is current, shows MenuMgr's previous canvas and then hides the shop.
 */
using UnityEngine;

public class ShopCanvas : MenuCanvas
{
    [SerializeField] private ShopHolder m_shopHolder;

	private void OnEnable()
	{
        m_shopHolder = GetComponent<ShopHolder>();
	}

    private void Update()
	{        
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android's back button implementation
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnAndroidBackButton();
            }
        }
    }

    void OnAndroidBackButton()
    {

        if (Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
        {
            return;
        }

		Singleton<MenuMgr>.Instance.ShowCanvas(Singleton<MenuMgr>.Instance.PrevMenuCanvas);
        Singleton<MenuMgr>.Instance.HideCanvas(this);

    }

	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);

        if (name == "CloseButton")
		{
			OnAndroidBackButton();
		}
	}
}
