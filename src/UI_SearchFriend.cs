/*
 * Lets the player find friends in three modes: Add lists friends already in the game, Invite lists
 * friends who are not, and Search sends a request by name or email. Add and Invite query the web
 * service, store each returned friend in GameData's friend cache with its type, start avatar
 * downloads, then rebuild the item table from that cache filtered by type. mItemButton holds the
 * current mode's button, and every mode check compares its name with bt_add, bt_invite or
 * bt_search. OnUpdate polls for search-text changes, the tip timeout and leaving fullscreen before
 * sending a pending invite to the hosting page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Network;
using Object = UnityEngine.Object;
using System.Text;

/// <summary>
/// One row of the friend list; OnCreate finds its child widgets by name and forwards clicks and
/// hovers to the Click and OnHover callbacks that the window assigns.
/// </summary>
class FriendItem : UITableItem
{
    /// <summary>
    /// Background sprite names; the pending one replaces the normal one when the friend's Pending
    /// flag is 1.
    /// </summary>
    private const string head_bk = "friend_list_item_frame";
    private const string head_pending_bk = "friend_list_Pending";
    /// <summary>
    /// ID is the friend entry's ID and is what invites send; playerID is set only for Add-type
    /// friends with a non-empty Pid and is what add requests send.
    /// </summary>
    public string ID;
    public string playerID;
    public UILabel lbl_name;
    public UILabel lbl_prestige;
    public UISprite sprite_bk;
    public UISlicedSprite sprite_select;
    public UITexture text_head;
    /// <summary>
    /// Kept in step with sprite_select.enabled by every caller that changes either one.
    /// </summary>
    public bool IsSelected = false;
    public Action<FriendItem> Click;
    private Data_FbFriend _friend;
    public Action<FriendItem> OnHover;

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);

        lbl_name = transform.FindChild("lbl_name").GetComponent<UILabel>();
        lbl_prestige = transform.FindChild("lbl_prestige").GetComponent<UILabel>();
        sprite_bk = transform.FindChild("sprite_bk").GetComponent<UISprite>();
        sprite_select = transform.FindChild("sprite_select").GetComponent<UISlicedSprite>();
        text_head = transform.FindChild("text_head").GetComponent<UITexture>();

        // Reuses an existing UITouchClick; removing the handler before adding it keeps a repeated
        // OnCreate from firing OnClick twice per click.
        UITouchClick tc = gameObject.GetComponent<UITouchClick>();
        if (null == tc)
        {
            tc = gameObject.AddComponent<UITouchClick>();
        }
        tc.Click -= OnClick;
        tc.Click += OnClick;

        UIToolkits.AddChildComponentMouseHover(trans.gameObject, (sender, e) =>
            {
                if (OnHover != null) OnHover(this);
            });
    }

    void OnClick(object sender, UITouchClick.ClickArgs args)
    {
        if (Click != null)
        {
            Click(this);
        }
    }

    /// <summary>
    /// Write-only; sets the alpha of every UIWidget under the item and keeps each widget's RGB.
    /// </summary>
    public float Alpha
    {
        set
        {
            UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
            if (widgets != null)
            {
                Array.ForEach(widgets, (w) =>
                {
                    Color c = w.color;
                    c.a = value;
                    w.color = c;
                });
            }
        }
    }

    /// <summary>
    /// Setting null only stores null and leaves the widgets as they are. The Pending check runs
    /// last so it overrides the earlier steps: an Add-type friend with Prestige "120" and Pending 1
    /// shows "Pending" on the pending frame.
    /// </summary>
    public Data_FbFriend Friend
    {
        get { return _friend; }
        set
        {
            _friend = value;
            if (value != null)
            {
                ID = _friend.ID;
                lbl_name.text = _friend.Fname;
                sprite_bk.spriteName = head_bk;
                // A friend whose avatar has not downloaded yet keeps whatever texture the row
                // already shows.
                if (_friend.TextHead != null)
                {
                    Head = _friend.TextHead;
                }
                if (_friend.Type == FriendType.Add)
                {
                    if (_friend.Pid != string.Empty)
                    {
                        playerID = _friend.Pid;
                    }
                    if (_friend.Prestige != string.Empty)
                    {
                        lbl_prestige.text = _friend.Prestige;
                    }
                }
                // Invite-type friends never show prestige text.
                if (_friend.Type == FriendType.Invite)
                {
                    lbl_prestige.text = string.Empty;
                }
                if (_friend.Pending == 1)
                {
                    sprite_bk.spriteName = head_pending_bk;
                    lbl_prestige.text = "Pending";
                }
            }
        }
    }

    /// <summary>
    /// Write-only; hands the texture to the row's UITexture.
    /// </summary>
    public Texture2D Head
    {
        set
        {
            text_head.SetTexture(value);
        }
    }

    public override void OnClick()
    {
        base.OnClick();
    }
}

/// <summary>
/// Friend-finding window: toolbar buttons choose the mode, the table shows FriendItem rows, and
/// AddFriendRequest acts on the current selection or on the search form.
/// </summary>
public class UI_SearchFriend : UIGameWindow
{
    protected Transform AddFriendPanel;
    protected Transform ToolBar;

    private const string click_button = "UI_AddFriend_click";
    private const string normal_button = "UI_AddFriend_normal";

    /// <summary>
    /// Pooled rows built from the table's "friend" child; setting Count sets how many rows exist,
    /// and rows are read by index or enumeration.
    /// </summary>
    UITableItemManager<FriendItem> mFBFriendInAppList = new UITableItemManager<FriendItem>();
    UIPanel friendlist;
    UIGrid table;

    UIImageButton bt_add;
    UIImageButton bt_invite;
    UIImageButton bt_search;
    UILabel lbl_alt;
    AocGUIText lbl_search;
    /// <summary>
    /// Last search text OnUpdate saw; a difference from the live text triggers filtering.
    /// </summary>
    public String mSaveSearchFriendName = String.Empty;

    UIImageButton bt_selectall;
    public bool IsSelectedAll = false;

    /// <summary>
    /// Current mode button, null until a mode is first chosen; change it only through ButtonClick
    /// so the button sprites stay correct.
    /// </summary>
    protected UIImageButton mItemButton = null;
    protected FriendType selectType = FriendType.Add;

    /// <summary>
    /// An invite list waiting to be sent once the game is out of fullscreen.
    /// </summary>
    private bool CheckScreen = false;
    private string Friendstr = string.Empty;

    AocGUIText mAccount;
    AocGUIText mMessage;
    UILabel lbl_prompt;

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;
        AddFriendPanel = mUIObject.transform.FindChild("AddFriendPanel");
        ToolBar = mUIObject.transform.FindChild("ToolBar");
        friendlist = mNGUIPanel.transform.FindChild("friendlist").GetComponent<UIPanel>();
        table = friendlist.transform.FindChild("table").GetComponent<UIGrid>();
        mFBFriendInAppList.Init(table.transform.FindChild("friend"));

        lbl_alt = this.GetChildComponent<UILabel>("lbl_alt");
        lbl_search = this.GetChildComponent<AocGUIText>("sprite_search");
        bt_selectall = this.GetChildComponent<UIImageButton>("bt_selectall");
        bt_add = this.GetChildComponent<UIImageButton>("bt_add");
        bt_invite = this.GetChildComponent<UIImageButton>("bt_invite");
        bt_search = this.GetChildComponent<UIImageButton>("bt_search");
        Tip = UIToolkits.FindChild(mUIObject.transform, "Tip");

        mAccount = this.GetChildComponent<AocGUIText>("Account");
        mMessage = this.GetChildComponent<AocGUIText>("Message");
        lbl_prompt = this.GetChildComponent<UILabel>("lbl_prompt");

        // Add, Invite and Search all go through GetListData; AddFriendRequest runs the action for
        // the current mode.
        AddChildComponentMouseClick("bt_add", OnSelectAdd);
        AddChildComponentMouseClick("bt_invite", OnSelectInvite);
        AddChildComponentMouseClick("bt_search", OnSelectSearch);
        AddChildComponentMouseClick("bt_search_friend", OnUISearchFriend);
        AddChildComponentMouseClick("bt_selectall", (s,e) => OnSelectAll());
        AddChildComponentMouseClick("AddFriendRequest",(s,e) => OnAddFBFriend());
        AddChildComponentMouseClick("CloseBtn", (s, e) => { HideWindow(); });
        ResetWidget();
    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    public override void OnHide()
    {
        base.OnHide();
        ButtonClick(mItemButton);
        // Clears the search box and the Search form so the next show starts empty.
        lbl_search.mContent = string.Empty;
        mAccount.mContent = string.Empty;
        mMessage.mContent = string.Empty;
        lbl_prompt.text = string.Empty;        
    }

    public override void OnShow()
    {
        base.OnShow();
        // Empties the table until a mode fills it.
        mFBFriendInAppList.Count = 0;
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // Without Facebook login, the Add and Invite buttons are hidden and the Search button
        // moves to x = 0.
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            bt_add.Visible(true);
            bt_invite.Visible(true);
        }
        else
        {
            bt_add.Visible(false);
            bt_invite.Visible(false);
            bt_search.LocalPositionX(0);
        }

        if (mItemButton == null)
            return;

        // Add and Invite use the toolbar with the list; Search uses the form panel instead.
        if (mItemButton.name == bt_add.name ||
            mItemButton.name == bt_invite.name)
        {
            AddFriendPanel.gameObject.SetActiveRecursively(false);
            ToolBar.gameObject.SetActiveRecursively(true);
        }
        else if (mItemButton.name == bt_search.name)
        {
            AddFriendPanel.gameObject.SetActiveRecursively(true);
            ToolBar.gameObject.SetActiveRecursively(false);
        }			
    }

    /// <summary>
    /// Add and Invite lock input behind the loading window and request the friend list; Search only
    /// switches panels. The table stays hidden until getFBFriendList finds at least one friend of
    /// the mode's type.
    /// </summary>
    public void GetListData(FriendType type)
    {
        IsSelectedAll = false;

        if (null == table)
        {
            return;
        }
        table.gameObject.SetActiveRecursively(false);

        if (type == FriendType.Add || type == FriendType.Invite)
        {
            GameState.Instance.mLoading.ShowWindow();
            GameState.Instance.mLoading.ShowWindowBK = false;
            GameState.Instance.mLoading.Text = string.Empty;
            GameState.Instance.mUIHideController.LockUIInputs(true);

            string app = String.Empty;
            string alt = "";
            // The "app" flag picks which list the server returns: "1" for Add, "0" for Invite.
            switch (type)
            {
                case FriendType.Add:
                    ButtonClick(bt_add);
                    app = "1";
                    alt = " friends in game.";
                    break;
                case FriendType.Invite:
                    ButtonClick(bt_invite);
                    app = "0";
                    alt = " friends,invite them and play together.";
                    break;
            }
            AddFriendPanel.gameObject.SetActiveRecursively(false);
            ToolBar.gameObject.SetActiveRecursively(true);
            mAccount.mContent = string.Empty;
            mMessage.mContent = string.Empty;
            lbl_prompt.text = string.Empty;

            WebQuery webQuery = new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl);
            webQuery.Add("action", "user_friends_app");
            webQuery.Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey);
            webQuery.Add("app", app);
            // Loading and input lock are released for every result code; on a non-zero code the
            // table stays hidden. Nothing is filled if the window was hidden meanwhile.
            WebService.Call(webQuery, delegate(int code, org.vxwo.csharp.json.JsonValue obj, object context)
            {
                GameState.Instance.mLoading.HideWindow();
                GameState.Instance.mUIHideController.LockUIInputs(false);
                if (code != 0)
                {
                    return;
                }
                if (IsVisible)
                {
                    WSRFBFriendInGameList list = org.vxwo.csharp.json.JsonWriter.Write<WSRFBFriendInGameList>(obj);               
                    SetFriendListCache(list, type);

                    // With three returned friends in Add mode this reads "Your have 3 friends in
                    // game."
                    lbl_alt.text = "Your have " + (list.appfriends == null ? 0 : list.appfriends.Count) + alt;
                }
            });
        }
        else
        {
            this.AddFriendPanel.gameObject.SetActiveRecursively(true);
            this.ToolBar.gameObject.SetActiveRecursively(false);
            this.lbl_alt.text = string.Empty;
            ButtonClick(bt_search);
        }
    }

    /// <summary>
    /// Re-reads each row's friend from GameData by ID so that avatars downloaded later reach the
    /// rows; runs through UpdateUIData, which SetHearUrl triggers.
    /// </summary>
    void refreshList()
    {
        int count = mFBFriendInAppList.Count;
        for (int i = 0; i < count; i++)
        {
            Data_FbFriend friend = GameData.Instance.GetFbFriend(mFBFriendInAppList[i].Friend.ID);
            mFBFriendInAppList[i].Friend = friend;
        }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        refreshList();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Hides the name tip three seconds after SetTip stamped LastTime.
        if (LastTime + 3 < Time.realtimeSinceStartup)
        {
            this.IsShowTip = false;
        }
        // Filtering and invite sending only run in Add or Invite mode.
        if (mItemButton == null || (mItemButton.name != bt_add.name && mItemButton.name != bt_invite.name))
            return;

        if (mSaveSearchFriendName != lbl_search.mContent)
        {
            mSaveSearchFriendName = lbl_search.mContent;
            UISearchFriend();
        }
        // Once the game leaves fullscreen, the saved ID list goes to the page's
        // "sendRequestToRecipients" script function, and the flag is cleared so it is sent only
        // once.
        if (CheckScreen && !Screen.fullScreen)
        {
            Application.ExternalCall("sendRequestToRecipients", Friendstr);
            CheckScreen = false;
        }
    }

    /// <summary>
    /// Rebuilds the rows from the cache in two passes over the same values: the first counts
    /// friends of the mode's type to size the pool, the second fills rows 0 to count-1 in that
    /// order. Each row is reset to full alpha, deselected and given the window's click and hover
    /// handlers.
    /// </summary>
    void getFBFriendList()
    {
        this.mFBFriendInAppList.Count = 0;
        if (mItemButton == null || (mItemButton.name != bt_add.name && mItemButton.name != bt_invite.name))
            return;

        // Defaults to Add; the earlier return guarantees one of the two names matches.
        FriendType type = FriendType.Add;
        if (mItemButton.name == bt_add.name)
        {
            type = FriendType.Add;
        }
        if (mItemButton.name == bt_invite.name)
        {
            type = FriendType.Invite;
        }

        int count = 0;             
        foreach (Data_FbFriend friend in GameData.Instance.mFbFriend.Values)            
        {
            if (friend.Type != type)
                continue;
            count++;
        }
        if (count > 0)
        {
            table.gameObject.SetActiveRecursively(true);
        }

        this.mFBFriendInAppList.Count = count;
        int i = 0;
        foreach (Data_FbFriend friend in GameData.Instance.mFbFriend.Values)
        {
            if (friend.Type != type)
                continue;
            this.mFBFriendInAppList[i].Alpha = 1;
            this.mFBFriendInAppList[i].IsSelected = false;
            this.mFBFriendInAppList[i].sprite_select.enabled = false;
            this.mFBFriendInAppList[i].Click = this.SelectFriend;
            this.mFBFriendInAppList[i].Friend = friend;
            this.mFBFriendInAppList[i].Head = null;
            this.mFBFriendInAppList[i].OnHover = ShowFullName;
            i++;
        }
        // Moves the grid back to y = 60 and lays the rows out again.
        table.LocalPositionY(60.0f);
        table.Reposition();
    }

    /// <summary>
    /// Shows the friend's full name at the row's local position, with z = -10.
    /// </summary>
    void ShowFullName(FriendItem item)
    {
        SetTip(new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -10f),item.Friend.Fullname);
    }
	
    /// <summary>
    /// An empty or missing list returns before the rebuild, so the table stays hidden. Each entry
    /// is cached with the type of the list it came from, and avatar downloads are skipped for null
    /// URLs and those containing ".gif".
    /// </summary>
    void SetFriendListCache(WSRFBFriendInGameList list, FriendType type)
    {
        if (list.appfriends == null || list.appfriends.Count <= 0)
        {
            return;
        }
        foreach (WSRFBFriendInGameList.WSRFBFriendItem item in list.appfriends)
        {
            GameData.Instance.SetFbFriend(new Data_FbFriend()
            {
                ID = item.id,
                Pid = item.pid,
                Prestige = item.prestige,
                Pic = item.pic,
                Fname = item.fname,
                Fullname = item.fullname,
                Pending = item.pending,
                Type = type
            });

            if (item.pic != null && !item.pic.Contains(".gif"))
            {                
                AOCApplication.Singleton.StartCoroutine(SetHearUrl(item.id, item.pic));
            }
        }
        getFBFriendList();
    }
	
    /// <summary>
    /// Waits for the download, then looks the friend up again by ID and skips the texture if no
    /// entry is found. A found entry gets the texture, and the window manager's UpdateUIData is
    /// called, which reaches refreshList.
    /// </summary>
    IEnumerator SetHearUrl(string id, string pic)
    {
        WWW www = new WWW(pic);
        yield return www;
        Data_FbFriend fb = GameData.Instance.GetFbFriend(id);
        if (fb != null)
        {
            fb.TextHead = www.texture;
            UIWindowManager.Singleton.UpdateUIData();
        }
    }

    /// <summary>
    /// Case-insensitive substring match on each row's displayed name, which is Fname rather than
    /// Fullname: "an" keeps "Dan" and "ANNA". Empty text shows every row; rows are then laid out
    /// again.
    /// </summary>
    void UISearchFriend()
    {
        String nameSearch = lbl_search.mContent;
        if (nameSearch == string.Empty)
        {
            foreach (FriendItem item in mFBFriendInAppList)
            {
                item.gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            foreach (FriendItem item in mFBFriendInAppList)
            {
                Boolean isContain = false;
                isContain = item.lbl_name.text.ToLower().Contains(nameSearch.ToLower());

                if (isContain)
                {
                    item.gameObject.SetActiveRecursively(true);
                }
                else
                {
                    item.gameObject.SetActiveRecursively(false);
                }
            }
        }
        table.Reposition();
    }
	
    private void OnUISearchFriend(System.Object obj, UIMouseClick.ClickArgs args)
    {
        UISearchFriend();
    }

    /// <summary>
    /// Toggles one row; IsSelectedAll is left as it is.
    /// </summary>
    private void SelectFriend(FriendItem friend)
    {
        if (friend == null)
        {
            return;
        }
        bool old = friend.IsSelected;
        friend.IsSelected = !old;
        friend.sprite_select.enabled = !old;
    }

    /// <summary>
    /// Sets every row to the opposite of IsSelectedAll, swaps the button's normal and pressed
    /// sprites to show the new state, then flips the flag: from false, all rows become selected and
    /// the flag becomes true.
    /// </summary>
    private void OnSelectAll()
    {
        foreach (FriendItem item in mFBFriendInAppList)
        {
            item.IsSelected = !IsSelectedAll;
            item.sprite_select.enabled = !IsSelectedAll;
        }

        string normalName = bt_selectall.normalSprite;
        bt_selectall.normalSprite = bt_selectall.pressedSprite;
        bt_selectall.pressedSprite = normalName;
        bt_selectall.gameObject.transform.GetChildComponent<UISprite>("Background").spriteName = bt_selectall.normalSprite;

        this.IsSelectedAll = !IsSelectedAll;
    }

    #region button state
    /// <summary>
    /// Toggles the previous mode button off and the new one on. Passing the button that is already
    /// current toggles it twice, so it keeps its clicked look.
    /// </summary>
    protected void ButtonClick(UIImageButton button)
    {
        if (mItemButton != null)
            SetButtonState(mItemButton);

        mItemButton = button;
        SetButtonState(button);
    }

    /// <summary>
    /// Swaps between the click and normal sprite names; any other name is left unchanged, but it is
    /// still copied to the Background sprite.
    /// </summary>
    protected void SetButtonState(UIImageButton button)
    {
        if (null == button)
        {
            return;
        }
        switch (button.normalSprite)
        {
            case click_button:
                button.normalSprite = normal_button;
                break;
            case normal_button:
                button.normalSprite = click_button;
                break;
        }
        button.gameObject.transform.GetChildComponent<UISprite>("Background").spriteName = button.normalSprite;
    }
    #endregion

    #region tools bar
    protected void OnSelectAdd(System.Object obj, UIMouseClick.ClickArgs args)
    {
        this.GetListData(FriendType.Add);
    }

    protected void OnSelectInvite(System.Object obj, UIMouseClick.ClickArgs args)
    {
        this.GetListData(FriendType.Invite);
    }

    protected void OnSelectSearch(System.Object obj, UIMouseClick.ClickArgs args)
    {
        this.GetListData(FriendType.Search);
    }
    #endregion

    #region tool response
    /// <summary>
    /// Gathers selected rows into a comma-terminated list such as "p1,p2,", deselecting each row as
    /// it goes; nothing is sent when no row was selected.
    /// </summary>
    private void OnAddFBFriend()
    {
        if (mItemButton == null)
            return;

        if (mItemButton.name == bt_add.name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (FriendItem item in mFBFriendInAppList)
            {
                if (!item.IsSelected)
                {
                    continue;
                }
                sb.Append(item.playerID);
                sb.Append(",");
                item.IsSelected = false;
                item.sprite_select.enabled = false;
            }
            this.IsSelectedAll = false;
            string str = sb.ToString();
            if (String.IsNullOrEmpty(str))
            {
                return;
            }

            // Sends the selected players' IDs, then reloads the Add list.
            GameData.GameLogic.mUser.mSession.AddFriend(str, String.Empty);
            GetListData(FriendType.Add);
        }
        else if (mItemButton.name == bt_invite.name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (FriendItem item in mFBFriendInAppList)
            {
                if (!item.IsSelected)
                {
                    continue;
                }
                sb.Append(item.ID);
                sb.Append(",");
                item.IsSelected = false;
                item.sprite_select.enabled = false;
            }
            this.IsSelectedAll = false;
            string str = sb.ToString();

            if (String.IsNullOrEmpty(str))
            {
                return;
            }

            // The invite is not sent here: OnUpdate sends it once the game is out of fullscreen.
            // If the game is already windowed, the next OnUpdate sends it right away; otherwise it
            // switches to windowed at the last entry of Screen.resolutions.
            CheckScreen = true;
            Friendstr = str;
            if(Screen.fullScreen)
                Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, false);
            GetListData(FriendType.Invite);
        }
        else if (mItemButton.name == bt_search.name)
        {
            // The same text goes as both playername and email, so one field accepts either.
            if (mAccount.mContent == string.Empty)
            {
                lbl_prompt.text = "You need input either email or name!";
            }
            else
            {
                WebQuery webQuery = new WebQuery(GameData.GameLogic.mUser.mSession.WebServiceUrl);
                webQuery.Add("action", "send_friend_request");
                webQuery.Add("sessionkey", GameData.GameLogic.mUser.mSession.SessionKey);
                webQuery.Add("playername", mAccount.mContent);
                webQuery.Add("email", mAccount.mContent);
                webQuery.Add("message", mMessage.mContent);
                WebService.Call(webQuery, OnAddFriendResponse);
                lbl_prompt.text = "Waiting for server response!";
            }
        }
    }

    /// <summary>
    /// Each listed error code selects its own message text, 0 selects the success text, and any
    /// other code the retry text.
    /// </summary>
    private void OnAddFriendResponse(int code, org.vxwo.csharp.json.JsonValue obj, System.Object context)
    {
        if (code == 1000034)
        {
            lbl_prompt.text = GameData.Language["TEXTID_AddFriend_Error_Full"];
        }
        else if (code == 1000006)
        {
            lbl_prompt.text = GameData.Language["TEXTID_AddFriend_Error_FindNULL"];
        }
        else if (code == 0)
        {
            lbl_prompt.text = GameData.Language["TEXTID_AddFriend_Success_BeSent"];
        }
        else
        {
            lbl_prompt.text = GameData.Language["TEXTID_AddFriend_Error_Again"];
        }
    }
    #endregion

    #region name tip
    Transform Tip;
    bool _IsShowTip = false;
    float LastTime;
    static Dictionary<String, int> vo;
    /// <summary>
    /// Activates or deactivates the whole tip hierarchy along with the flag.
    /// </summary>
    public bool IsShowTip
    {
        set
        {
            _IsShowTip = value;
            Tip.gameObject.SetActiveRecursively(value);
        }
        get
        {
            return _IsShowTip;
        }
    }

    /// <summary>
    /// An empty tip leaves the label blank. Stamping LastTime starts the three-second timeout that
    /// OnUpdate checks.
    /// </summary>
    public void SetTip(Vector3 position, String tip)
    {
        UILabel label = Tip.FindChild<UILabel>("Label");
        label.text = string.Empty;
        if (tip != string.Empty)
            label.text = tip;
        Tip.localPosition = position;
        IsShowTip = true;
        LastTime = Time.realtimeSinceStartup;
    }
    #endregion   
}
