using System;

/// <summary>
/// Raised by Health.Damaged with the health that the hit took away.
/// </summary>
public class DamagedEventArgs : EventArgs
{
    public int damage;

    public DamagedEventArgs(int damage)
    {
        this.damage = damage;
    }
}
