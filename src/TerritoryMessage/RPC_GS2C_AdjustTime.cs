/*
 * Handles the server time message for a browse session by passing the territory time and a client
 * timestamp to TerritoryTime for the session's territory.
 */
using System;

namespace TerritoryMessage
{
    public class RPC_GS2C_AdjustTime : ZalviTix.MessageHandler
    {
        public DateTime territoryTime;
        public DateTime clientTime;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            // Adding back the time elapsed since clientTime brings it to the current UTC time. For
            // example, 10:00:00 received at 10:00:03 becomes 10:00:03.
            TimeSpan span = DateTime.UtcNow - clientTime;

            clientTime = clientTime.AddSeconds(span.TotalSeconds);

            TerritoryTime.InitClientTime(session.Territory.ID, territoryTime, clientTime);
        }
    }
}
