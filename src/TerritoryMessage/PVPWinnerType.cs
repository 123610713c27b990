/*
 * Explicit values run 1 to 3, so zero matches no member, None included.
 */
namespace TerritoryMessage
{
    public enum PVPWinnerType
    {
        Alliance=1,

        Player=2,

        None=3
    }
}
