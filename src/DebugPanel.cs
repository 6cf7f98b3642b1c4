/*
 * Refreshes the active tile count, the current level and the difficulty in three UI texts about
 * once a second.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugPanel : MonoBehaviour
{
    [SerializeField]
    private Text count;
    [SerializeField]
    private Text levelCount;
    [SerializeField]
    private Text diffLevel;

    float timeTick = 0;
    float timeRefresh = 1;

    private void Start()
    {
    }

    private void Update()
    {
        timeTick += Time.deltaTime;

        // The check is strictly greater, and the reset to 0 drops any overshoot, so each refresh
        // comes slightly over a second after the last.
        if (timeRefresh < timeTick)
        {
            count.text = Singleton<TileMgr>.Instance.ActiveTilesCount.ToString();
            levelCount.text = Singleton<LevelManager>.Instance.CurLevel.ToString();
            diffLevel.text = Singleton<EnemySpawner>.Instance.CurrentDifficulty.ToString();

            timeTick = 0f;
        }
    }
}
