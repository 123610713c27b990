/// <summary>
/// A scout report row for one resource: its icon, amount and type.
/// </summary>
public class ScoutResourceRow<TIcon, TNumber, TType>
{
    public ScoutResourceRow(TIcon icon, TNumber number, TType type)
    {
        Icon = icon;
        Number = number;
        Type = type;
    }

    public TIcon Icon { get; private set; }
    public TNumber Number { get; private set; }
    public TType Type { get; private set; }
}
