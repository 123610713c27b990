/// <summary>
/// Unacceptable is 0, so a default-initialized status is Unacceptable, and Failed is 5.
/// </summary>
public enum QuestStatus
{
    Unacceptable = 0,
    Acceptable,
    Accepted,
    Finished,
    Submited,
    Failed
}
