/// <summary>
/// One building of a territory as the server sends it: its type, level, owner and where it stands.
/// </summary>
public class Data_Building
{
    public Data_Building()
    { }

    /// <summary>
    /// Field-by-field copy, used by GameData.CloneBuilding.
    /// </summary>
    public Data_Building(Data_Building src)
    {
        ID = src.ID;
        Territory = src.Territory;
        Owner = src.Owner;
        Type = src.Type;
        Level = src.Level;
        Name = src.Name;
        Scene = src.Scene;
        Position = src.Position;
        Status = src.Status;
        Orientation = src.Orientation;
        Bounty = src.Bounty;
        BountyCount = src.BountyCount;
        BountyPlayer = src.BountyPlayer;
        EncounterRewardID = src.EncounterRewardID;
    }

    public int ID { get; set; }
    /// <summary>
    /// 领地ID
    /// </summary>
    public int Territory { get; set; }
    /// <summary>
    /// 拥有者(玩家ID), 0 表示无主
    /// </summary>
    public int Owner { get; set; }
    public BuildingType Type { get; set; }
    public int Level { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// 所在场景; a fortress's own buildings carry the fortress ID here.
    /// </summary>
    public TerritoryMessage.Enum_Scene Scene { get; set; }
    /// <summary>
    /// 地图格子位置
    /// </summary>
    public int Position { get; set; }
    public BuildingState Status { get; set; }
    /// <summary>
    /// Rotation value written to the model's rotation (y).
    /// </summary>
    public float Orientation { get; set; }
    /// <summary>
    /// 1 when a bounty is set on the building.
    /// </summary>
    public int Bounty { get; set; }
    /// <summary>
    /// 已帮助次数
    /// </summary>
    public int BountyCount { get; set; }
    /// <summary>
    /// Players who helped, comma separated.
    /// </summary>
    public string BountyPlayer { get; set; }
    /// <summary>
    /// Below 1000 a barbarian reward, 1000 to 1999 a resource reward.
    /// </summary>
    public int EncounterRewardID { get; set; }
}
