/// <summary>
/// A change to a Stat: Flat adds, PercentAdd values are summed into one factor (-0.7 leaves 30%),
/// PercentMult values each multiply. Source tells whose change it is, so it can be taken back.
/// </summary>
public class StatModifier
{
    public readonly float Value;
    public readonly StatModType Type;
    public readonly object Source;

    public StatModifier(float value, StatModType type, object source)
    {
        Value = value;
        Type = type;
        Source = source;
    }
}
