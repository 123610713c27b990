namespace TerritoryMessage
{
    /// <summary>
    /// New data for one building. A known building takes the data, which also refreshes its scene
    /// object; an unknown one is added as in RPC_GS2C_AddBuilding.
    /// </summary>
    public class RPC_GS2C_UpdateBuilding : ZalviTix.MessageHandler
    {
        public Data_Building building;

        public void Handle(object context)
        {
            new RPC_GS2C_AddBuilding() { building = building }.Handle(context);
        }
    }
}
