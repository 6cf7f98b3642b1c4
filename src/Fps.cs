/*
 * Shows frames per second in the Text on this object, averaged over updateInterval seconds of real
 * time.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    UnityEngine.UI.Text counter;

    double lastInterval;
    int frames = 0;
    float fps;
    public float updateInterval = 0.5f;

    void Start()
    {
        counter = GetComponent<UnityEngine.UI.Text>();

        lastInterval = Time.realtimeSinceStartup;

        frames = 0;

    }

    void Update()
    {
        ++frames;

        float timeNow = Time.realtimeSinceStartup;

        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 30 frames over 0.5 s gives 60. The text is rewritten every frame but
            // changes only when this value is recomputed.
            fps = (float)(frames / (timeNow - lastInterval));

            frames = 0;

            lastInterval = timeNow;
        }

        counter.text = "FPS :" + fps.ToString("f2");
    }
}
