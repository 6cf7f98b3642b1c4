using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class BatSonicWave : MonoBehaviour
{
    void Start()
    {
    }
    
    void Update()
    {
    }
}
