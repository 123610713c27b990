namespace TerritoryMessage
{
    /// <summary>
    /// An army sent towards a fortress. It is kept and shown like any other expedition, so the
    /// fortress owner's incoming-attack tip counts it.
    /// </summary>
    public class RPC_GS2C_SendArmy_Fprtress : ZalviTix.MessageHandler
    {
        public Data_Expedition expedition;

        public void Handle(object context)
        {
            new RPC_GS2C_LoadExpedition() { expedition = expedition }.Handle(context);
        }
    }
}
