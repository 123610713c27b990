/// <summary>
/// Index of a resource icon in UI_Resource.GetIconLocalPosition; the help reward flies to gold.
/// </summary>
public enum TOKEN
{
    AP,
}
