/*
 * Server-to-client payload wrapping one obsolete ChatMessage.
 */
using PlayerServerMessage;

namespace TerritoryMessage
{
    public class RPC_GS2C_SendChatMessage
    {
        public ChatMessage message;
    }
}
