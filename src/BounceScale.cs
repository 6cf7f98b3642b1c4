/*
 * Component whose Start and Bounce methods have empty bodies.
 */
using UnityEngine;

public class BounceScale : MonoBehaviour 
{

    void Start () 
	{
    }

    void Bounce()
    {
        
    }
}
