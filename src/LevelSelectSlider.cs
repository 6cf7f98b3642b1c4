/*
 * Defines a component whose Start and Update do nothing.
 */
using UnityEngine;

public class LevelSelectSlider : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
