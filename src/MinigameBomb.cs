/*
 * A pickup that, when a Player touches it, adds its value to PlayerData's bomb count and destroys
 * itself.
 */
using UnityEngine;

public class MinigameBomb : Collectible
{
    [SerializeField] private int value;

    public override void Pickup(GameObject picker)
    {
        Player player = picker.GetComponent<Player>();
        if (player)
        {
            Singleton<GameController>.Instance.PlayerData.AddBomb(value);
            Destroy(gameObject);
        }
    }
}
