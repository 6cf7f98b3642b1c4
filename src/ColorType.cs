/// <summary>
/// Colour of a landing marker; the value indexes ProjectileMarker's materials.
/// </summary>
public enum ColorType { Red, Blue, RedWide }
