/// <summary>
/// The element a buff or weapon carries: fire burns, ice slows, lightning stuns.
/// </summary>
public enum ElementType { Normal, Fire, Ice, Lightning }
