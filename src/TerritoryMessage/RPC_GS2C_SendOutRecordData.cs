using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The convoys the player has sent out to other territories, asked for with
    /// RPC_C2GS_GetPlayerOutRecord; replaces the record list the war institute reads.
    /// </summary>
    public class RPC_GS2C_SendOutRecordData : ZalviTix.MessageHandler
    {
        public List<Data_ConveyMessage> listOutRecord;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            GameData.Instance.mOutRecordMessageList = null != listOutRecord ? listOutRecord : new List<Data_ConveyMessage>();
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
