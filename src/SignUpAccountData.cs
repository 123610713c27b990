/// <summary>
/// 注册账号的数据结构
/// </summary>
public struct SignUpAccountData
{
    /// <summary>
    /// Plain public string fields, so a default instance has every field null.
    /// </summary>
    public string email;
    public string account;
    public string password;
    public string code;
    public string codeuuid;
}
