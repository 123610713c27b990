namespace TerritoryMessage
{
    /// <summary>
    /// New data for one knight, copied into the territory's knight of the same ID so that
    /// holders of that object see it, or added when unknown.
    /// </summary>
    public class RPC_GS2C_UpdateKnightData : ZalviTix.MessageHandler
    {
        public Data_Knight knight;

        public void Handle(object context)
        {
            new RPC_GS2C_AddKnight() { knight = knight }.Handle(context);
        }
    }
}
