/// <summary>
/// How long a power-up's banner stays: a single use, a timed bar, or until the wave ends.
/// </summary>
public enum DurationType { Single, Duration, ByWave }
