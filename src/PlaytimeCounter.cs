/*
 * Accumulates seconds of play in m_playTime each frame while GameConfig.IS_PLAYING is set and the
 * tutorial is off; the Playtime setter lets callers reset or restore the total.
 */
using UnityEngine;

public class PlaytimeCounter : Singleton<PlaytimeCounter>
{
    private float m_playTime;

    public float Playtime
    {
        get { return m_playTime; }
        set { m_playTime = value; }
    }

    private void Start()
    {

    }

    private void Update()
    {
        CountDown();
    }

    private void CountDown()
    {
        if (!GameConfig.IS_TUTORIAL)
        {
            if (GameConfig.IS_PLAYING)
            {
                m_playTime += Time.deltaTime;
            }
        }
    }
}
