/*
 * Event arguments that carry a client session together with its connection state, both settable
 * after construction.
 */
using System;

using ZalviTix;


/// <summary>
/// 连接状态变化事件投递参数
/// </summary>
public class ConnectionStateChangeArgs : EventArgs
{
    public ConnectionStateChangeArgs () { }

    public ClientSession Session { get; set; }

    public GameConnectionState State { get; set; }
}
