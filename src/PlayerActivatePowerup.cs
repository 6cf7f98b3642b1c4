/*
 * Holds no behaviour; its Start and Update are empty.
 */
using UnityEngine;

public class PlayerActivatePowerup : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
