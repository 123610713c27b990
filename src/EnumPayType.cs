/// <summary>
/// Unknow is 0, and the other members count up from 10000001.
/// </summary>
public enum EnumPayType
{
	Unknow,
	BuildingSpeed = 10000001,
	MilitatySpeed,
	ExpeditionSpeed,
	RefreshCandidateKnight
}
