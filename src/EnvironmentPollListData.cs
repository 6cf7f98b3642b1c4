/*
 * A ScriptableObject pool of environment prefabs: SpawnObject instantiates a random entry with its
 * stored rotation, and UnloadEnvObject destroys the last one spawned.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Environment Poll List", menuName = "ScriptableObject/Environment Data/Environment Poll List", order = 2)]
public class EnvironmentPollListData : ScriptableObject
{
    public List<EnvironmentPollData> m_list = new List<EnvironmentPollData>();

    /// <summary>
    /// Only the latest spawn is kept, so each SpawnObject replaces this reference.
    /// </summary>
    GameObject currentObjectSpawn;

    public void SpawnObject(Vector3 pos)
    {
        int index = Random.Range(0, m_list.Count);

        currentObjectSpawn = Instantiate(m_list[index].m_objEnvironment, pos, Quaternion.Euler(m_list[index].rotation));
    }

    public void UnloadEnvObject()
    {
        Destroy(currentObjectSpawn);
    }
}
