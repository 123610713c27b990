/// <summary>
/// Holds a player's ID, name, alliance ID and float victory points.
/// </summary>
public class Data_VictoryPoint
    {
        public int PlayerID { get; set; }
        public float VictoryPoint { get; set; }
        public string PlayerName { get; set; }
        public int AllianceID { get; set; }
    }
