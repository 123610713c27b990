/// <summary>
/// A scout report row for one resource: its icon, amount and type.
/// </summary>
public class eh<TIcon, TNumber, TType>
{
    public eh(TIcon icon, TNumber number, TType type)
    {
        Icon = icon;
        Number = number;
        Type = type;
    }

    public TIcon Icon { get; private set; }
    public TNumber Number { get; private set; }
    public TType Type { get; private set; }
}
