/// <summary>
/// Layout of a boss's volley of landing points (HitPattern). Random picks one of the first three.
/// </summary>
public enum BossPatterType { Circular, Sine, Square, Random }
