/*
 * An asset listing the power-up prefabs, exposed through a getter-only property over the
 * serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PowerUp List", menuName = "ScriptableObject/PowerUp.PowerUp List")]
public class PowerUpList : ScriptableObject
{
    [SerializeField]
    private List<GameObject> m_availablePowerUps;

    public List<GameObject> AvailablePowerUps => m_availablePowerUps;
}
