/// <summary>
/// A report line pairing an icon with a number, e.g. a resource icon and the amount won.
/// </summary>
public class ReportResourceRow<TIcon, TNumber>
{
    public ReportResourceRow(TIcon icon, TNumber number)
    {
        Icon = icon;
        Number = number;
    }

    public TIcon Icon { get; private set; }
    public TNumber Number { get; private set; }
}
