/// <summary>
/// 消息类型
/// </summary>
public enum Enum_MessageType
{
    /// <summary>
    /// 收到的消息
    /// </summary>
    Received,

    /// <summary>
    /// 发送的消息
    /// </summary>
    Sent,

    /// <summary>
    /// 通知信息
    /// </summary>
    Notification
}

/// <summary>
/// 分类
/// </summary>
public enum Enum_Message
{
    /// <summary>
    /// 资源
    /// </summary>
    Resource,

    /// <summary>
    /// 报告
    /// </summary>
    Report
}
