/*
 * Plays an activation sound on spawn, and after each collision removes its Rigidbody and
 * BoxCollider one second later.
 */
using UnityEngine;

public class SpikeObstacle : MonoBehaviour
{
    [SerializeField]
    LayerMask targetLayers = 0;

    [SerializeField]
    AudioClip m_spikeActivationClip;

    void Start()
    {
        Singleton<AudioMgr>.Instance.PlaySFX(m_spikeActivationClip);
    }

    void OnCollisionEnter(Collision other)
    {
        Destroy(GetComponent<Rigidbody>(), 1f);
        Destroy(GetComponent<BoxCollider>(), 1f);
    }
}
