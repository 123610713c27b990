/// <summary>
/// Four implicit values, from Quest_Add at 0 through Text_Notify at 3.
/// </summary>
public enum MessageType
{
    Quest_Add,
    Quest_Progress,
    Quest_Completed,
    Text_Notify,
}
