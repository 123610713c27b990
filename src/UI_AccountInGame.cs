using UnityEngine;

/// <summary>
/// The account page opened from the settings window: the account's e-mail and player name. An
/// account without an e-mail (the device account made at first start) shows as unregistered.
/// </summary>
public class UI_AccountInGame : UIGameWindow
{
    private UILabel lbl_title;
    private UILabel lbl_account;
    private UILabel lbl_account_data;
    private UILabel lbl_name;
    private UILabel lbl_name_data;

    public override void OnCreate()
    {
        base.OnCreate();

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_account = GetChildComponent<UILabel>("lbl_account");
        lbl_account_data = GetChildComponent<UILabel>("lbl_account_data");
        lbl_name = GetChildComponent<UILabel>("lbl_name");
        lbl_name_data = GetChildComponent<UILabel>("lbl_name_data");

        AddChildComponentMouseClick("close", OnClose);
    }

    public override void OnShow()
    {
        base.OnShow();

        UpdateLanguage();
        UpdateUIData();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_title.text = GameData.Language["TEXTID_LABEL_Account"];
        lbl_account.text = GameData.Language["TEXTID_LABEL_Email"];
        lbl_name.text = GameData.Language["Name"];
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        PlayerSession session = GameData.GameLogic.mUser.mSession;
        // Registered accounts log in with an e-mail; the device account's name has no '@'.
        lbl_account_data.text = session.mAccount.IndexOf("@") == -1 ? GameData.Language["TEXTID_LABEL_Unregistered"] : session.mAccount;
        lbl_name_data.text = session.mUserName;
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
}
