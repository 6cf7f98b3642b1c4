/*
 * Central UI registry and switcher for HUD and menu canvases, reached through Singleton<MenuMgr>.
 * Canvases are registered through the inspector lists or the Set and Add methods, then shown or
 * hidden by their type enum. Menu show and hide calls also push and pop that type on
 * m_stackMenuList, a short history whose last two entries back CurMenuCanvas and PrevMenuCanvas.
 * The prompt and loading canvases have their own references, filled by the Show helpers. Init must
 * run before SetGameHud so the player data reference is cached.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuMgr : Singleton<MenuMgr>
{
	/// <summary>
	/// Set by SetGameHud; this is separate from the in-game HUD that GetGameHud looks up in
	/// m_hudList.
	/// </summary>
	[SerializeField] private GameHudCanvas m_gameHudCanvas;
	[SerializeField] private List<HudCanvas> m_hudList = new List<HudCanvas>();
	[SerializeField] private List<MenuCanvas> m_menuList = new List<MenuCanvas>();
	
	[SerializeField] private NotificationPromptCanvas m_notificationPromptCanvas;
	[SerializeField] private OperationMessagePromptCanvas m_operationMessagePromptCanvas;
	[SerializeField] private LoadingCanvas m_LoadingCanvas;
	
	[SerializeField] private GameObject player;
	[SerializeField] private PlayerData pData;

	[SerializeField] private AudioClip m_sfxButtonDown;
	
	[Header("Menu Tracker")]
	[SerializeField] private MenuCanvasType m_curMenuType;
	[SerializeField] private MenuCanvasType m_prevMenuType;
	
	[Header("Menu Queue")] 
	[SerializeField] private List<MenuCanvasType> m_stackMenuList = new List<MenuCanvasType>();

    public AudioClip SfxButtonDown
	{
		get { return m_sfxButtonDown; }
	}
	
	public GameHudCanvas GetGameHud
	{
		// Null when no HUD has the INGAMEHUD_CANVAS type, or when that HUD is not a GameHudCanvas.
		get { return m_hudList.Find(x => x.m_hudType == HudCanvasType.INGAMEHUD_CANVAS) as GameHudCanvas; }
	}
	
	public MenuCanvasType CurMenuCanvas
	{
		// Reads the last stack entry; throws ArgumentOutOfRangeException when the stack is empty.
		get { return m_stackMenuList[m_stackMenuList.Count-1]; }
	}
	
	public MenuCanvasType PrevMenuCanvas
	{
		// Needs at least two entries, otherwise indexing throws.
		get { return m_stackMenuList[m_stackMenuList.Count-2]; }
	}
	
	void Update()
	{
		// Debug key 0 logs the top two stack entries; the count check keeps both indexes valid.
		if (Input.GetKeyDown(KeyCode.Alpha0) && m_stackMenuList.Count >= 2)
		{
			DebugMode.LogUI("Cur: " + m_stackMenuList[m_stackMenuList.Count- 1].ToString());
			DebugMode.LogUI("Prev: " + m_stackMenuList[m_stackMenuList.Count- 2].ToString());
		}
	}

	void Awake()
	{
	}
	
	public void Init()
	{
		DebugMode.Log("[Init]MenuMgr");
		
		// Caches the player and its data from GameController; SetGameHud relies on pData being set
		// here.
		player = Singleton<GameController>.Instance.Player;
		pData = Singleton<GameController>.Instance.PlayerData;
	}
	
	public InGameCanvas GetInGameCanvas()
	{
		return GetMenuCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
	}
	
	public void ResetMenu()
	{
		HideCanvas(MenuCanvasType.NEXTLEVEL_CANVAS);
		
		var inGameCanvas = GetMenuCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
		// Null-checked because the as cast yields null when no canvas of that type is registered
		// or it is not an InGameCanvas.
		if (inGameCanvas != null) inGameCanvas.UpdateInGameCanvas(false);
	}
	
	public void ShowHud(HudCanvasType eHud)
	{
		// Every HUD is hidden first, so only HUDs of the requested type end up visible.
		HideAllHud();
		
		m_hudList.ForEach(hud =>
		{
			if (hud.m_hudType == eHud)
			{
				hud.Show();
			}
		});
	}
	
	public void ShowNotificationPrompt(string message, Action<bool> callback)
	{
        // Going through ShowCanvas pushes the prompt's type on the menu stack; this overload
        // passes an empty yes text and no currency sprite.
        ShowCanvas(MenuCanvasType.NOTIFICATIONPROMPT_CANVAS);
        m_notificationPromptCanvas.NotificationInit(message, String.Empty, null);
        // The caller's callback is subscribed to OnSelectAnswer on every call, followed by
        // PopNotification.
        m_notificationPromptCanvas.OnSelectAnswer += callback;
        m_notificationPromptCanvas.OnSelectAnswer += PopNotification;
    }

    public void ShowNotificationPrompt(string message, string yesText, Sprite currencySprite, Action<bool> callback)
    {
        ShowCanvas(MenuCanvasType.NOTIFICATIONPROMPT_CANVAS);
        m_notificationPromptCanvas.NotificationInit(message, yesText, currencySprite);
        m_notificationPromptCanvas.OnSelectAnswer += callback;
        m_notificationPromptCanvas.OnSelectAnswer += PopNotification;
    }

    public void ShowPowerUpInfoPrompt(string DescriptionTxt, Sprite PowerUpSprite, Sprite PowerUpIcon, 
    string PowerUpName, Sprite PriceIcon, string PriceText)
    {
        // Reuses the notification prompt canvas, filled with power-up details; no answer handler
        // is attached.
        ShowCanvas(MenuCanvasType.NOTIFICATIONPROMPT_CANVAS);
        m_notificationPromptCanvas.PowerUpInfoInit(DescriptionTxt, PowerUpSprite, PowerUpIcon, 
        PowerUpName, PriceIcon, PriceText);
    }

    // Use this for error and success messages.
    public void ShowOperationMessagePrompt(string message)
    {
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.OPERATIONMESSAGEPROMPT_CANVAS);
        m_operationMessagePromptCanvas.SetText(message);
        // This plain-text overload always uses PromptType.Text; the other overload takes the type
        // and a sprite.
        m_operationMessagePromptCanvas.SetPrompt(PromptType.Text);
    }

    public void ShowOperationMessagePrompt(PromptType type, string message, Sprite sprite)
    {
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.OPERATIONMESSAGEPROMPT_CANVAS);
        m_operationMessagePromptCanvas.SetText(message, sprite);
        m_operationMessagePromptCanvas.SetPrompt(type);
    }

	public void ShowLoadingCanvas()
	{
		// Does nothing when no loading canvas has been assigned; the no-argument overload clears
		// any earlier text.
		if (m_LoadingCanvas)
		{
			m_LoadingCanvas.gameObject.SetActive(true);
			m_LoadingCanvas.SetText(string.Empty);
		}
	}
	
	public void ShowLoadingCanvas(string message)
	{
		if (m_LoadingCanvas)
		{
			m_LoadingCanvas.gameObject.SetActive(true);
			m_LoadingCanvas.SetText(message);
		}
	}

    public HudCanvas GetHud(HudCanvasType hudType)
    {
        // Returns the first HUD of the given type, or null.
        foreach (HudCanvas hud in m_hudList)
        {
            if (hud.m_hudType == hudType)
            {
                return hud;
            }
        }

        return null;
    }

	public void HideAllHud()
	{
		m_hudList.ForEach(hud =>
		{
			hud.Hide();
		});
	}
	
	public void ShowCanvas(MenuCanvasType eMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == eMenu)
			{
				// Every registered menu of the requested type is pushed and shown; StackMenu
				// records the type only once in a row.
				StackMenu(eMenu);
				
				menu.Show();
			}
		}
	}

	public void ShowCanvas(MenuCanvasType eMenu, bool hasFade, float duration)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == eMenu)
			{
				StackMenu(eMenu);
				
				menu.Show(hasFade, duration);
			}
		}
	}
	
	public void ShowCanvas(MenuCanvasType eMenu, bool hideAll)
	{
		// Every menu canvas is hidden before the show, whatever hideAll holds; hiding all does not
		// touch the menu stack.
		HideAllCanvas();
		ShowCanvas(eMenu);
	}
	
	public void ShowCanvas(MenuCanvasType eMenu, bool hasFade, float duration, bool hideAll)
	{
		HideAllCanvas();
		ShowCanvas(eMenu, hasFade, duration);
	}
	
	public void HideCanvas(MenuCanvasType hideMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == hideMenu)
			{
				// PopMenu removes the entry only when this type is on top of the stack.
				PopMenu(hideMenu);
				menu.Hide();
			}
		}
	}

	public void HideCanvas(MenuCanvasType hideMenu, bool hasFade, float duration)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == hideMenu)
			{
				PopMenu(hideMenu);
				menu.Hide(hasFade, duration);
			}
		}
	}
	
	public void HideCanvas(MenuCanvas hideMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu == hideMenu)
			{
				PopMenu(hideMenu.m_menuType);
				menu.Hide();
			}
		}
	}

	public void HideCanvas(MenuCanvas hideMenu, bool hasFade, float duration)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu == hideMenu)
			{
				// Unlike the other HideCanvas overloads, this one leaves the menu stack unchanged.
				if (hasFade) menu.Hide(hasFade, duration);
				else menu.Hide();
			}
		}
	}
	
	public void HideAllCanvas()
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			menu.Hide();
		}
	}

	public void HideAllCanvas(bool isFade, float duration)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			menu.Hide(isFade, duration);
		}
	}
	
	/// <summary>
	/// Returns the list index of the first canvas of that type, or 0 when none matches.
	/// </summary>
	public int GetCanvasIndex(MenuCanvasType eMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == eMenu)
			{
				return m_menuList.IndexOf(menu);
			}
		}

		return 0;
	}

	public MenuCanvas GetCanvas(MenuCanvasType eMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == eMenu)
			{
				return menu;
			}
		}

		return null;
	}
	
	public void SetMenuCanvasList(List<MenuCanvas> menus)
	{
		m_menuList.Clear();
		// The caller's list becomes the stored list, so later changes through either reference are
		// shared; the old list is emptied first.
		m_menuList = menus;
	}
	public void SetMenuCanvasList(GameObject menuParentObject)
	{
		m_menuList.Clear();
		
		// Only direct children are scanned; a MenuCanvas nested deeper is not registered.
		foreach (Transform child in menuParentObject.transform)
		{
			if (child.GetComponent<MenuCanvas>())
			{
				m_menuList.Add(child.GetComponent<MenuCanvas>());
			}
		}
	}

	public void SetGameHud(GameHudCanvas gameHud)
	{
		m_gameHudCanvas = gameHud;

		// The player is re-read here, but pData comes only from Init, so skipping Init shows up as
		// the warning below.
		player = Singleton<GameController>.Instance.Player;

		if (pData == null)
		{
			Debug.LogWarning("[GameHud] Error Ref for the Player Data");
		}
		
		if (player != null)
		{
			// The HUD is initialised only when a player exists.
			m_gameHudCanvas.Init();
		}
		else
		{
			Debug.LogWarning("[GameHud] Error Ref for the Player");
		}
    }
	
	public void SetNotificationPrompt(NotificationPromptCanvas prompt)
    {
        m_notificationPromptCanvas = prompt;
    }
    
    public void SetOperationMessagePrompt(OperationMessagePromptCanvas prompt)
    {
        m_operationMessagePromptCanvas = prompt;
    }
    
    public void SetLoadingCanvas(LoadingCanvas loadingCanvas)
    {
        m_LoadingCanvas = loadingCanvas;
    }

	/// <summary>
	/// Compares by reference, so the same canvas is never listed twice; returns false when it is
	/// already present, and AddMenuCanvasToList works the same way.
	/// </summary>
	public bool AddHudCanvasToList(HudCanvas hud)
	{
		foreach (HudCanvas listHud in m_hudList)
		{
			if (listHud == hud)
			{
				return false;
			}
		}
		
		m_hudList.Add(hud);
		return true;
	}
	
	public bool AddMenuCanvasToList(MenuCanvas menu)
	{
		foreach (MenuCanvas listMenu in m_menuList)
		{
			if (listMenu == menu)
			{
				return false;
			}
		}
		
		m_menuList.Add(menu);
		return true;
	}
	
	public List<MenuCanvas> GetCanvasList()
	{
		// Returns the live list, not a copy.
		return m_menuList;
	}

	public MenuCanvas GetMenuCanvas(MenuCanvasType eMenu)
	{
		foreach (MenuCanvas menu in m_menuList)
		{
			if (menu.m_menuType == eMenu)
			{
				return menu;
			}
		}

		return null;
	}

	/// <summary>
	/// Pushes a menu type onto the history. On an empty list the first Add inserts it, and the top
	/// check then sees the same type, so it is not added twice. Each call adds at most one entry,
	/// so past the cap the list holds 6. The loop removes index 0 on its first pass (6 - 5 = 1
	/// &gt;= 0); at i = 1 the test is 0 &gt;= 1, so nothing else is removed, leaving the five
	/// newest.
	/// </summary>
	void StackMenu(MenuCanvasType eMenu)
	{
		if (m_stackMenuList.Count <= 0)
		{
			m_stackMenuList.Add(eMenu);
		}

		if (eMenu != m_stackMenuList[m_stackMenuList.Count - 1])
		{
			m_stackMenuList.Add(eMenu);
		}
		
		if (m_stackMenuList.Count > 5)
		{
			for (int i = 0; i < m_stackMenuList.Count; i++)
			{
				if (((m_stackMenuList.Count) - 5) >= i)
				{
					m_stackMenuList.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Removes the top entry only if it matches eMenu; a type lower in the history stays, and an
	/// empty stack is left as is.
	/// </summary>
	void PopMenu(MenuCanvasType eMenu)
	{
		if (m_stackMenuList.Count <= 0) return;
		
		if (eMenu == m_stackMenuList[m_stackMenuList.Count - 1])
		{
			m_stackMenuList.RemoveAt(m_stackMenuList.Count - 1);
		}
	}
	
	void PopNotification(bool answer)
	{
		
	}
}
