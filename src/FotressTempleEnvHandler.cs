/*
 * Each time it is enabled, shows the temple on boss stages and the fortress otherwise, reading
 * EnemySpawner's IsBossStage flag.
 */
using UnityEngine;

public class FotressTempleEnvHandler : MonoBehaviour
{
    [SerializeField] GameObject m_fortress;
    [SerializeField] GameObject m_temple;

    private void OnEnable()
    {
        if (Singleton<EnemySpawner>.Instance.IsBossStage)
        {
            m_fortress.SetActive(false);
            m_temple.SetActive(true);
        }
        else
        {
            m_fortress.SetActive(true);
            m_temple.SetActive(false);
        }
    }
}
