/*
 * A window for sending a friend request. The player enters one name-or-email field and an optional
 * greeting, and the window then shows a message panel with the outcome. Only one of the two panels
 * is active at a time. OnShow and the return button both reset to the input panel and clear the
 * fields. OnAddFriendClick either shows a validation message or calls the web service, and
 * OnAddFriendResponse turns the reply code into localized text. OnHide dismisses the keyboards of
 * both inputs and releases them.
 */
using UnityEngine;
using SessionMessage;

public class UI_AddFriend : UIGameWindow
{
    protected AocGUIText mNameText;
    protected AocGUIText mSayHelloText;

    private Transform AddFriendPanel;   // 添加好友面板
    private Transform MessagePanel;     // 提示消息面板
    private UILabel MessageLabel;
    private Transform ReturnBtn;

    public UI_AddFriend()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;
        this.AddChildComponentMouseClick("AddFriend", this.OnAddFriendClick);
        this.AddChildComponentMouseClick("CloseBtn", this.OnCloseClick);
        this.AddChildComponentMouseClick("ReturnBtn", this.OnReturnClick);
        this.mNameText = GetChildComponent<AocGUIText>("InputNameBk");
        this.mSayHelloText = GetChildComponent<AocGUIText>("InputSayHelloBk");

        this.AddFriendPanel = this.mUIObject.transform.FindChild("AddFriendPanel");
        this.MessagePanel = this.mUIObject.transform.FindChild("MessagePanel");
        this.MessageLabel = GetChildComponent<UILabel>("MessageLabel");
        this.ReturnBtn = UIToolkits.FindChild(this.mUIObject.transform, "ReturnBtn");
    }

    public override void OnShow()
    {
        base.OnShow();

        // Showing always starts on the input panel with empty fields, so a name or greeting from
        // an earlier visit does not carry over.
        this.AddFriendPanel.gameObject.SetActiveRecursively(true);
        this.MessagePanel.gameObject.SetActiveRecursively(false);

        this.mNameText.mContent = string.Empty;
        this.mSayHelloText.mContent = string.Empty;
    }

    public override void OnHide()
    {
        base.OnHide();

        // Keyboards are hidden before the inputs are released, so no on-screen keyboard stays up
        // once the window is gone.
        mNameText.HideKeyboard();
        mSayHelloText.HideKeyboard();
        mNameText.Release();
        mSayHelloText.Release();
    }

    private void OnReturnClick(object s, UIMouseClick.ClickArgs e)
    {
        // Return goes from the message panel back to the form in the same state OnShow gives, so a
        // retry starts with empty fields.
        this.AddFriendPanel.gameObject.SetActiveRecursively(true);
        this.MessagePanel.gameObject.SetActiveRecursively(false);

        this.mNameText.mContent = string.Empty;
        this.mSayHelloText.mContent = string.Empty;
    }

    // 添加好友点击事件：
    private void OnAddFriendClick(object s, UIMouseClick.ClickArgs e)
    {
        // On an empty name no request is sent. Return stays visible so the player can go back and
        // fill the field. Both branches then switch to the message panel at the end of the method.
        if (this.mNameText.mContent == string.Empty)
        {
            this.ReturnBtn.gameObject.SetActiveRecursively(true);
            this.MessageLabel.text = "You need input either email or name!";
        }
        else
        {
            if (this.mSayHelloText.mContent == string.Empty)
            {
                this.mSayHelloText.mContent = string.Empty;
            }
            // The single input is sent as both playername and email, and the reply is routed to
            // OnAddFriendResponse.
            WebService.Call(new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl)
                .Add("action", "send_friend_request")
                .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
                .Add("playername", this.mNameText.mContent)
                .Add("email", this.mNameText.mContent)
                .Add("message", this.mSayHelloText.mContent), this.OnAddFriendResponse);

            // Return is hidden while the call is pending, so the form cannot be reopened
            // mid-request. OnAddFriendResponse shows it again.
            this.ReturnBtn.gameObject.SetActiveRecursively(false);
            this.MessageLabel.text = "Waiting for server response!";
        }
        this.MessagePanel.gameObject.SetActiveRecursively(true);
        this.AddFriendPanel.gameObject.SetActiveRecursively(false);
    }

    // 添加好友回复消息
    private void OnAddFriendResponse(int code, org.vxwo.csharp.json.JsonValue obj, object context)
    {
        // Reply codes map to text as follows: 1000034 gives the friend-limit message, 1000006 the
        // user-not-found message, and 0 the sent message. Any other code gives the generic
        // try-again text.
        if (code == 1000034)
        {//到達好友數量上限
            this.MessageLabel.text = GameData.Language["TEXTID_AddFriend_Error_Full"];
        }
        else if (code == 1000006)
        {//無法在該領主區域找到使用者
            this.MessageLabel.text = GameData.Language["TEXTID_AddFriend_Error_FindNULL"];
        }
        else if (code == 0)
        {
            this.MessageLabel.text = GameData.Language["TEXTID_AddFriend_Success_BeSent"];
        }
        else
        {
            this.MessageLabel.text = GameData.Language["TEXTID_AddFriend_Error_Again"];
        }

        // Return is shown again whatever the code, so the player can always leave the result
        // screen.
        this.ReturnBtn.gameObject.SetActiveRecursively(true);
    }

    private void ChangePosition()
    {
    }

    // 关闭界面
    private void OnCloseClick(object s, UIMouseClick.ClickArgs e)
    {
        HideWindow();
    }
}
