/// <summary>
/// Result codes of the web service and the game server. Zero is success under each of the
/// names the callers use; any other code is an error whose text is the language entry
/// "ErrorCode" + code.
/// </summary>
public enum AocCode
{
    OK = 0,
    SUCCEED = 0,
    eSuccess = 0
}
