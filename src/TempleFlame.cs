/*
 * When the player enters its trigger, lights each flame pair in list order, half a second apart;
 * Start stops them all first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TempleFlame : MonoBehaviour
{
    [System.Serializable]
    class FlameData
    {
        public ParticleSystem ps1;
        public ParticleSystem ps2;
        public void ActivateParticle()
        {
            ps1.Play();
            ps2.Play();
        }

        public void StopEmit()
        {
            ps1.Stop();
            ps2.Stop();
        }
    }
    [SerializeField] List<FlameData> m_flameDataList = new List<FlameData>();
    private void Start()
    {
        m_flameDataList.ForEach(x => x.StopEmit());
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Each entry starts another coroutine, so re-entering replays the sequence.
            StartCoroutine(StartFlame());
        }
    }


    IEnumerator StartFlame()
    {
        var count = 0;
        while (count < m_flameDataList.Count)
        {
            m_flameDataList[count].ActivateParticle();
            count += 1;

            // With 4 entries, the last one lights 1.5 s after entry.
            yield return new WaitForSeconds(0.5f);
        }

    }

}
