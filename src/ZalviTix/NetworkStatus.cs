namespace ZalviTix
{
    /// <summary>
    /// Connection states a ClientSession posts as NetworkEvent.StatusHandler.status; each value
    /// is the StatusHandler code it stands for (Connected, Reconnecting, Disconnected,
    /// ConnectFailed).
    /// </summary>
    public enum NetworkStatus
    {
        Connected = 1,
        Reconnected = 2,
        Error = 3,
        Busy = 4
    }
}
