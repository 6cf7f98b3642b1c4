using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Canvas type with no behaviour of its own beyond MenuCanvas.
/// </summary>
public class AdRewardCanvas : MenuCanvas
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
