/// <summary>
/// Carries a success flag, a message string and a JSON payload string.
/// </summary>
public class Data_ResponseData
{

    public bool Success
    {
        get;
        set;
    }

    public string Message
    {
        get;
        set;
    }

    public string JsonValue
    {
        get;
        set;
    }
}
