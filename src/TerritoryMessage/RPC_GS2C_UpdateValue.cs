namespace TerritoryMessage
{
    /// <summary>
    /// A single value of the player that the server has changed, named by its Enum_ValueType:
    /// money, prestige and embassy codes live on the account session, the bounty count on the
    /// territory and the exchange number on the protagonist.
    /// </summary>
    public class RPC_GS2C_UpdateValue : ZalviTix.MessageHandler
    {
        public Enum_ValueType type;
        public int value;

        public void Handle(object context)
        {
            BrowseSession session = context as BrowseSession;
            if (null == session)
            {
                return;
            }

            PlayerSession account = GameData.GameLogic.mUser.mSession;
            switch (type)
            {
                case Enum_ValueType.Money:
                    account.mMoney = value;
                    break;
                case Enum_ValueType.Prestige:
                    account.mUserPrestige = value.ToString();
                    break;
                case Enum_ValueType.EmbassyCode:
                    account.mEmbassyCode = value;
                    break;
                case Enum_ValueType.BountyCount:
                    session.Territory.nBountyCount = value;
                    break;
                case Enum_ValueType.OwnerEmbassyCode:
                    account.mOwnerEmbassyCode = value;
                    break;
                case Enum_ValueType.ExchangeNumber:
                    session.Territory.mProtagonist.ExchangeNumber = value;
                    break;
            }
            GameData.GameLogic.updatePlayerUI();
        }
    }
}
