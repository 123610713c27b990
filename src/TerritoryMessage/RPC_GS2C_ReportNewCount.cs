namespace TerritoryMessage
{
    /// <summary>
    /// How many reports the player has not read, and the index of the newest one. With unread
    /// reports the main menu flashes its reports button if that index is newer than the last
    /// one seen.
    /// </summary>
    public class RPC_GS2C_ReportNewCount : ZalviTix.MessageHandler
    {
        public int count;
        public long index;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session || count <= 0)
            {
                return;
            }

            UI_MainMenu mainMenu = UIWindowManager.Singleton.GetUIWindow<UI_MainMenu>();
            if (mainMenu != null)
            {
                mainMenu.OnNewReport(index);
            }
        }
    }
}
