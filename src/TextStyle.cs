/// <summary>
/// Implicit values run from Email 0 to MultiLineDefault65 at 5, so inserting a member renumbers
/// those after it.
/// </summary>
public enum TextStyle
{
    /// <summary>
    /// 邮箱格式
    /// </summary>
    Email,
    
    /// <summary>
    /// 昵称格式
    /// </summary>
    SingleLineLimitDefault,

    /// <summary>
    /// 单行无限制格式
    /// </summary>
    SingleLineDefault,

    /// <summary>
    /// 多行1000字符格式
    /// </summary>
    MultiLineDefault1000,

    /// <summary>
    /// 密码格式
    /// </summary>
    Password,

    /// <summary>
    /// 65个字符革命多行
    /// 应用环境 帝国名多行输入
    /// </summary>
    MultiLineDefault65
}
