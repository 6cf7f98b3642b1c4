/*
 * Component with auto-properties Scale and DeltaTime, both starting at 0.
 */
using UnityEngine;

public class TimeWrapper : MonoBehaviour
{
    public float Scale { get; set; }
    public float DeltaTime { get; set; }
    public void Pause()
    {
    }
    public void Resume()
    {
    }
}
