/*
 * Handler that shows msg through TUI.Msg. Any context other than a browse session is ignored.
 */
namespace TerritoryMessage
{
    // territory service发给client的消息, 通知玩家显示一段弹出消息
    public class RPC_GS2C_MessageAlert : ZalviTix.MessageHandler
    {
        public string msg;
        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }
            TUI.Msg(msg);
        }
    }
}
