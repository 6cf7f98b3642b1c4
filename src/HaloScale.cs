/*
 * Logs the game object's name once when it starts.
 */
using UnityEngine;

public class HaloScale : MonoBehaviour
{
    private Behaviour halo;

    // Start is called before the first frame update
    void Start()
    {
        DebugMode.Log(gameObject.name);
    }
}
