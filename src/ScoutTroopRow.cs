/// <summary>
/// A scout report row for one troop type: its name, number, icon and type.
/// </summary>
public class ScoutTroopRow<TName, TNumber, TIcon, TType>
{
    public ScoutTroopRow(TName name, TNumber number, TIcon icon, TType type)
    {
        Name = name;
        Number = number;
        Icon = icon;
        Type = type;
    }

    public TName Name { get; private set; }
    public TNumber Number { get; private set; }
    public TIcon Icon { get; private set; }
    public TType Type { get; private set; }
}
