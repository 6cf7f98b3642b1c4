using UnityEngine;

/// <summary>
/// The toad's bubble: drifts straight ahead at Speed like the wing slash and grows by
/// ScaleIncrement every second, striking what it meets.
/// </summary>
public class Bubble : WingSlash
{
    public float ScaleIncrement { get; set; }

    protected override void Update()
    {
        base.Update();
        transform.localScale += Vector3.one * ScaleIncrement * Time.deltaTime;
    }
}
