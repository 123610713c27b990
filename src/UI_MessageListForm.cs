/*
 * Shows a mail window with three tabs: received (type 0), sent (type 1) and notifications (type
 * 2). Each tab shows pages of up to mPageSize rows held in mMessageData. Pages are requested
 * through the session's GetMessage with a page size, a zero-based page index and a type. The
 * SetData overloads fill the rows from a message list or notification result, then store the
 * one-based page, page count and type, and refresh labels, pager buttons and the highlighted tab.
 * Notification read state lives only on the device, as a comma-separated ID list in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using org.vxwo.csharp.json;
using Network;
using System.Text;

public class UI_MessageListForm : UIGameWindow
{
    #region UI组件
    protected UILabel lbl_title;
    protected UIImageButton btn_received;
    protected UIImageButton btn_sent;
    protected UIImageButton btn_notifition;
    protected UILabel lbl_object;
    protected UILabel lbl_subject;
    protected UILabel lbl_value;
    protected UIGrid table;
    protected Transform message;
    protected UIImageButton btn_first;
    protected UIImageButton btn_pre;
    protected UIImageButton btn_next;
    protected UIImageButton btn_last;
    protected UILabel lbl_page;
    protected UIImageButton btn_delete;
    protected UIImageButton btn_makeasread;
    protected UIImageButton mItemButton;
    #endregion

    #region 附加状态
    /// <summary>
    /// Text colour for unread rows; mMark below is used for read ones.
    /// </summary>
    public Color mNormal = GlobalStyle.MakeColor(208, 229, 117);
    public Color mMark = GlobalStyle.MakeColor(216, 227, 228);
    protected readonly string mSelectedSprite = "report_selected";
    protected readonly string mNotSelectedSprite = "report_not_selected";
    /// <summary>
    /// Sprite passed to each row's Reset to restore its tick button after a refresh, delete or
    /// mark-as-read.
    /// </summary>
    protected readonly string mSelectedButton = "Select_button_1";
    private UITableItemManager<UI_MessageData> mMessageData = new UITableItemManager<UI_MessageData>();
    /// <summary>
    /// Notification IDs the player has read, mirrored to PlayerPrefs. Filled by
    /// GetNotificationMessagesCache and trimmed by RemoveNotificationMessageCache.
    /// </summary>
    protected List<int> mNotificationReadedList = new List<int>();
    /// <summary>
    /// Static, so every instance and every GetMessage call here shares the same page size of 8.
    /// </summary>
    public static int mPageSize = 8;
    #endregion

    #region 动态属性
    public int mMessageType { get; set; }
    public int mPageCount { get; set; }
    /// <summary>
    /// One-based current page. The paging handlers convert it back into zero-based indexes for
    /// GetMessage.
    /// </summary>
    public int mPage { get; set; }
    #endregion

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();
        // Empties the row list so rows from the previous visit don't show while Init's requests
        // run.
        mMessageData.Count = 0;
        Init();
    }

    public override void OnHide()
    {
        base.OnHide();
        ButtonClick(mItemButton);
    }

    /// <summary>
    /// Fills rows from one page of mail, one row per entry in result.Messages. An empty name falls
    /// back to the friend-list entry for PlayerID, then to the localized system label. Names are
    /// then cut to 15 by CutString.
    /// </summary>
    public void SetData(WSRMessageList result, int type)
    {
        mMessageData.Count = result.Messages.Count;
        int i = 0;
        foreach (var msg in result.Messages)
        {
            //人名添加判定
            string name = msg.OthersName;
            if(string.IsNullOrEmpty(name))
            {
                if (GameData.GameLogic.mUser.FriendList.ContainsKey(msg.PlayerID))
                    name = GameData.GameLogic.mUser.FriendList[msg.PlayerID].name;
                else
                    name = GameData.Language["UI_Message_System"];

            }
            mMessageData[i].lbl_object_data.text = UIConditionManager.CutString(name, 15);

            mMessageData[i].lbl_subject_data.text = msg.Subject;
            // Midnight of the local day. A message created after it shows its time (9:05:03
            // becomes "09:05:03"); an older one shows month/day/two-digit year.
            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            if (today < msg.CreateDate)
                mMessageData[i].lbl_value_data.text = string.Format("{0:D2}:{1:D2}:{2:D2}", msg.CreateDate.Hour, msg.CreateDate.Minute, msg.CreateDate.Second);
            else
                mMessageData[i].lbl_value_data.text = string.Format("{0:D2}/{1:D2}/{2}", msg.CreateDate.Month, msg.CreateDate.Day, msg.CreateDate.Year % 100);
            mMessageData[i].IsSelected = false;
            // Applied after IsSelected so the tick button's normal and Background sprites end up
            // as mSelectedButton.
            mMessageData[i].Reset = mSelectedButton;
            mMessageData[i].MsgID = msg.MsgID;
            mMessageData[i].IsReaded = msg.Readed == 1;
            // Read rows (Readed == 1) get mMark; unread ones get mNormal.
            mMessageData[i].SetColor = (msg.Readed == 1 ? mMark : mNormal);
            mMessageData[i].Select = OnSelect;
            mMessageData[i].Click = OnClick;
            ++i;

            if (i >= mPageSize)
                continue;
        }

        table.Reposition();
        ResetWidget();
        // The server's page index is zero-based, so adding 1 stores a one-based mPage.
        SetData(result.PageCount, result.Page + 1, type);
    }

    /// <summary>
    /// Fills rows from the whole notification result as a single page. The object column always
    /// shows the system label. IsReaded stays false, so read state shows only through colour, taken
    /// from the local list that GetNotificationMessagesCache loads first.
    /// </summary>
    public void SetData(WSRNotification result, int type)
    {
        GetNotificationMessagesCache();

        mMessageData.Count = result.Res.Count;
        int i = 0;
        foreach (var msg in result.Res)
        {
            mMessageData[i].lbl_object_data.text = GameData.Language["UI_Message_System"];

            mMessageData[i].lbl_subject_data.text = msg.Title;
            DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            if (today < msg.StartTime)
                mMessageData[i].lbl_value_data.text = string.Format("{0:D2}:{1:D2}:{2:D2}", msg.StartTime.Hour, msg.StartTime.Minute, msg.StartTime.Second);
            else
                mMessageData[i].lbl_value_data.text = string.Format("{0:D2}/{1:D2}/{2}", msg.StartTime.Month, msg.StartTime.Day, msg.StartTime.Year % 100);
            mMessageData[i].IsSelected = false;
            mMessageData[i].Reset = mSelectedButton;
            mMessageData[i].MsgID = msg.NotificationID;
            mMessageData[i].IsReaded = false;
            mMessageData[i].SetColor = (mNotificationReadedList.Contains(msg.NotificationID) ? mMark : mNormal);
            mMessageData[i].Select = OnSelect;
            mMessageData[i].Click = OnClick;

            ++i;

            if (i >= mPageSize)
                continue;
        }

        table.Reposition();
        ResetWidget();
        // The page count is derived locally. For example, 17 notifications at 8 per page give
        // CeilToInt(2.125) = 3. The page is always 1.
        int pageCount = Mathf.CeilToInt((float)result.Res.Count / (float)mPageSize);
        SetData(pageCount, 1, type);
    }

    /// <summary>
    /// Stores the paging state and rebuilds the window chrome: page label, pager buttons, tab
    /// captions with counts, and the highlight for the current type.
    /// </summary>
    protected void SetData(int count, int page, int type)
    {
        mPageCount = count;
        mPage = page;
        mMessageType = type;

        // With a page count of 0 or a page of 0, the label still reads "1/1".
        lbl_page.text = string.Format("{0}/{1}", (mPage > 0 ? mPage : 1), (mPageCount > 0 ? mPageCount : 1));
        this.Enable(btn_first, true);
        this.Enable(btn_pre, true);
        this.Enable(btn_next, true);
        this.Enable(btn_last, true);
        // All four buttons are enabled first. Then first/previous are disabled on page 1 and
        // next/last on the last page. With a count of 0 and page 1, both pairs end up disabled.
        if (mPage <= 1)
        {
            this.Enable(btn_first, false);
            this.Enable(btn_pre, false);
            this.Enable(btn_first, false);
            this.Enable(btn_pre, false);
        }
        if (mPage >= mPageCount)
        {
            this.Enable(btn_next, false);
            this.Enable(btn_last, false);
            this.Enable(btn_next, false);
            this.Enable(btn_last, false);
        }

        //通知的删除按钮禁用
        this.Enable(btn_delete, true);
        if (mMessageType == 2)
                this.Enable(btn_delete, false);

        lbl_title.text = GameData.Language["UI_MessageListForm_Title"];
        // The received-tab count arrives through a callback, so that caption may change after the
        // rest of this method has run.
        GameData.GameLogic.mUser.mSession.GetMessageState(num =>
        {
            if (num != 0)
                btn_received.Text(string.Format("{0}[{1}]", GameData.Language["UI_Message_Received"], num));
            else
                btn_received.Text(GameData.Language["UI_Message_Received"]);
        });
        btn_sent.Text(GameData.Language["UI_Message_Sent"]);

        int notificationNum = 0;
        if (GameData.GameLogic.mUser.mSession.mNotificationList != null)
        {
            // The stored read IDs are loaded here too, since the window may open on another tab.
            GetNotificationMessagesCache();
            // The read list has already been intersected with the session list, so this counts
            // unread ones. For example, 5 notifications with 2 read show "[3]".
            notificationNum = GameData.GameLogic.mUser.mSession.mNotificationList.Count - mNotificationReadedList.Count;
        }
        if (notificationNum > 0)
            btn_notifition.Text(string.Format("{0}[{1}]", GameData.Language["UI_Message_Notification"], notificationNum));
        else
            btn_notifition.Text(GameData.Language["UI_Message_Notification"]);

        lbl_subject.text = GameData.Language["UI_Message_Subject"];
        lbl_value.text = GameData.Language["UI_Message_Date"];
        btn_delete.Text(GameData.Language["TEXTID_LABEL_Delete"]);
        btn_makeasread.Text(GameData.Language["Mark As Read"]);

        // Highlights the tab for the current type. ButtonClick also restores whichever tab was
        // highlighted before.
        switch (mMessageType)
        {
            case 2: ButtonClick(btn_notifition); break;
            case 0: ButtonClick(btn_received); break;
            case 1: ButtonClick(btn_sent); break;
        }
        ResetWidget();
    }

    /// <summary>
    /// Parses the saved string and skips entries that aren't integers, such as the single empty
    /// entry produced by an empty string. IDs are appended as found. The prune that follows removes
    /// duplicates, since Intersect yields distinct values.
    /// </summary>
    protected void GetNotificationMessagesCache()
    {
        List<string> messagesPlace = PlayerPrefs.GetString("NotificationMessages").Split(',').ToList<string>();
        if (messagesPlace != null)
        {
            foreach (string id in messagesPlace)
            {
                int id_int = 0;
                if (int.TryParse(id, out id_int))
                {
                    mNotificationReadedList.Add(id_int);
                }
            }
        }
        RemoveNotificationMessageCache();
    }

    /// <summary>
    /// Acts only on the notifications tab. Adds each ticked row's ID to the read list once, then
    /// prunes and saves.
    /// </summary>
    protected void AddNotificationMessageCache()
    {
        if (mMessageType != 2)
            return;

        foreach (var item in mMessageData)
        {
            if (!item.IsSelected)
                continue;
            if (!mNotificationReadedList.Contains(item.MsgID))
                mNotificationReadedList.Add(item.MsgID);
        }

        RemoveNotificationMessageCache();
    }

    /// <summary>
    /// Keeps only read IDs that are still in the session's notification list, so notifications no
    /// longer listed drop out of the saved string. If that list is null, the read list is emptied.
    /// Always ends by saving.
    /// </summary>
    protected void RemoveNotificationMessageCache()
    {
        List<int> tempMesages = new List<int>();
        if (GameData.GameLogic.mUser.mSession.mNotificationList != null)
            tempMesages = mNotificationReadedList.Intersect(GameData.GameLogic.mUser.mSession.mNotificationList).ToList();
        mNotificationReadedList = tempMesages;
        UpDataNotificationMessageCache();
    }

    /// <summary>
    /// Writes the read list as IDs joined by commas with no trailing comma; for example, 4, 9 and
    /// 12 become "4,9,12".
    /// </summary>
    protected void UpDataNotificationMessageCache()
    {
        bool bFirst = true;
        StringBuilder builder = new StringBuilder();

        foreach (int id in mNotificationReadedList)
        {
            if (!bFirst)
                builder.Append(",");
            bFirst = false;

            builder.Append(id);
        }

        PlayerPrefs.SetString("NotificationMessages", builder.ToString());
    }

    /// <summary>
    /// Keeps one tab highlighted. SetButtonState swaps the normal and pressed sprites, so calling
    /// it on mItemButton swaps the old tab back before the new one is swapped. Passing the current
    /// button swaps it twice, leaving its sprites as they were.
    /// </summary>
    protected void ButtonClick(UIImageButton button)
    {
        if (mItemButton != null)
            SetButtonState(mItemButton);

        mItemButton = button;
        SetButtonState(button);
    }

    /// <summary>
    /// Swaps the normal and pressed sprites, then copies the new normal sprite to the Background
    /// child, which is the sprite actually drawn.
    /// </summary>
    protected void SetButtonState(UIImageButton button)
    {
        if (null == button)
            return;

        string normalSprite = button.normalSprite;
        button.normalSprite = button.pressedSprite;
        button.pressedSprite = normalSprite;
        UIToolkits.GetChildComponent<UISprite>(button.gameObject.transform, "Background").spriteName = button.normalSprite;
    }

    #region 请求数据
    /// <summary>
    /// Opens on the notifications tab when CheckHaveUnreadNotifcation reports unread ones,
    /// otherwise on received, always at page index 0. If the session has no notification data yet,
    /// the list is fetched first and the same choice is made in its callback.
    /// </summary>
    private void Init()
    {
        bool bNewNotifcation = false;
        if (GameData.GameLogic.mUser.mSession.mNotification == null)
        {
            GetNotificationList();
        }
        else
        {
            bNewNotifcation = GameData.GameLogic.mUser.mSession.CheckHaveUnreadNotifcation();
            if (bNewNotifcation)
                GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 2);
            else
                GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 0);
        } 
    }

    void GetNotificationList()
    {
        GameData.GameLogic.mUser.mSession.GetNotification(
        (Network.WSRNotification Notification) =>
        {
            // Replaces the session's ID list with the IDs in this result.
            // RemoveNotificationMessageCache and the unread count in SetData both read this list.
            GameData.GameLogic.mUser.mSession.mNotificationList = new List<int>();
            foreach (var item in Notification.Res)
                GameData.GameLogic.mUser.mSession.mNotificationList.Add(item.NotificationID);

            bool bNewNotifcation = GameData.GameLogic.mUser.mSession.CheckHaveUnreadNotifcation();
            if (bNewNotifcation)
                GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 2);
            else
                GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 0);
        });
    }
    #endregion

    #region UI方法
    /// <summary>
    /// Binds the named children, wires each button to its handler and prepares row items under the
    /// "message" node. Must run before any SetData, which writes to these fields.
    /// </summary>
    protected void Init_UI_Form()
    {
        lbl_title = this.GetChildComponent<UILabel>("lbl_title");
        btn_received = this.GetChildComponent<UIImageButton>("btn_received");
        btn_sent = this.GetChildComponent<UIImageButton>("btn_sent");
        btn_notifition = this.GetChildComponent<UIImageButton>("btn_notifition");
        lbl_object = this.GetChildComponent<UILabel>("lbl_object");
        lbl_subject = this.GetChildComponent<UILabel>("lbl_subject");
        lbl_value = this.GetChildComponent<UILabel>("lbl_value");
        table = this.GetChildComponent<UIGrid>("table");
        btn_first = this.GetChildComponent<UIImageButton>("btn_first");
        btn_pre = this.GetChildComponent<UIImageButton>("btn_pre");
        btn_next = this.GetChildComponent<UIImageButton>("btn_next");
        btn_last = this.GetChildComponent<UIImageButton>("btn_last");
        lbl_page = this.GetChildComponent<UILabel>("lbl_page");
        btn_delete = this.GetChildComponent<UIImageButton>("btn_delete");
        btn_makeasread = this.GetChildComponent<UIImageButton>("btn_makeasread");

        message = UIToolkits.FindChild(mUIObject.transform, "message");

        AddChildComponentMouseClick("close", OnClose);
        AddChildComponentMouseClick("btn_delete", OnDelete);
        AddChildComponentMouseClick("btn_makeasread", OnMakeAsRead);
        AddChildComponentMouseClick("btn_first", OnFirst);
        AddChildComponentMouseClick("btn_last", OnLast);
        AddChildComponentMouseClick("btn_pre", OnPrevious);
        AddChildComponentMouseClick("btn_next", OnNext);
        AddChildComponentMouseClick("btn_received", OnReceived);
        AddChildComponentMouseClick("btn_sent", OnSent);
        AddChildComponentMouseClick("btn_notifition", OnNotification);

        mMessageData.Init(message);
        ResetWidget();
    }

    /// <summary>
    /// Each tab handler asks for its first page (index 0) and renames the object column header. The
    /// sent tab labels it with the received text; the other two use the sender text.
    /// </summary>
    protected void OnReceived(object obj, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 0);
        lbl_object.text = GameData.Language["UI_Message_Sender"];
    }

    protected void OnSent(object obj, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 1);
        lbl_object.text = GameData.Language["UI_Message_Received"];
    }

    protected void OnNotification(object obj, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, 2);
        lbl_object.text = GameData.Language["UI_Message_Sender"];
    }

    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    /// <summary>
    /// Sends the IDs of ticked rows joined by commas; if none are ticked, nothing is sent. Every
    /// row's tick sprite is reset first, whether ticked or not. On a zero result, the current page
    /// (mPage - 1, zero-based) is reloaded.
    /// </summary>
    protected void OnDelete(object sender, UIMouseClick.ClickArgs args)
    {
        StringBuilder builder = new StringBuilder();

        bool bFirst = true;

        foreach (var item in mMessageData)
        {
            item.Reset = mSelectedButton;
            if (!item.IsSelected)
                continue;

            if (!bFirst)
                builder.Append(",");
            bFirst = false;

            builder.Append(item.MsgID);
        }

        string id_str = builder.ToString();

        if (string.IsNullOrEmpty(id_str))
            return;

        WebService.Call(new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl)
            .Add("action", "remove_message")
            .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
            .Add("msgids", id_str)
            .Add("direction", mMessageType)
            .Add("pagesize", mPageSize),
                     (id, josn, obj) =>
                     {
                         if (id == 0)
                         {
                             GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 1, mMessageType);
                         }
                     });
    }

    /// <summary>
    /// Works like OnDelete but marks the ticked rows as read. On the notifications tab, the ticked
    /// IDs are saved to the local read list before the empty check. The page is then reloaded
    /// whatever the result; on other tabs, only on a zero result.
    /// </summary>
    protected void OnMakeAsRead(object sender, UIMouseClick.ClickArgs args)
    {
        StringBuilder builder = new StringBuilder();

        bool bFirst = true;
        foreach (var item in mMessageData)
        {
            item.Reset = mSelectedButton;
            if (!item.IsSelected)
                continue;

            if (!bFirst)
                builder.Append(",");
            bFirst = false;

            builder.Append(item.MsgID);
        }

        AddNotificationMessageCache();

        string id_str = builder.ToString();

        if (string.IsNullOrEmpty(id_str))
            return;

        WebService.Call(new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl)
            .Add("action", "readed_message")
            .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
            .Add("msgids", id_str)
            .Add("direction", mMessageType)
            .Add("pagesize", mPageSize),
            (id, josn, obj) =>
            {
                if (id == 0)
                {
                    GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 1, mMessageType);
                }
                else if (mMessageType == 2)
                {
                    GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 1, mMessageType);
                }
            });
    }

    /// <summary>
    /// Toggles the row's tick. Each write to IsSelected also updates the tick button's sprites.
    /// </summary>
    protected void OnSelect(UI_MessageData item)
    {
        if (item == null)
            return;

        item.IsSelected = !item.IsSelected;
    }

    /// <summary>
    /// Requests the message body, whose reply goes to request_RequestCompleted. On the
    /// notifications tab, the row is ticked and AddNotificationMessageCache records every ticked
    /// row as read. The current page is then reloaded so the row's colour updates.
    /// </summary>
    protected void OnClick(UI_MessageData item)
    {
        if (item == null)
            return;

        GameData.GameLogic.mUser.mSession.GetMessageContent
        (
            item.MsgID,
            mMessageType,
            request_RequestCompleted
        );

        if (mMessageType == 2)
        {
            item.IsSelected = true;
            AddNotificationMessageCache();
            GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 1, mMessageType);
        }
    }

    /// <summary>
    /// Invitations are recognised when Command equals the localized invitation title. Their Content
    /// holds a territory ID and, after a '|', its name. Any other message opens
    /// UI_MessageContentForm as a child window and tells the server it was read, reloading the
    /// current page on a zero result.
    /// </summary>
    void request_RequestCompleted(bool successed, WSRMessageContent content)
    {
        if (!successed)
            return;

        if (GameData.Language["UI_Message_InviteToConquest"] == content.Command)
        {
            WSRFriendItem item;
            string friendName = string.Empty;
            int territoryID = 0;
            string[] infoList = content.Content.Split('|');
            // A non-numeric first part leaves territoryID at 0. The ID is parsed again from
            // Content when the player accepts.
            int.TryParse(infoList[0], out territoryID);
            string territoryName = string.Empty;
            if (infoList.Length >= 2)
                territoryName = infoList[1];

            if (!string.IsNullOrEmpty(content.OthersName))
                friendName = content.OthersName;
            else if (GameData.GameLogic.mUser.FriendList.TryGetValue(content.PlayerID, out item))
                friendName = item.name;
            // On the sent tab the box only informs. On other tabs it offers to join, and
            // cancelling hides this window.
            if (mMessageType == 1)
            {
                UI_MessageBox2.ShowWindow(
                    GameData.Language["UI_Message_InviteToConquest"],
                    string.Format(GameData.Language["TEXTID_Profile_I_InvitetoCampaign"],friendName,territoryName),
                    context =>
                {
                    //do nothing
                });
            }
            else
            {
                UI_MessageBox2.ShowWindow(
                    GameData.Language["UI_Message_InviteToConquest"], 
                    string.Format(GameData.Language["TEXTID_Profile_InvitetoCampaign"], friendName, territoryName),
                    context =>
                {
                    int id = 0;
                    if (int.TryParse(content.Content.Split('|')[0], out id))
                        JoinTerritory(id);
                    else
                        TUI.Msg(GameData.Language["ErrorInvalidCampaignID"]);
                },
                    context =>
                    {
                        HideWindow();
                    });

                // This list window is hidden right after the invitation box is shown.
                HideWindow();
            }
        }
        else
        {
            UI_MessageContentForm msgcontent = UIWindowManager.Singleton.CreateWindow<UI_MessageContentForm>();
            msgcontent.SetContent(content, mMessageType);
            msgcontent.ShowAsChildWindow();

            StringBuilder builder = new StringBuilder();

            builder.Append(content.MsgID);

            string id_str = builder.ToString();

            if (string.IsNullOrEmpty(id_str))
                return;

            WebService.Call(new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl)
                .Add("action", "readed_message")
                .Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey)
                .Add("msgids", id_str)
                .Add("direction", mMessageType)
                .Add("pagesize", mPageSize),
                (id, josn, obj) =>
                {
                    if (id == 0)
                    {
                        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 1, mMessageType);
                    }
                });
        }
    }


    /// <summary>
    /// Checks three things in order: that the empire has a WarInstitute, that a convoy limit exists
    /// for its level, and that the player is not already browsing this territory's campaign. It
    /// shows a message and stops at the first failure. Otherwise it accepts on the server and
    /// continues in AcceptInvateToCampaign.
    /// </summary>
    void JoinTerritory(int territoryID)
    {
        Data_Building building = GameData.GameLogic.GetEmpire().GetBuildingByType(BuildingType.WarInstitute);
        if (building == null)
        {
            TUI.Msg(GameData.Language["ErrorNoWarInstitute"]);
            return;
        }

        Data_WarInstituteConvoyLimit warInstituteStrLimit =
            GameData.Instance.GetWarInstituteConvoyLimit(building.Level);

        if (warInstituteStrLimit == null)
        {
            TUI.Msg(GameData.Language["ErrorWarInstituteConvoyLimit"]);
            return;
        }

        if (GameData.GameLogic.IsBrowseSession(territoryID))
        {
            TUI.Msg(GameData.Language["ErrorAlreadyJoinCampaign"]);
            Debug.LogWarning("already join campaign.territoryID = " + territoryID);
            return;
        }
        GameData.GameLogic.mUser.mSession.AcceptInvateToCampaign( 
            () =>
        {
            AcceptInvateToCampaign(territoryID,warInstituteStrLimit);
        });
    }

    /// <summary>
    /// Looks up the territory and reports an error if it isn't found. Otherwise it opens the
    /// conquest window on the left anchor, sets its tween to slide from x 0 to x 250, shows it and
    /// hands it the conquest info.
    /// </summary>
    void AcceptInvateToCampaign(int territoryID, Data_WarInstituteConvoyLimit current)
    {
        Data_Distribute_TerritoryAndServer territoryAndServer =
            GameData.Instance.GetCampaign(territoryID);

        if (territoryAndServer == null)
        {
            TUI.Msg(GameData.Language["ErrorNoFindCampaign"]);
            Debug.LogWarning("don't find territroy");
            return;
        }
        ConquestInfo conquest = new ConquestInfo();
        conquest.Territory = territoryAndServer;
        
        UI_WarInstitute_Conquest warInstituteConquest = UIWindowManager.Singleton.CreateWindow<UI_WarInstitute_Conquest>(UIWindowManager.Anchor.Left);
        AocTweenPosition tweenPosition = warInstituteConquest.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        tweenPosition.from = new UnityEngine.Vector3(0, 0, 0);
        tweenPosition.to = new UnityEngine.Vector3(250, 0, 0);
        warInstituteConquest.ShowDialogWindow();
        warInstituteConquest.SetConquest(conquest, 3);
    }


    /// <summary>
    /// Paging converts the one-based mPage into zero-based indexes. With mPage 3, previous asks for
    /// index 1 (page 2) and next for index 3 (page 4). Last asks for mPageCount - 1 and first for
    /// 0.
    /// </summary>
    protected void OnPrevious(object sender, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage - 2, mMessageType);
    }

    protected void OnNext(object sender, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPage, mMessageType);
    }

    protected void OnLast(object sender, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, mPageCount - 1, mMessageType);
    }

    protected void OnFirst(object sender, UIMouseClick.ClickArgs args)
    {
        GameData.GameLogic.mUser.mSession.GetMessage(mPageSize, 0, mMessageType);
    }
    #endregion
}
