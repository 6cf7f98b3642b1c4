/*
 * Drives the in-game HUD: bomb count, weapon selection, tutorial blocker and a boss health display
 * built from stacked bars. Update waits until GameController has a Player, then runs Init once,
 * which caches the Player, refreshes the bomb count, sets the boss panel and subscribes to the
 * Shooter's ThrowWeapon event. SetBossHP must be called before OnUpdateBossHP, because it builds
 * m_barList and resets the two bar indexes that OnUpdateBossHP advances. Weapon changes come from
 * button clicks and from the bomb count reaching zero, and all of them go through
 * UpdateSelectedWeapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class InGameCanvas : MenuCanvas
{
	private Player player;

	[Space(10)]
	[Header("Tutorial")]
	[SerializeField]
	private GameObject m_TutorialPanelBlocker;
	/// <summary>
	/// Exposed so other code can show or hide the tutorial blocker directly, alongside
	/// ToggleTutorialPanelBlocker.
	/// </summary>
	public GameObject TutorialPanelBlocker { get { return m_TutorialPanelBlocker; } }

	[Space(10)]
	[Header("GameElements")]
	[SerializeField]
	private TextMeshProUGUI cocoBombCount;

	[Space(10)]
	[Header("Boss UI")]
	[SerializeField]
	private Health m_currentBoss;
	/// <summary>
	/// False when no boss has been assigned, so Init hides the boss panel until SetBossHP supplies
	/// one.
	/// </summary>
	public bool IsBossAlive
	{
		get 
		{
			if(m_currentBoss != null)
				return m_currentBoss.IsAlive;
			else 
				return false;
		}
	}

	[SerializeField]
	private GameObject m_bossParentHP;
	[SerializeField]
	private TextMeshProUGUI m_bossTextCounter;
	[SerializeField]
	private GameObject m_bossFXObj;
	[SerializeField]
	private ParticleSystem m_bossParticle;
	[SerializeField]
	private List<BossBarFill> m_barList = new List<BossBarFill>();
	[SerializeField]
	private Sprite[] m_bossHPList;
	[SerializeField]
	private Transform m_bossBarParent;
	[SerializeField]
	private GameObject m_barPrefab;
	/// <summary>
	/// Next sprite to use while building bars; it cycles through 0..m_bossHPList.Length-2.
	/// </summary>
	private int m_barSpriteIndex;
	/// <summary>
	/// Bar currently absorbing damage; it only grows until SetBossHP resets it.
	/// </summary>
	private int m_barHPIndex;

	[SerializeField]
	private Image m_bossIcon;

	[SerializeField]
	private Image m_bossText;

	[Serializable]
	private class BossUIData
	{
		public Sprite bossIcon;
		public Sprite bossText;
	}

	[SerializeField]
	private List<BossUIData> m_bossUIDataList = new List<BossUIData>();

	[Space(10)]
	[Header("Selected Button")]
	[SerializeField]
	private List<MSelectionButton> m_weaponSelector;




	[Space(10)]
	[Header("Weapon UI")]
	[SerializeField]
	private WeaponButton m_bombTimerButton;
	public WeaponButton BombTimerButton { get { return m_bombTimerButton; } }
	[SerializeField]
	private WeaponButton m_spearButton;
	public WeaponButton SpearButton { get { return m_spearButton; } }




	/// <summary>
	/// Cleared in OnDisable, so Update runs Init again the next time the canvas is enabled and a
	/// Player exists.
	/// </summary>
	private bool IsInit { get; set; }

	protected override void OnDisable()
	{
		base.OnDisable();
		IsInit = false;
		m_bossFXObj.SetActive(false);
	}

	protected override void Awake()
	{
		base.Awake();
		m_bossFXObj.SetActive(false);
	}

	public void Init()
	{
		DebugMode.Log("[Init] InGame Canvas HUD");
		// Init can run only after the Player exists, which is why Update gates it on
		// GameController.Instance.Player.
		player = Singleton<GameController>.Instance.Player.GetComponent<Player>();
		UpdateBombText();
		// Shows or fades the boss panel depending on whether a living boss is already assigned.
		UpdateInGameCanvas(IsBossAlive);

		player.GetComponent<Shooter>().ThrowWeapon += UpdateWeaponText;


		// Every Init starts the player on the Spear, both in PlayerEquipment and in the selector
		// highlight.
		player.GetComponent<PlayerEquipment>().ChangeWeapon(WeaponType.Spear);
		UpdateSelectedWeapon(WeaponType.Spear);

	}

	// Update is called once per frame
	void Update()
	{
		if(!IsInit && Singleton<GameController>.Instance.Player != null)
		{
			Init();
			IsInit = true;
		}

		if(Application.isEditor == false && Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape) == true)
			{
				OnAndroidBackButton();
			}
		}
	}

	private void OnAndroidBackButton()
	{
		// Escape is handled only while this canvas is the current menu, so it does not also act
		// under a canvas shown on top.
		if(Singleton<MenuMgr>.Instance.CurMenuCanvas != m_menuType)
			return;

		if (Singleton<MenuMgr>.Instance.CurMenuCanvas == MenuCanvasType.INGAME_CANVAS)
		{
			// Pause opens only while the player is alive, so back does nothing on a death screen.
			if(Singleton<GameController>.Instance.Player.GetComponent<Health>().IsAlive)
			{
				Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.PAUSE_CANVAS);
			}
		}
	}

	public override void OnButtonClick(string name)
	{
		base.OnButtonClick(name);

		// Matching is by substring, so any button whose name contains "Bomb" or "Spear" selects
		// that weapon.
		if (name.Contains("Bomb"))
		{
			// During the tutorial step that waits for a bomb tap, this click marks the wait as
			// done.
			if(Tutorial.TutorialMgr.Instance.CurrentTutorialSequence.name == "Tutorial3TapBomb")
			{
				Tutorial.TutorialMgr.Instance.IsWaitDone = true;
			}
			UpdateSelectedWeapon(WeaponType.BombTimer);
		}
		if (name.Contains("Spear"))
		{
			UpdateSelectedWeapon(WeaponType.Spear);
		}
	}

	// COUNTER
	#region COUNTER
	public void UpdateBombText()
	{
		// Returns quietly before Init has cached the player.
		if(player == null)
			return;
		
		WeaponData bombTimerData = player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);
		
		cocoBombCount.text = bombTimerData.quantity.ToString();
		// With at least one bomb the bomb button is enabled; with zero or fewer it is disabled.
		if(bombTimerData.quantity > 0)
		{
			ToggleTutoriaBombTimerBtn(true);
		}
		else if(bombTimerData.quantity <= 0)
		{
			ToggleTutoriaBombTimerBtn(false);
			// Outside the tutorial, running out of bombs switches back to the Spear so no empty
			// weapon stays selected.
			if(GameConfig.IS_TUTORIAL == false) // Force Spear select if have no coco
			{
				UpdateSelectedWeapon(WeaponType.Spear);
			}
		}
	}

	/// <summary>
	/// ThrowWeapon handler; the ammo argument is ignored and the count is reread, and only while
	/// the bomb is the current weapon.
	/// </summary>
	private void UpdateWeaponText(int ammo)
	{
		WeaponType currentWeapon = this.player.GetComponent<PlayerEquipment>().CurrentWeaponType;
		if(currentWeapon == WeaponType.BombTimer)
		{
			this.UpdateBombText();
		}
	}

	public void ToggleTutorialPanelBlocker()
	{
		// Toggles on activeInHierarchy; showing it also fades its CanvasGroup to alpha 0.5 over
		// 0.5 seconds.
		if(m_TutorialPanelBlocker.activeInHierarchy) // turn off
		{
			m_TutorialPanelBlocker.SetActive(false);
		}
		else // turn on
		{
			m_TutorialPanelBlocker.SetActive(true);
			LeanTween.alphaCanvas(m_TutorialPanelBlocker.GetComponent<CanvasGroup>(), 0.5f, 0.5f);
		}
	}

	/// <summary>
	/// Sets the WeaponButton flag, the Unity Button's interactable state and the icon together, so
	/// the three stay in step.
	/// </summary>
	public void ToggleTutoriaBombTimerBtn(bool state)
	{
		if(state == false) // OFF
		{
			m_bombTimerButton.IsInteractable = false;
			m_bombTimerButton.GetComponent<Button>().interactable = false;
			m_bombTimerButton.SetIcon(false);
		}
		else // ON
		{
			m_bombTimerButton.IsInteractable = true;
			m_bombTimerButton.GetComponent<Button>().interactable = true;
			m_bombTimerButton.SetIcon(true);
		}
	}

	#endregion COUNTER

	/// <summary>
	/// Fading out tweens the CanvasGroup alpha to 0 over 0.5 seconds and lets emitted particles
	/// finish, while showing snaps alpha to 1. Returns the argument unchanged.
	/// </summary>
	public bool UpdateInGameCanvas(bool isEnable)
	{
		if(!isEnable) // disable
		{
			LeanTween.value(m_bossParentHP, m_bossParentHP.GetComponent<CanvasGroup>().alpha, 0, 0.5f).setOnUpdate(
			(float x) =>
			{
				m_bossParentHP.GetComponent<CanvasGroup>().alpha = x;
			});
			m_bossFXObj.SetActive(false);
			m_bossParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}
		else // enable
		{
			m_bossParentHP.GetComponent<CanvasGroup>().alpha = 1;
			m_bossFXObj.SetActive(true);
			m_bossParticle.Play(true);
		}

		return isEnable;
	}

	#region BOSS HP BAR
	/// <summary>
	/// Builds one bar per 10 points of the boss's current health, using integer division, and
	/// discards the previous boss's bars. Example with Current = 35 and 4 sprites: bars 1 and 2
	/// take sprites 0 and 1, and bar 3 (the last) takes sprite 3.
	/// </summary>
	public void SetBossHP(GameObject gObjBoss)
	{
		m_barSpriteIndex = 0;
		m_barHPIndex = 0;

		m_currentBoss = gObjBoss.GetComponent<Health>();

		BossUIData tData = GetBossUIBossData(gObjBoss.GetComponent<Enemy>().EnemyStat.enemyType);

		m_bossIcon.sprite = tData.bossIcon;
		m_bossText.sprite = tData.bossText;

		// Destroys the old bar objects before clearing the list, so a second boss does not stack
		// bars on top of the first boss's.
		m_barList.ForEach(x => Destroy(x.gameObject));

		m_barList.Clear();
		for(int i=1; i <= m_currentBoss.Current/10; i++)
		{
			GameObject gObj = Instantiate(m_barPrefab);
			gObj.transform.SetParent(m_bossBarParent.transform);
			gObj.transform.localPosition = Vector3.zero;
			gObj.transform.localScale = Vector3.one;
			gObj.name = "Bar Health " + i;


			// Each new bar is moved to the front of the sibling order, so the last bar created is
			// first in the hierarchy, while m_barList keeps creation order.
			gObj.transform.SetAsFirstSibling();
			
			if(i == m_currentBoss.Current/10)
			{
				gObj.GetComponent<BossBarFill>().imgFill.sprite = m_bossHPList[m_bossHPList.Length-1];
			}
			else
			{
				gObj.GetComponent<BossBarFill>().imgFill.sprite = m_bossHPList[m_barSpriteIndex];
			}

			// Wraps before the last sprite index so that sprite stays reserved for the final bar;
			// with 4 sprites the cycle is 0,1,2,0,1,2...
			if(m_barSpriteIndex >= m_bossHPList.Length - 2)
			{
				m_barSpriteIndex = 0;
			}
			else
			{
				m_barSpriteIndex++;
			}
			
			// add to list
			m_barList.Add(gObj.GetComponent<BossBarFill>());
		}

		m_bossTextCounter.SetText((m_currentBoss.Current/10).ToString());
	}

	/// <summary>
	/// Spreads the boss's DamageRecieved over bars starting at m_barHPIndex. Each bar's UpdateHP
	/// returns the damage it could not absorb, and each emptied bar moves the index on. The loop
	/// ends when no damage is left or no bars remain.
	/// </summary>
	public void OnUpdateBossHP()
	{
		if(!m_currentBoss)
		{ return; }


		// track how much damage taken from boss
		int damageLeft = m_currentBoss.DamageRecieved;

		// Delay passed to UpdateHP; it grows by 0.5 seconds for each emptied bar, so bars drain
		// one after another.
		float time = 0;

		do // SECTION UPDATE BOSS HP
		{
			// cannot pass last HP_BAR
			if(m_barHPIndex >= m_barList.Count) { return; }

			damageLeft = m_barList[m_barHPIndex].GetComponent<BossBarFill>().UpdateHP(damageLeft, time);

			if(m_barList[m_barHPIndex].GetComponent<BossBarFill>().RemainingHPBar <= 0)
			{
				// next bar
				if(m_barHPIndex < m_barList.Count) 
					m_barHPIndex++;
				// execution time every bar
				time = time + 0.5f;

				if(m_bossParentHP != null)
				{
					// animation every bar
					BounceObj.Bounce(m_bossParentHP, 1.025f, 0.1f);
				}


				if(m_bossTextCounter != null)
				{
					// animation text
					BounceObj.Bounce(m_bossTextCounter.gameObject, 1.5f, 0.25f);

					// update count text
					if(m_currentBoss.Current/10 == 0)
					{
						m_bossTextCounter.SetText(string.Empty);
					}
					else
					{
						m_bossTextCounter.SetText((m_currentBoss.Current/10).ToString());
					}
				}
			}
		} while(damageLeft > 0);
	}
	#endregion BOSS HP BAR

	/// <summary>
	/// Maps each difficulty variant of a boss type to one m_bossUIDataList entry. Any other enemy
	/// type falls back to index 0.
	/// </summary>
	BossUIData GetBossUIBossData(EnemyType enemyType)
	{
		int index = 0;
		BossUIData uiData = null;

		switch(enemyType)
		{
			case EnemyType.Gorilla_L:
			case EnemyType.Gorilla_N:
			case EnemyType.Gorilla_H:
				{
					index = 0;
				}
				break;
			case EnemyType.Toad_L:
			case EnemyType.Toad_N:
			case EnemyType.Toad_H:
				{
					index = 1;
				}
				break;
			case EnemyType.Bat_L:
			case EnemyType.Bat_N:
			case EnemyType.Bat_H:
				{
					index = 2;
				}
				break;
			case EnemyType.WarchiefShaman_L:
			case EnemyType.WarchiefShaman_N:
			case EnemyType.WarchiefShaman_H:
				{
					index = 3;
				}
				break;
		}

		uiData = m_bossUIDataList[index];
		return uiData;
	}

	#region SELECTED WEAPON

	/// <summary>
	/// Selector entries are matched by position: the entry at index i is highlighted when i equals
	/// the WeaponType's integer value. Any weapon other than the Spear also fires the OnHideWeapon
	/// animator trigger.
	/// </summary>
	public void UpdateSelectedWeapon(WeaponType weaponType)
	{
		int i = 0;

		foreach(var selected in m_weaponSelector) 
		{
		
			if(weaponType != WeaponType.Spear)
			{
				GetComponent<Animator>().SetTrigger("OnHideWeapon");
			}

			if(i == (int)weaponType)
			{
				selected.IsSelected = true;
				selected.m_iconSelected.SetActive(true);
			}
			else
			{
				selected.IsSelected = false;
				selected.m_iconSelected.SetActive(false);
			}
			i++;
		}

		player.GetComponent<PlayerEquipment>().ChangeWeapon(weaponType);
	}

    #endregion SELECTED WEAPON
}
