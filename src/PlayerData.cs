/*
 * A ScriptableObject holding the player's coins, gems, kill count and hit combo, raising an event
 * when each changes. Totals are balances set by Init and changed by the Add and Reduce methods.
 * The "acquired" amounts count up separately and are reset by ResetCharacterCurrency or
 * ResetAcquiredCurrencies. The bomb methods store nothing here: they change the bomb weapon data
 * on the player's PlayerEquipment, cap it at its maximum and refresh the in-game canvas text.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerData", menuName = "ScriptableObject/Gameplay Data/Player Data")]
public class PlayerData : ScriptableObject
{
    [ReadOnly]
    int kills;

    public float TotalCoins
    {
        get
        {
            return totalCoins;
        }
    }

    public float AcquiredCoins
    {
        get
        {
            return acquiredCoins;
        }
    }
    [SerializeField]
    float totalCoins;
    float acquiredCoins;


    public float TotalGems
    {
        get
        {
            return totalGems;
        }
    }

    public float AcquiredGems
    {
        get
        {
            return acquiredGems;
        }
    }
    [SerializeField]
    float totalGems;
    float acquiredGems;


    public int Kills { get { return kills; } }

    [SerializeField] int bombMaxCount;
    public int MaxBombCount { get { return bombMaxCount; } }

    public event Action<float> AcquiredCoinUpdate;
    public event Action<float> AcquiredGemUpdate;

    public event Action<float> TotalCoinUpdate;
    public event Action<float> TotalGemUpdate;

    public event Action ComboBroken;
    public event Action ComboAdded;
    [ReadOnly] int hitCombo;

    public event Action<int> KillAdded;
    public event Action UpdateUI;

    /// <summary>
    /// Starts of the player base currency when game starts
    /// </summary>
    public void Init(float Coins , float Gems)
    {
        // Acquired amounts are zeroed and totals are replaced, not added to; e.g. Init(100, 5)
        // leaves 100 coins and 5 gems whatever was held before.
        acquiredCoins = 0;
        acquiredGems = 0;

        totalCoins = 0;
        totalGems = 0;

        totalCoins = Coins;
        totalGems = Gems;

        // Only the total events fire here; acquired listeners are not told about the reset.
        TotalCoinUpdate?.Invoke(totalCoins);
        TotalGemUpdate?.Invoke(totalGems);
    }


    public void AddBomb(int quantity)
    {
        //Find Bomb data
        var bomb = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);

        // Only the upper bound is applied: with a max of 3 and a quantity of 2, AddBomb(5) gives
        // 7, which is then capped to 3.
        bomb.quantity += quantity;

        if(bomb.quantity > bomb.maxQuantity)
        {
            bomb.quantity = bomb.maxQuantity;
        }

        // The bomb text refresh requires the in-game canvas to be an InGameCanvas.
        InGameCanvas ingame = Singleton<MenuMgr>.Instance.GetMenuCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
        ingame.UpdateBombText();
    }

    public void SetBomb(int quantity)
    {
        //Find Bomb data
        var bomb = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);

        // SetBomb replaces the count instead of adding to it, under the same cap.
        bomb.quantity = quantity;

        if (bomb.quantity > bomb.maxQuantity)
        {
            bomb.quantity = bomb.maxQuantity;
        }

        InGameCanvas ingame = Singleton<MenuMgr>.Instance.GetMenuCanvas(MenuCanvasType.INGAME_CANVAS) as InGameCanvas;
        ingame.UpdateBombText();
    }
    #region  GEMS
    public void AddGems(float count)
    {
        totalGems += count;

        TotalGemUpdate?.Invoke(totalGems);
    }

    public void ReduceGems(float count)
    {
        // Nothing here stops the total going negative; e.g. 10 gems minus 15 leaves -5.
        totalGems -= count;

        TotalGemUpdate?.Invoke(totalGems);
    }

    public void AddAcquiredGems(float count)
    {
        acquiredGems += count;

        AcquiredGemUpdate?.Invoke(acquiredGems);
    }
    #endregion

    #region COINS
    public void AddCoins(float count)
    {
        totalCoins += count;
        TotalCoinUpdate?.Invoke(totalCoins);
    }

    public void ReduceCoins(float count)
    {
        totalCoins -= count;

        TotalCoinUpdate?.Invoke(totalCoins);
    }

    public void AddAcquireCoins(float count)
    {
        acquiredCoins += count;
        AcquiredCoinUpdate?.Invoke(acquiredCoins);
    }
    #endregion





    public void AddKill(int score)
    {
        kills += score;
        // KillAdded is invoked without a null check, so a subscriber must exist before kills are
        // added or reset.
        KillAdded(kills);
    }

    public void ResetKills()
    {
        kills = 0;
        KillAdded(0);
    }


    /// <summary>
    /// Updates the UI after a player gets hit or dies
    /// </summary>
    public void UICallBack()
    {
        AcquiredGemUpdate(acquiredGems);
        AcquiredCoinUpdate(acquiredCoins);

        // This goes through the PlayerData held by GameController rather than this instance; when
        // both are the same asset, it zeroes kills and sends 0 to KillAdded.
        Singleton<GameController>.Instance.PlayerData.ResetKills();
    }

    /// <summary>
    /// Resets the player acquired currency (coins and gems) and notifies the listeners.
    /// </summary>
    public void ResetCharacterCurrency()
    {
        acquiredCoins = 0;
        acquiredGems = 0;

        // Unlike ResetAcquiredCurrencies below, this tells acquired listeners the new value of 0.
        AcquiredCoinUpdate(0);
        AcquiredGemUpdate(0);
    }

    public void ResetAcquiredCurrencies()
    {
        // No event fires, so displays keep the old values until the next update.
        acquiredCoins = 0;
        acquiredGems = 0;
    }


    public int HitCombo { get { return hitCombo; } }
    public void AddHitCombo()
    {
        // The combo rises by one per call and returns to zero in BreakHitCombo; both events need a
        // subscriber.
        hitCombo++;
        ComboAdded();
    }

    public void BreakHitCombo()
    {
        hitCombo = 0;
        ComboBroken();
    }

}
