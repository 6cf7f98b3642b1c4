/*
 * Spawns a wave of chargers across seven fixed lanes, one per lane, a random 0.5 to 0.75 s apart.
 * ExecutePattern rebuilds the lane positions from a spawn point and starts the SpawnChargers
 * coroutine. IsCurrentPatternDone reports that coroutine's progress, and StopCurrentPattern ends
 * it early. The wave's sound plays once until HasPlayedSfx is reset from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChargerEventPatterns : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_audioSource;

    float interval;

    private bool m_hasPlayedSfx;
    private Coroutine m_currentPattern;
    List<Vector3> spawnPoints = new List<Vector3>();

    /// <summary>
    /// True while no pattern runs; SpawnChargers clears it at its start.
    /// </summary>
    private bool m_isDone = true;

    public bool HasPlayedSfx { get => m_hasPlayedSfx; set => m_hasPlayedSfx = value; }
    
    public bool IsCurrentPatternDone => m_isDone;

	void Start()
    {
        Singleton<AudioMgr>.Instance.AddToAudioSourceList(m_audioSource);
    }

    public void PlaySfx()
    {
        // Plays only when a clip is assigned and has not yet played. The flag stays set until a
        // caller resets HasPlayedSfx.
        if(m_audioSource.clip != null && !HasPlayedSfx)
        {
            m_audioSource.volume = Singleton<AudioMgr>.Instance.SFXvolume / 100;
            m_audioSource.Play();
            m_hasPlayedSfx = true;
        }
        
    }

    public void StopCurrentPattern()
    {
        StopCoroutine(m_currentPattern);
        m_currentPattern = null;
        m_isDone = true;
    }
    void SetRandomInterval()
    {
        interval = Random.Range(0.5f, 0.75f);
    }

	public void ExecutePattern(int numberToSpawn, GameObject objectToSpawn, Transform spawnPoint)
    {
        spawnPoints.Clear();
        // Lane z offsets run from +0.75 down to -5.55 in steps of 1.05, all at the spawn point's x
        // and y.
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + 0.75f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -0.3f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -1.35f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -2.4f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -3.45f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -4.5f));
        spawnPoints.Add(new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z + -5.55f));
        m_currentPattern = StartCoroutine(SpawnChargers(objectToSpawn, numberToSpawn, spawnPoint));
    }

    IEnumerator SpawnChargers(GameObject objectToSpawn, int numberTospawn, Transform spawnPoint)
    {
        m_isDone = false;
        SetRandomInterval();

        // Lanes are picked before the first yield, so they are fixed as soon as StartCoroutine
        // returns.
        List<Vector3> spawns = new List<Vector3>();
        List<int> drawnIndices = new List<int>();

        // At most one charger a lane: a numberTospawn above the seven lanes fills each once.
        for (int i = 0; i < numberTospawn && i < spawnPoints.Count; i++)
        {
            // Random.Range with ints excludes the max, so any of the seven lanes can be drawn.
            var laneIndex = Random.Range(0, spawnPoints.Count);
            // Redraws until an unused lane comes up. The loop bound always leaves at least one
            // lane free, so this ends.
            while (drawnIndices.Exists(x => x == laneIndex))
            {
                laneIndex = Random.Range(0, spawnPoints.Count);
            }
            spawns.Add(spawnPoints[laneIndex]);
            drawnIndices.Add(laneIndex);
        }

        PlaySfx();
        for (int i = 0; i < spawns.Count; i++)
        {
            GameObject charger = Instantiate(objectToSpawn, spawns[i], Quaternion.identity);
            Singleton<EventMgr>.Instance.AddSpawnedObject(charger);
            // The wait follows every spawn, the last one included. Three chargers at interval 0.6
            // appear at 0, 0.6 and 1.2 s, and the pattern is done at 1.8 s.
            yield return new WaitForSeconds(interval);
        }
        m_isDone = true;
    }
}
