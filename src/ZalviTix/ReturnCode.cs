namespace ZalviTix
{
    /// <summary>
    /// Result codes the client makes itself. TIMEOUT is not zero, so a request that timed out
    /// reads as failed wherever result 0 means success.
    /// </summary>
    public enum ReturnCode
    {
        TIMEOUT = -1
    }
}
