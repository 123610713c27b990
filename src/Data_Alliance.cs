/// <summary>
/// An alliance present in a territory.
/// </summary>
public class Data_Alliance
{
    public Data_Alliance()
    { }

    public int AllianceID { get; set; }
    public string AllianceName { get; set; }
}
