/*
 * Gathers process-wide traffic figures in one shared instance. Every receive or send adds to the
 * running totals and to the bytes of the current window. The first update or dump after that
 * window has lasted INTERVAL seconds turns it into a bytes-per-second rate and raises the peak if
 * needed. All three public methods lock the same instance, and DumpStatistics closes expired
 * windows before copying everything into a NetworkStat snapshot that ToString formats.
 */
using System.Text;

public struct NetworkStat
{
    public long TotalRecvCount;
    public long TotalRecvBytes;
    public long TotalSendCount;
    public long TotalSendBytes;
    public int MaxRecvRate;
    public int MaxSendRate;
    public int LastRecvRate;
    public int LastSendRate;

    /// <summary>
    /// Rates shown come from the last closed window, while the counts and byte totals include
    /// everything recorded so far.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[NetworkStat]").AppendLine();
        sb.Append("  Send ").Append(string.Format("Cur: {0} B/s ,Max: {1} B/s", this.LastSendRate, this.MaxSendRate))
          .AppendLine();
        sb.Append("       ").Append(string.Format("Count: {0} ,Capacity {1} Bytes", this.TotalSendCount,
            this.TotalSendBytes))
            .AppendLine();
        sb.Append("  Recv ").Append(string.Format("Cur: {0} B/s ,Max: {1} B/s", this.LastRecvRate, this.MaxRecvRate))
            .AppendLine();
        sb.Append("       ").Append(string.Format("Count: {0} ,Capacity {1} Bytes", this.TotalRecvCount,
            this.TotalRecvBytes))
            .AppendLine();
        return sb.ToString();
    }
}

public class NetworkCollector
{
    /// <summary>
    /// Window length in seconds and also the rate divisor. The rate assumes exactly this span even
    /// when the window ran longer, so 12000 bytes in a window closed after 8 s reports 2400 B/s.
    /// </summary>
    readonly static int INTERVAL = 5;
    static NetworkCollector _this = new NetworkCollector();
    public static NetworkCollector Instance()
    {
        return _this;
    }

    private NetworkCollector()
    {
    }

    private long mTotalRecvCount = 0;
    private long mTotalRecvBytes = 0;
    private long mTotalSendCount = 0;
    private long mTotalSendBytes = 0;
    private int mLastRecvBytes = 0;
    private int mLastSendBytes = 0;
    private float mLastRecvTime = 0f;
    private float mLastSendTime = 0f;
    private int mMaxRecvRate = 0;
    private int mMaxSendRate = 0;
    private int mLastRecvRate = 0;
    private int mLastSendRate = 0;

    /// <summary>
    /// Runs under the lock before new bytes are counted, so the current call's bytes start the
    /// fresh window. An empty window reports 0 and leaves the peak alone, and integer division
    /// drops remainders: 14 bytes gives 2 B/s.
    /// </summary>
    private void PrepaireRecv()
    {
        float curTime = SafeTime.GetLocalTime();
        if (curTime - mLastRecvTime >= INTERVAL)
        {
            if (mLastRecvBytes > 0)
            {
                mLastRecvRate = mLastRecvBytes / INTERVAL;
                if (mLastRecvRate > mMaxRecvRate)
                {
                    mMaxRecvRate = mLastRecvRate;
                }
                mLastRecvBytes = 0;
            }
            else
            {
                mLastRecvRate = 0;
            }
            mLastRecvTime = curTime;
        }

    }
    public void UpdateRecvBytes(int bytes)
    {
        // This is the same lock as the send and dump paths, because receive counts come from the
        // session thread and send counts come from socket callbacks.
        lock (_this)
        {
            PrepaireRecv();
            ++mTotalRecvCount;
            mTotalRecvBytes += bytes;
            mLastRecvBytes += bytes;
        }
    }

    private void PrepaireSend()
    {
        float curTime = SafeTime.GetLocalTime();
        if (curTime - mLastSendTime >= INTERVAL)
        {
            if (mLastSendBytes > 0)
            {
                mLastSendRate = mLastSendBytes / INTERVAL;
                if (mLastSendRate > mMaxSendRate)
                {
                    mMaxSendRate = mLastSendRate;
                }
                mLastSendBytes = 0;
            }
            else
            {
                mLastSendRate = 0;
            }
            mLastSendTime = curTime;
        }
    }
    public void UpdateSendBytes(int bytes)
    {
        lock (_this)
        {
            PrepaireSend();
            ++mTotalSendCount;
            mTotalSendBytes += bytes;
            mLastSendBytes += bytes;
        }
    }
    /// <summary>
    /// Closing expired windows here lets the rates move on even when no traffic calls the update
    /// methods; after a full silent window they read 0.
    /// </summary>
    public void DumpStatistics(out NetworkStat stat)
    {
        lock (_this)
        {
            PrepaireSend();
            PrepaireRecv();
            stat.TotalRecvCount = mTotalRecvCount;
            stat.TotalRecvBytes = mTotalRecvBytes;
            stat.TotalSendCount = mTotalSendCount;
            stat.TotalSendBytes = mTotalSendBytes;
            stat.LastRecvRate = mLastRecvRate;
            stat.LastSendRate = mLastSendRate;
            stat.MaxRecvRate = mMaxRecvRate;
            stat.MaxSendRate = mMaxSendRate;
        }
    }
}
