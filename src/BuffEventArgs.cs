using System;

/// <summary>
/// A buff handed to IBuffable.OnBuff: how many seconds it lasts.
/// </summary>
public class BuffEventArgs : EventArgs
{
    public float duration;

    public BuffEventArgs(float duration)
    {
        this.duration = duration;
    }
}
