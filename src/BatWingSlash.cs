using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class BatWingSlash : MonoBehaviour
{
    void Start()
    {
    }
    
    void Update()
    {
    }
}
