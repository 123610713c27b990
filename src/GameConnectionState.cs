    /// <summary>
    /// 连接状态
    /// </summary>
    public enum GameConnectionState
    {
        //未连接
        Offline = 0,
        //连接中
        Connection = 1,
        //连接成功
        Connecting = 2,
        //连接失败
        Failure = 3,
        //重连失败
        Disconnect = 4,
        //重连中
        ReConnectioning = 5
    }
