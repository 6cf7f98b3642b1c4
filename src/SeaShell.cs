using UnityEngine;

/// <summary>
/// The seashell currency: picked up by the player, it adds its worth to the run's coins. The worth
/// is its CurrencyObject's tier value when it has one.
/// </summary>
public class SeaShell : Collectible
{
    [SerializeField] private float m_value = 1;

    public float Value
    {
        get
        {
            CurrencyObject currency = GetComponent<CurrencyObject>();
            return currency != null ? currency.Value : m_value;
        }
    }

    public override void Pickup(GameObject picker)
    {
        if (picker.GetComponent<Player>())
        {
            Singleton<GameController>.Instance.PlayerData.AddAcquireCoins(Value);
            Destroy(gameObject);
        }
    }
}
