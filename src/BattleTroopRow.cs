/// <summary>
/// A battle report row for one troop type: its name, type, losses, total and remaining count.
/// </summary>
public class BattleTroopRow<TName, TType, TLosses, TTotal, TRemaining>
{
    public BattleTroopRow(TName name, TType type, TLosses losses, TTotal total, TRemaining remaining)
    {
        Name = name;
        Type = type;
        Losses = losses;
        Total = total;
        Remaining = remaining;
    }

    public TName Name { get; private set; }
    public TType Type { get; private set; }
    public TLosses Losses { get; private set; }
    public TTotal Total { get; private set; }
    public TRemaining Remaining { get; private set; }
}
