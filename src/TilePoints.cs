using UnityEngine;
/// <summary>
/// Base type for point holders; it adds no behaviour of its own.
/// </summary>
public class TilePoints : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
