/*
 * Randomizes an environment piece. On each enable it adds a random yaw within ±m_rotOffsetY. On
 * Start it hides all children, then on a 1-in-chance roll shows one random child with the collider
 * on; otherwise all stay hidden with the collider off.
 */
using System.Collections.Generic;
using UnityEngine;

public class HackEnvironment : MonoBehaviour
{
    [SerializeField] float m_rotOffsetY;

    List<GameObject> m_list = new List<GameObject>();
    [SerializeField] int chance = 2;

    private void OnEnable()
    {
        float randomRot = Random.Range(-m_rotOffsetY, m_rotOffsetY);
        transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y + randomRot, transform.localRotation.eulerAngles.z));
    }

    void Start()
    {

        foreach (Transform t in transform)
        {
            m_list.Add(t.gameObject);

            t.gameObject.SetActive(false);
        }

        // With chance 2 the roll is 0 or 1, so a child appears half the time.
        int roll = Random.Range(0, chance);

        if (roll == 0)
        {
            int index = Random.Range(0, m_list.Count);

            m_list[index].SetActive(true);

            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = true;
            }
        }
        else
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = false;
            }
            
        }
    }
}
