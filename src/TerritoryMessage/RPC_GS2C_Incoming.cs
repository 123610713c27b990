using System.Collections.Generic;

namespace TerritoryMessage
{
    /// <summary>
    /// The attacks on their way to the player, asked for with RPC_C2GS_Incoming; shown in the
    /// incoming-attacks window.
    /// </summary>
    public class RPC_GS2C_Incoming : ZalviTix.MessageHandler
    {
        public List<Data_IncomingAttack> listIncoming;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            UI_IncomingAttacks form = UIWindowManager.Singleton.GetUIWindow<UI_IncomingAttacks>();
            if (form == null)
            {
                form = UIWindowManager.Singleton.CreateWindow<UI_IncomingAttacks>();
            }
            form.SetData(null != listIncoming ? listIncoming : new List<Data_IncomingAttack>());
            form.ShowDialogWindow();
        }
    }
}
