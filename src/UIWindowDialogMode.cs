using System;

/// <summary>
/// 窗口模式
/// </summary>
public enum UIWindowDialogMode
{
    /// <summary>
    /// 正常模式
    /// </summary>
    Normal,

    /// <summary>
    /// Dialog模式
    /// </summary>
    Dialog,

    /// <summary>
    /// 没有实现的摄像头模式
    /// </summary>
    [Obsolete("Don't implement")]
    Camera,

    /// <summary>
    /// 子窗口模式
    /// </summary>
    Child
}
