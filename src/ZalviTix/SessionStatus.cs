/*
 * Two session states: Initialed is 0, the default, and Completed is 1.
 */
namespace ZalviTix
{
    public enum SessionStatus
    {
        Initialed,
        Completed
    }
}
