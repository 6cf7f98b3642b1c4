/*
 * Schedules timed charger events for each wave and spawns warning markers. SetSpawnQuantity rolls
 * how many events a wave gets and the first wait. Update then counts down while StartSpawn has
 * enabled spawning. Each time the wait has passed and the previous ChargerEventPatterns run is
 * done, it starts a new pattern and rolls the next wait. Every roll reads the EventSpawn entry at
 * the index of the EnemySpawner's current difficulty. ClearSpawns stops spawning and any running
 * pattern, and kills or hides the objects registered through AddSpawnedObject.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class EventSpawn
{
    public GameDifficulty m_difficulty;
    public List<int> spawnQuantity = new List<int>();
    public List<int> objectSpawnQuantity = new List<int>();
    public float m_spawnChance;
    public float m_minSpawnInterval;
    public float m_maxSpawnInterval;
}

public class EventMgr : Singleton<EventMgr>
{
    /// <summary>
    /// Indexed by (int)GameDifficulty, so entries must follow the enum order and cover every
    /// difficulty in play.
    /// </summary>
    [SerializeField] private List<EventSpawn> m_ChargerSpawnNumbers;
    /// <summary>
    /// Overwritten whenever a positive event count is set, so the countdown never uses the
    /// inspector value.
    /// </summary>
    [SerializeField] private float m_spawnInterval;
    [SerializeField] private float m_spawnChance;
    [SerializeField] private GameObject m_exclamationMark;
    [SerializeField] private GameObject[] m_objectsToSpawn;
    [SerializeField] private ChargerEventPatterns m_chargerEventsPattern;
    [SerializeField] private Transform m_spawnPoint;
    public void CheatControls()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SpawnPatternCharger();
        }
    }
    private List<GameObject> m_objectsSpawned;
    private GameDifficulty m_currentDifficulty;

    #region Temp Fix
    private float m_spawnTimer;
    private float m_spawnChanceIncrement; 
    private int m_spawnQuantity;
    #endregion

    private bool shouldSpawn;
    private void Start()
    {
        m_objectsSpawned = new List<GameObject>();
    }

    private void Update()
    {
        CountDownToNextSpawn();
    }
    private float spawnChanceCopy;
    /// <summary>
    /// Rolls once whether this wave gets charger events; on success sets how many events remain and
    /// the first wait, else none remain.
    /// </summary>
    public void SetSpawnQuantity()
    {        
        // Cleared first so a failed roll leaves no events from the previous wave.
        m_spawnQuantity = 0;
        var difficulty = Singleton<EnemySpawner>.Instance.CurrentDifficulty;
        var data = m_ChargerSpawnNumbers[(int)difficulty];
        var hasEvents = RandomHelper.Chance(data.m_spawnChance);
        if(hasEvents)
        {            
            m_chargerEventsPattern.HasPlayedSfx = false;
            // Integer Random.Range excludes the upper bound, so any entry can be picked; e.g. a
            // list {2, 3} gives 2 or 3 events. An empty list throws.
            m_spawnQuantity = data.spawnQuantity[UnityEngine.Random.Range(0, data.spawnQuantity.Count)];
            // Float Random.Range includes both ends, so the wait lies in [min, max] seconds.
            m_spawnInterval = UnityEngine.Random.Range(data.m_minSpawnInterval, data.m_maxSpawnInterval);
            return;
        }
    }

    [SerializeField] private int cheatPattern;
    private void CountDownToNextSpawn()
    {
        // Holding the timer at zero while idle means a wave starts with a full wait rather than
        // leftover time.
        if (!shouldSpawn || m_spawnQuantity <= 0)
        {
            m_spawnTimer = 0;
            return;
            
        }
        if (m_spawnTimer < m_spawnInterval)
        {
            m_spawnTimer += Time.deltaTime;
        }
        else
        {
            // The timer is not reset here, so the next event fires on the frame the current
            // pattern finishes instead of waiting another interval.
            if (!m_chargerEventsPattern.IsCurrentPatternDone) return;
            if (!shouldSpawn) return;
            m_spawnTimer = 0;
            // An event is counted even when SpawnChargerEvent runs no pattern, e.g. outside
            // Encounter mode or on level 1.
            m_spawnQuantity--;
            var difficulty = Singleton<EnemySpawner>.Instance.CurrentDifficulty;
            var data = m_ChargerSpawnNumbers[(int)difficulty];            
            m_spawnInterval = UnityEngine.Random.Range(data.m_minSpawnInterval, data.m_maxSpawnInterval);
            SpawnChargerEvent();
        }
    }

    public void ResetTimer()
    {
        m_spawnTimer = 0;
    }

    public void StartSpawn()
    {
        shouldSpawn = true;
    }

    public void StopSpawn()
    {
        shouldSpawn = false;
    }

    public void SetSpawnPoint(Transform SpawnPoint)
    {
        m_spawnPoint = SpawnPoint;
    }

    private void SpawnChargerEvent()
    {
        if (!shouldSpawn) return;

        // Charger events only run in Encounter mode and from level 2 on; LevelManager's CurLevel
        // is 1 on the first level, so that level gets none.
        if (Singleton<GameManager>.Instance.GameType == GameMode.Encounter)
        {
            if (Singleton<LevelManager>.Instance.CurLevel > 1)
            {
                m_spawnChance = spawnChanceCopy;
                var difficulty = Singleton<EnemySpawner>.Instance.CurrentDifficulty;
                var data = m_ChargerSpawnNumbers[(int)difficulty];
                var chargerCount = data.objectSpawnQuantity[UnityEngine.Random.Range(0, data.objectSpawnQuantity.Count)];
                m_chargerEventsPattern.ExecutePattern(chargerCount, m_objectsToSpawn[0], m_spawnPoint);
            }
        }
    }

    /// <summary>
    /// Unlike SpawnChargerEvent, skips the spawn flag and level checks, so a pattern runs even on
    /// level 1.
    /// </summary>
    public void SpawnPatternCharger()
    {
        if (Singleton<GameManager>.Instance.GameType == GameMode.Encounter)
        {
            m_spawnChance = spawnChanceCopy;
            var difficulty = Singleton<EnemySpawner>.Instance.CurrentDifficulty;
            var data = m_ChargerSpawnNumbers[(int)difficulty];
            var chargerCount = data.objectSpawnQuantity[UnityEngine.Random.Range(0, data.objectSpawnQuantity.Count)];
            m_chargerEventsPattern.ExecutePattern(chargerCount, m_objectsToSpawn[0], m_spawnPoint);
        }
    }

    public void SpawnExclamationMark(float zPos)
    {
        var exclamation = Instantiate(m_exclamationMark, transform.position, Quaternion.identity);
        // Converts the screen centre to viewport space, giving about (0.5, 0.5) in x and y, then
        // shifts x by 9 and uses the result directly as the marker's position.
        var worldPos = Camera.main.ScreenToViewportPoint(new Vector3(Screen.width / 2, Screen.height / 2, zPos));
        worldPos = new Vector3(worldPos.x - 9f, worldPos.y, worldPos.z);
        exclamation.transform.SetPositionAndRotation(worldPos, Quaternion.identity);
        // Ping-pong with one loop moves the first child 0.025 forward over 0.15 s and back; the
        // marker is destroyed 0.5 s after that.
        LeanTween.moveLocal(exclamation.transform.GetChild(0).gameObject, Vector3.forward * 0.025f, 0.15f).setEase(LeanTweenType.easeOutCubic).setLoopPingPong(1).setOnComplete(()=> 
        {
            Destroy(exclamation.gameObject, 0.5f);
        });
    }

    public void SpawnExclamationMark(Vector3 Pos)
    {
        // Places the marker at three quarters across and half up the view at depth 10, raised 1
        // unit; only the z of Pos is used.
        var spawnPos = Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 10f));
        spawnPos = new Vector3(spawnPos.x, spawnPos.y + 1f, Pos.z);
        var exclamation = Instantiate(m_exclamationMark, spawnPos, Quaternion.identity);
        // Fades to transparent and back three times, each leg 0.4 s, then destroys the marker.
        LeanTween.alpha(exclamation, 0f, 0.4f).setLoopPingPong(3).setOnComplete(()=> 
        {
            Destroy(exclamation);
        });
    }

    
    public void AddSpawnedObject(GameObject ObjectToAdd)
    {
        m_objectsSpawned.Add(ObjectToAdd);
    }

    public void ClearSpawns()
    {
        StopSpawn();
        // Objects with AutoCharge are killed through it and others are only deactivated; entries
        // already destroyed fail Unity's null check and are skipped.
        m_objectsSpawned.ForEach(go =>
        {
            if (go != null)
            {
                if (go.GetComponent<AutoCharge>())
                    go.GetComponent<AutoCharge>().KillCharger();
                else
                    go.SetActive(false);
            }

        });
        m_objectsSpawned.Clear();
        if (!m_chargerEventsPattern.IsCurrentPatternDone)
        {
            m_chargerEventsPattern.StopCurrentPattern();
        }
    }

    /// <summary>
    /// Unlike ClearSpawns, keeps the list, leaves non-charger objects active and does not stop
    /// spawning or the pattern.
    /// </summary>
    public void KillAllChargerEvent()
    {
        m_objectsSpawned.ForEach(go =>
        {
            if (go != null)
            {
                if (go.GetComponent<AutoCharge>())
                    go.GetComponent<AutoCharge>().KillCharger();
            }

        });
    }
}
