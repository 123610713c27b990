/*
 * Countdown broadcast stages ordered by value, from NotSendAnyMsg at 0 through shrinking intervals
 * to PVPEnd at 8.
 */
namespace TerritoryMessage
{
    public enum Enum_PVPCountDownBroadcastStatus
    {
        NotSendAnyMsg = 0,
        Sent1HourMsg = 1,
        Sent30minsMsg = 2,
        Sent15minsMsg = 3,
        Sent10minsMsg = 4,
        Sent5minsMsg = 5,
        Sent3minsMsg = 6,
        Sent1minMsg = 7,
        PVPEnd = 8
    }
}
