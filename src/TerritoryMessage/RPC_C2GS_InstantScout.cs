/*
 * Request carrying a target position and scene, with no Response override.
 */
using ZalviTix;

namespace TerritoryMessage
{
    public class RPC_C2GS_InstantScout : RequestPackage
    {
        public RPC_C2GS_InstantScout()
        {
        }

        public int targetPosition;
        public int targetScene;
    }
}
