/*
 * Defines the prefab-plus-Euler-rotation entry that EnvironmentPollListData picks from when
 * spawning.
 */
using UnityEngine;

public class EnviromentSpawner : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

[System.Serializable]
public class EnvironmentPollData
{
    public GameObject m_objEnvironment;
    public Vector3 rotation;

}
