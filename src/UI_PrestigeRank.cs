/*
 * A paged prestige leaderboard. PrestigeItem is one table row bound to a server entry, and
 * UI_PrestigeRank keeps the filter state (time range, prestige type, order and search name) and
 * requests pages from the user session. Showing the window, or clicking a filter or search button,
 * calls SearchPage, which searches by mSeachName; the paging buttons call SetPage with a page
 * number. Both show the loading window and lock UI input, and both pass a second callback that
 * hides the loading window and unlocks input again. When a list arrives, DisplayContent fills the
 * rows, highlights the searched name, updates the page label and enables or disables the buttons
 * through SetButtonStatus.
 */
using System;
using UnityEngine;
using System.Linq;
using Network;
using Object = UnityEngine.Object;

public class PrestigeItem : UITableItem
{
    public delegate void ItemClick(PrestigeItem item);

    /// <summary>
    /// This static counter is shared by every row ever created and gives each row's game object a
    /// unique name, detail_0, detail_1 and so on, incrementing once per OnCreate.
    /// </summary>
    private static int _id = 0;
    public Transform prestigeTrans;
    public UILabel rank;
    public UILabel name;
    public UILabel prestigeValue;
    public UISlicedSprite line;
    public int PlayerID;
    public ItemClick Click;
    /// <summary>
    /// Rows are drawn in mNormalColor, and the row whose name matches the search is redrawn in
    /// mSpecialColor.
    /// </summary>
    public static Color mNormalColor = GlobalStyle.MakeColor(208, 229, 117);
    public static Color mSpecialColor = GlobalStyle.MakeColor(255, 143, 11);

    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        prestigeTrans = transform;
        rank = transform.FindChild("lbl_rank").GetComponent<UILabel>();
        name = transform.FindChild("lbl_rank_name").GetComponent<UILabel>();
        prestigeValue = transform.FindChild("lbl_rank_value").GetComponent<UILabel>();
        line = transform.FindChild("cut_off").GetComponent<UISlicedSprite>();
        prestigeTrans.gameObject.name = "detail_" + _id++;
        // A touch on the row forwards to Click if a handler has been set; DisplayContent sets it
        // to showProfile.
        UIToolkits.AddChildComponentMouseTouch(prestigeTrans.gameObject, delegate(object o, UITouchClick.ClickArgs e)
        {
            if (Click != null)
            {
                Click(this);
            }
        });
    }

    /// <summary>
    /// Setting true paints the three labels in the special color, and setting false changes
    /// nothing. The Item setter resets the labels to the normal color, so Item must be assigned
    /// before this flag for a row to lose an old highlight.
    /// </summary>
    public bool IsActived
    {
        set
        {
            if (value)
            {
                rank.color = mSpecialColor;
                name.color = mSpecialColor;
                prestigeValue.color = mSpecialColor;
            }
        }
    }

    /// <summary>
    /// Must be set before Item, because the Item setter reads it to choose which score to show.
    /// </summary>
    public Prestige.Type PrestigeType
    {
        get;
        set;
    }

    Network.WSRPrestigeList.WSRPrestigeItem _Item;
    public Network.WSRPrestigeList.WSRPrestigeItem Item
    {
        get
        {
            return _Item;
        }
        set
        {
            _Item = value;
            rank.text = value.Rank.ToString();
            name.text = value.Username;
            PlayerID = value.PlayerID;
            rank.color = mNormalColor;
            name.color = mNormalColor;
            prestigeValue.color = mNormalColor;
            // Only these four types write the value label; any other type leaves its previous
            // text.
            switch (PrestigeType)
            {
                case Prestige.Type.Total:
                    prestigeValue.text = value.Total.ToString();
                    break;
                case Prestige.Type.Combat:
                    prestigeValue.text = value.Combat.ToString();
                    break;
                case Prestige.Type.Production:
                    prestigeValue.text = value.Production.ToString();
                    break;
                case Prestige.Type.Friend:
                    prestigeValue.text = value.Friend.ToString();
                    break;
            }
        }
    }
}

/// <summary>
/// 奖章墙界面
/// </summary>
public class UI_PrestigeRank : UIGameWindow
{
    /// <summary>
    /// Sent as the page size with every request.
    /// </summary>
    protected const int mPageSize = 10;
    protected UIImageButton btn_alltime;
    protected UIImageButton btn_weekly;
    protected UILabel lbl_mine;

    protected UIImageButton btn_total;
    protected UIImageButton btn_combat;
    protected UIImageButton btn_production;
    protected UIImageButton btn_friends;

    protected UIImageButton btn_first;
    protected UIImageButton btn_pre;
    protected UIImageButton btn_next;
    protected UIImageButton btn_last;
    protected UILabel lbl_page;

    protected UIImageButton btn_search;
    protected AocGUIText lbl_search;
    protected Prestige.Type mPrestigeType;
    protected Prestige.Time mTimeType;
    protected Prestige.Order mOrderType;
    /// <summary>
    /// Both start at 1 and are replaced by the page and page count from each server reply.
    /// </summary>
    protected int mPage = 1;
    protected int mPageCount = 1;
    /// <summary>
    /// The normal and pressed sprite names are copied from btn_total in Init_UI_Form and serve as
    /// the unselected and selected looks of every category button.
    /// </summary>
    private string normal;
    private string actived;
    protected Transform content_table;
    /// <summary>
    /// The category button currently drawn as selected; checkButton reads and updates it.
    /// </summary>
    private UIImageButton LastButton = null;
    /// <summary>
    /// The original normal sprites of the weekly button (index 0) and the all-time button (index
    /// 1). They are kept because SetButtonStatus overwrites normalSprite, and these values let it
    /// restore the unselected look.
    /// </summary>
    string[] mButtonPicType = new string[2];

	public override void OnCreate()
    {
        base.OnCreate();

       DeleteAfterHideInSmallMemMode = true;
     
    
        Init_UI_Form();
    }

    public override void OnHide()
    {
        base.OnHide();
      
        // The search field's keyboard is hidden and the field is released.
        if (null != lbl_search)
        {
            lbl_search.HideKeyboard();
            lbl_search.Release();
        }
        // Hiding resets the filters to all-time and total and highlights the total button, but the
        // page is kept.
        mTimeType = Prestige.Time.AllTime;
        mPrestigeType = Prestige.Type.Total;
        checkButton(btn_total);
      
    }
    public override void OnShowEffectPlayOver()
    {
	    base.OnShowEffectPlayOver();
        SetButtonStatus();
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    public void OnClose(System.Object obj, UIMouseClick.ClickArgs args)
    {
        // Closing clears the search text and resets the search name to the user's own name.
        if (null != lbl_search)
        {
            lbl_search.mContent = string.Empty;
            mSeachName = GameData.GameLogic.mUser.mUserName;
        }
        HideWindow();
    }


    public override void UpdateUIData()
    {
        base.UpdateUIData();
        
    }

    public string mSeachName
    {
        get;
        set;
    }

    /// <summary>
    /// 初始化组建信息
    /// </summary>
    private void Init_UI_Form()
    {
        btn_alltime = GetChildComponent<UIImageButton>("btn_alltime");
        btn_weekly = GetChildComponent<UIImageButton>("btn_weekly");
        btn_total = GetChildComponent<UIImageButton>("btn_total");
        btn_combat = GetChildComponent<UIImageButton>("btn_combat");
        btn_production = GetChildComponent<UIImageButton>("btn_production");
        btn_friends = GetChildComponent<UIImageButton>("btn_friends");
        // These values must be read before InitContent runs, because it calls ChangeNormalOrClick,
        // which depends on them.
        normal = btn_total.normalSprite;
        actived = btn_total.pressedSprite;

        btn_first = GetChildComponent<UIImageButton>("btn_first");
        btn_pre = GetChildComponent<UIImageButton>("btn_pre");
        btn_next = GetChildComponent<UIImageButton>("btn_next");
        btn_last = GetChildComponent<UIImageButton>("btn_last");
        lbl_page = GetChildComponent<UILabel>("lbl_page");

        lbl_search = GetChildComponent<AocGUIText>("sprite_search");
        lbl_mine = GetChildComponent<UILabel>("lbl_mine");
        
        AddChildComponentMouseClick("close", OnClose);
        AddChildComponentMouseClick("btn_alltime", btn_alltime_MouseClick);
        AddChildComponentMouseClick("btn_weekly", btn_weekly_MouseClick);
        AddChildComponentMouseClick("btn_total", btn_total_MouseClick);
        AddChildComponentMouseClick("btn_combat", btn_combat_MouseClick);
        AddChildComponentMouseClick("btn_production", btn_production_MouseClick);
        AddChildComponentMouseClick("btn_friends", btn_friends_MouseClick);
        AddChildComponentMouseClick("btn_first", btn_frist_MouseClick);
        AddChildComponentMouseClick("btn_pre", btn_pre_MouseClick);
        AddChildComponentMouseClick("btn_next", btn_next_MouseClick);
        AddChildComponentMouseClick("btn_last", btn_last_MouseClick);
        AddChildComponentMouseClick("btn_search", btn_search_MouseClick);

        InitContent();

    }

    
    public UITableItemManager<PrestigeItem> PrestigeTable
    {
        get;
        set;
    }


    private void InitContent()
    {
        mPrestigeType = Prestige.Type.Total;

        // Initially the three other category buttons are drawn unselected and Total is selected;
        // going through checkButton also records btn_total as LastButton.
        ChangeNormalOrClick(btn_production, false);
        ChangeNormalOrClick(btn_friends, false);
        ChangeNormalOrClick(btn_combat, false);
        checkButton(btn_total);

        mTimeType = Prestige.Time.AllTime;
        mOrderType = Prestige.Order.Asc;
        
        mSeachName = GameData.GameLogic.mUser.mUserName;

        // Captured before SetButtonStatus first overwrites normalSprite.
        mButtonPicType[0] = btn_weekly.normalSprite;
        mButtonPicType[1] = btn_alltime.normalSprite;

        // If content_table is missing, setup stops here and PrestigeTable is never assigned.
        content_table = UIToolkits.FindChild(mUIObject.transform, "content_table");
        if (null == content_table)
        {
            return;
        }

        GameObject amObj = content_table.FindChild("detail_0").gameObject;
        if (null == amObj)
        {
            return;
        }

        // detail_0 is the row template. The table starts with zero rows and is resized when data
        // arrives.
        PrestigeTable=new UITableItemManager<PrestigeItem>();
        PrestigeTable.Init(amObj.transform);
        PrestigeTable.Count = 0;
    }

    public override void OnShow()
    {
        base.OnShow();
        // On every show, the search name is taken from the session's user name and a fresh search
        // is sent.
        mSeachName = GameData.GameLogic.mUser.mSession.mUserName;
        SearchPage();
    }

    private int Page
    {
        get
        {
            return mPage;
        }
        set
        {
            mPage = value;
        }
    }
    private int PageCount
    {
        get
        {
            return mPageCount;
        }
        set
        {
            mPageCount = value;
        }
    }
    private void DisplayContent(Network.WSRPrestigeList list)
    {
        // A reply that arrives after the window has been hidden is dropped.
        if (!IsVisible)
        {
            return;
        }
        Page= list.Page;
        PageCount= list.PageCount;
        int count = 0;
        if(null != list.Res)
        {
            count = list.Res.Count;
        }
        // The table is resized to the number of entries; a null Res gives zero rows.
        PrestigeTable.Count = count;
        int index = 0;
        if (null != list.Res)
        {
            foreach (Network.WSRPrestigeList.WSRPrestigeItem item in list.Res)
            {
                // The order matters: PrestigeType before Item so the right score is shown, and
                // Item before IsActived so the highlight is not reset.
                PrestigeTable[index].PrestigeType = mPrestigeType;
                PrestigeTable[index].Item = item;
                // The name comparison ignores case, so searching "bob" highlights a row for "Bob".
                PrestigeTable[index].IsActived = string.Compare(item.Username, mSeachName, true) == 0;
                PrestigeTable[index].Click=showProfile;
                // This comparison is case-sensitive. If the user's own name is not on this page,
                // lbl_mine keeps its previous value.
                if (item.Username == GameData.GameLogic.mUser.mUserName) 
                {
                    lbl_mine.text = item.Rank.ToString(); ;
                }
                index++;
            }
            var table = content_table.GetComponent<UITable>();
            // Asks the table to lay out its rows again now that they have changed.
            table.repositionNow = true;
        }
        ResetWidget();
        // For example, page 3 of 12 shows as "3 / 12".
        lbl_page.text = string.Format("{0} / {1}", mPage, mPageCount);
        SetButtonStatus();
    }

    /// <summary>
    /// Unlike SetPage, this does not show the loading window or lock input before the request, but
    /// its second callback still hides the window and unlocks input.
    /// </summary>
    private void UpdateUIData(int page)
    {
        SetButtonStatus();
        GameData.GameLogic.mUser.mSession.GetPlayerPrestige(page, mPageSize, mTimeType, mPrestigeType, mOrderType, (Network.WSRPrestigeList list) =>
        {

            DisplayContent(list);

        }, () =>
        {
            GameState.Instance.mLoading.HideWindow();
            GameState.Instance.mUIHideController.LockUIInputs(false);
        });
    }

    /// <summary>
    /// Opens a profile window for the clicked row's player as a child of this window. Its tween's
    /// from and to are both (0, 0, -1), so the profile opens at that point without moving.
    /// </summary>
    private void showProfile(PrestigeItem item)
    {
        UI_Profile profile= UIWindowManager.Singleton.CreateWindow<UI_Profile>();
      
            AocTweenPosition actionPosition = profile.mUIObject.gameObject.GetComponent<AocTweenPosition>();

            actionPosition.from = new Vector3(0, 0, -1);
            actionPosition.to = new Vector3(0, 0, -1); 

        profile.ID=item.PlayerID;
        profile.ShowAsChildWindow(true,this);
    }
    /// <summary>
    /// 设置按钮状态
    /// </summary>
    private void SetButtonStatus()
    {

        // The friends button is disabled every time the button states are refreshed.
        UI_Extensions.Enable(btn_friends, false);
        UIImageButton[] timeTypeBtnArray = new UIImageButton[]
        {
            btn_weekly,
            btn_alltime,
        };

        // Index i is compared with (int)mTimeType, so the array order (weekly, then all-time) has
        // to match the enum's numeric values for the correct button to be highlighted.
        for (int i = 0; i < timeTypeBtnArray.Length; i++)
        {
            if (i == (int)mTimeType)
            {
                // The selected time button gets its hover sprite as both its background and its
                // normal sprite; the other button is restored from mButtonPicType.
                timeTypeBtnArray[i].transform.FindChild("Background").gameObject.GetComponent<UISlicedSprite>().spriteName = timeTypeBtnArray[i].hoverSprite;
            
                timeTypeBtnArray[i].normalSprite = timeTypeBtnArray[i].hoverSprite;
            }
            else
            {
                timeTypeBtnArray[i].transform.FindChild("Background").gameObject.GetComponent<UISlicedSprite>().spriteName =mButtonPicType[i];
           
                timeTypeBtnArray[i].normalSprite = mButtonPicType[i];
            }
        }

        UI_Extensions.Enable(btn_first, true);
        UI_Extensions.Enable(btn_pre, true);
        UI_Extensions.Enable(btn_next, true);
        UI_Extensions.Enable(btn_last, true);

        // All four paging buttons are enabled first and then disabled at the ends of the range.
        // For example, page 1 of 1 disables all four, while page 3 of 5 leaves all four enabled.
        if (mPage <= 1)
        {
            UI_Extensions.Enable(btn_first, false);
            UI_Extensions.Enable(btn_pre, false);
        }
        if (mPage >= mPageCount)
        {
            UI_Extensions.Enable(btn_next, false);
            UI_Extensions.Enable(btn_last, false);
        }
    }

    private void SearchPage()
    {
        GameState.Instance.mLoading.ShowWindow();
        GameState.Instance.mLoading.ShowWindowBK = false;
        GameState.Instance.mLoading.Text= string.Empty;
        GameState.Instance.mUIHideController.LockUIInputs(true);
        GameData.GameLogic.mUser.mSession.SearchPlayerPrestige(mSeachName, mPageSize, mTimeType, mPrestigeType, mOrderType, (Network.WSRPrestigeList list) =>
        {
            Page= list.Page;
            PageCount = list.PageCount;
            DisplayContent(list);
        }, () =>
        {
            GameState.Instance.mLoading.HideWindow();
            GameState.Instance.mUIHideController.LockUIInputs(false);
        });
    }

    /// <summary>
    /// The page number is not clamped here; the paging buttons stay within the range only because
    /// SetButtonStatus disables them at the ends.
    /// </summary>
    private void SetPage(int page)
    {
        GameState.Instance.mLoading.ShowWindow();
        GameState.Instance.mLoading.ShowWindowBK = false;
        GameState.Instance.mLoading.Text = string.Empty;
        GameState.Instance.mUIHideController.LockUIInputs(true);
        GameData.GameLogic.mUser.mSession.GetPlayerPrestige(page, mPageSize, mTimeType, mPrestigeType, mOrderType, (Network.WSRPrestigeList list) =>
        {
            Page = list.Page;
            PageCount = list.PageCount;
            DisplayContent(list);
        }, () =>
        {
            GameState.Instance.mLoading.HideWindow();
            GameState.Instance.mUIHideController.LockUIInputs(false);
        });
    }

    private void btn_alltime_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mTimeType = Prestige.Time.AllTime;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
    }
    private void btn_weekly_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mTimeType = Prestige.Time.Weekly;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
    }

    private void btn_total_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mPrestigeType = Prestige.Type.Total;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
        // checkButton only changes how the buttons look, so calling it after the request is sent
        // does not affect the query.
        checkButton(btn_total);
    }
    private void btn_combat_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mPrestigeType = Prestige.Type.Combat;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
        checkButton(btn_combat);
    }
    private void btn_production_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mPrestigeType = Prestige.Type.Production;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
        checkButton(btn_production);
    }
    private void btn_friends_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        mPrestigeType = Prestige.Type.Friend;
        mSeachName = GameData.GameLogic.mUser.mUserName;
        SearchPage();
        checkButton(btn_friends);
    }

    private void ChangeNormalOrClick(UIImageButton button,bool selected)
    {
        // Selecting a button swaps its normal and pressed sprites, and its Background child, if
        // present, is redrawn with the new normal sprite.
        button.normalSprite =selected? actived : normal;
        button.pressedSprite = selected ? normal : actived;

        UISprite bg = button.gameObject.transform.FindChild<UISprite>("Background");
        if (bg != null)
        {
            bg.spriteName = button.normalSprite;
        }

    }

    private void checkButton(UIImageButton uibtn)
    {
        // The previous button is unselected before the new one is selected, so clicking the same
        // button twice still leaves it selected.
        if (LastButton != null)
        {
            ChangeNormalOrClick(LastButton, false);
        }
        ChangeNormalOrClick(uibtn, true);
        LastButton = uibtn;
    }

    private void btn_frist_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        SetPage(1);
    }
    private void btn_pre_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        // Relies on the previous button being disabled on page 1, so it never requests page 0.
        SetPage(mPage-1);
    }
    private void btn_next_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        SetPage(mPage+1);
    }
    private void btn_last_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        SetPage(mPageCount);
    }

    private void btn_search_MouseClick(System.Object sender, UIMouseClick.ClickArgs args)
    {
        // The search name is taken from the input text as typed.
        mSeachName = lbl_search.mContent;
        SearchPage();
    }
}
