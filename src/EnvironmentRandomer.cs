/*
 * On Start, hides every child and shows one chosen at random, so each instance displays a single
 * variant.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentRandomer : MonoBehaviour
{
    List<GameObject> m_list = new List<GameObject>();

    void Start()
    {

        foreach (Transform t in transform)
        {
            m_list.Add(t.gameObject);

            t.gameObject.SetActive(false);
        }

        int index = Random.Range(0, m_list.Count);

        m_list[index].SetActive(true);
    }

}
