/*
 * Shows the user's friends as a horizontally scrolling strip of rows sized to the screen width,
 * with arrows at both ends and an add-friend button. OnShow lays out the widgets from
 * Screen.width, wires the shared FriendItem.ClickAction and fills rows from the user's FriendList
 * dictionary. Clicking a row opens UI_FriendListMenu near the pointer and moves the highlight to
 * that row. OnHide clears ClickAction and hides the menu, and clicking the full-screen backdrop
 * hides the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;

public class UI_FriendList : UIGameWindow
{
    private UIPanel panel;
    private UIGrid table;
    private UISprite right_arrow;
    private UISprite left_arrow;
    private UIDraggablePanel dropPanel;
    private UIScrollBar scrollbar;
    private UIImageButton mAddFriend;
    private UI_SearchFriend mSearchFriendUI;

    /// <summary>
    /// Horizontal pixels kept free at the right edge for the add-friend button.
    /// </summary>
    private readonly int AddFriendButtonSpace = 100;
    private readonly int ArrowWidth = 60;

    UITableItemManager<FriendItem> friendItemList = new UITableItemManager<FriendItem>();

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        panel = mNGUIPanel.transform.FindChild<UIPanel>("panel");
        table = panel.transform.FindChild<UIGrid>("table");
        right_arrow = mNGUIPanel.transform.FindChild<UISprite>("right_arrow");
        left_arrow = mNGUIPanel.transform.FindChild<UISprite>("left_arrow");
        dropPanel = panel.gameObject.GetComponent<UIDraggablePanel>();
        scrollbar = mNGUIPanel.GetComponent<UIScrollBar>();
        scrollbar.onChange = OnScrollBarChange;
        dropPanel.horizontalScrollBar = scrollbar;

        friendItemList.Init(table.transform.FindChild("item"));
        friendItemList.Count = 100;
        // Count goes to 100 and then back to 0 before any friend data is assigned, so the list
        // starts with no rows.
        friendItemList.Count = 0;

        mAddFriend = GetChildComponent<UIImageButton>("AddFriendBtn");
        mAddFriend.MouseClick(OnAddFriend);

        mNGUIPanel.MouseClick(OnClickBlack);

        // The search window is created once here and destroyed in OnDestory together with this
        // window.
        mSearchFriendUI = UIWindowManager.Singleton.CreateWindow<UI_SearchFriend>();
    }

    public override void OnDestory()
    {
        base.OnDestory();
        UIWindowManager.Singleton.DestroyWindow(mSearchFriendUI);
    }

    private void OnAddFriend(object sender, UIMouseClick.ClickArgs args)
    {
        // Users logged in with Facebook get the Add mode; all others get the Search mode.
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            mSearchFriendUI.GetListData(FriendType.Add);
        }
        else
        {
            mSearchFriendUI.GetListData(FriendType.Search);
        }
        mSearchFriendUI.ShowAsChildWindow();
    }

    void OnScrollBarChange(UIScrollBar sb)
    {
        // Integer division gives how many 92-pixel items fit after 232 pixels of margin, e.g.
        // width 1024 gives 792/92 = 8; with 8 friends or fewer both arrows stay in the normal
        // sprite.
        if (GameData.GameLogic.mUser.FriendList.Count <= Math.Floor(Convert.ToDecimal((Screen.width-232)/92)))
        {
            left_arrow.spriteName = "friend_arrow_normal";
            right_arrow.spriteName = "friend_arrow_normal";

            left_arrow.MakePixelPerfect();
            right_arrow.MakePixelPerfect();
            return;
        }

        // At 0 the strip is at its left end, so only the right arrow is active; at 1 only the left
        // one is.
        float _Value = scrollbar.scrollValue;
        if (_Value == 0f)
        {
            left_arrow.spriteName = "friend_arrow_normal";
            right_arrow.spriteName = "friend_arrow";
        }
        else if (_Value == 1f)
        {
            left_arrow.spriteName = "friend_arrow";
            right_arrow.spriteName = "friend_arrow_normal";
        }
        else
        {
            left_arrow.spriteName = "friend_arrow";
            right_arrow.spriteName = "friend_arrow";
        }

        // Each arrow is resized to match its new sprite.
        left_arrow.MakePixelPerfect();
        right_arrow.MakePixelPerfect();
    }

    public override void OnShow()
    {
        base.OnShow();
        // The click handler is static and shared by all rows, so it is set on every show and
        // cleared in OnHide.
        FriendItem.ClickAction = OnClickFriendItem;
        ReCalcPosition();
        UIWindowManager.Singleton.TryToHideWindow<UI_FriendListMenu>();

        // Called with null just to set the arrow sprites for the current friend count, since the
        // handler never reads its argument.
        this.OnScrollBarChange(null);

        RefreshList();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // Updates arriving while the window is hidden are skipped; OnShow refills the list anyway.
        if (!IsVisible)
            return;
        RefreshList();
    }

    private void RefreshList()
    {
        GameState.Instance.mLoading.ShowWindowBK = true;
        GameState.Instance.mLoading.ShowWindow();
        friendItemList.Count = GameData.GameLogic.mUser.FriendList.Count;
        int index = 0;
        // Rows follow the dictionary's enumeration order, each row receiving one friend record.
        foreach (KeyValuePair<int, WSRFriendItem> item in GameData.GameLogic.mUser.FriendList)
        {
            friendItemList[index].Item = item.Value;
            ++index;
        }

        // Selection is cleared on every refresh, so no row stays highlighted after the data
        // changes.
        foreach (FriendItem item in friendItemList)
            item.Select = false;

        table.Reposition();

        GameState.Instance.mLoading.HideWindow();
        AocTweenAlpha aocTweenAlpha = this.mNGUIPanel.GetComponent<AocTweenAlpha>();
        if (null != aocTweenAlpha)
        {
            aocTweenAlpha.ResetWidget();
        }
    }

    /// <summary>
    /// The row currently highlighted, so the next click can unhighlight it.
    /// </summary>
    private FriendItem lastSelectItem = null;

    private void OnClickFriendItem(FriendItem select)
    {
        UI_FriendListMenu friendMenu = UIWindowManager.Singleton.CreateWindow<UI_FriendListMenu>(UIWindowManager.Anchor.BottomLeft);
        Vector3 pos = friendMenu.Position;
        pos.x = Input.mousePosition.x;
        // The menu follows the pointer horizontally but sits at a fixed height of 250 from the
        // bottom-left anchor.
        pos.y = 250f;
        friendMenu.Position = pos;
        friendMenu.SelectPlayer = select.Item;
        friendMenu.ShowAsChildWindow(false, this);

        // 修改item选中状态
        if (select != lastSelectItem && lastSelectItem != null)
        {
            lastSelectItem.Select = false;
        }
        lastSelectItem = select;
        if(null != lastSelectItem)
        {
            lastSelectItem.Select = true;
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // With no handler, clicks on rows do nothing while the window is hidden.
        FriendItem.ClickAction = null;
        UIWindowManager.Singleton.TryToHideWindow<UI_FriendListMenu>();
    }

    //适配不同分辨率
    private void ReCalcPosition()
    {
        Transform backGround = mNGUIPanel.transform.FindChild("window_bk");
        // Stretches the background to the full screen width and leaves its height as is.
        backGround.localScale = new Vector3(Screen.width, backGround.localScale.y, backGround.localScale.z);

        // E.g. at width 1024 the right arrow sits at 1024 - 100 - 18 = 906.
        right_arrow.LocalPositionX(Screen.width - AddFriendButtonSpace - 18);
        right_arrow.MakePixelPerfect();
        
        BoxCollider boxCollider = mNGUIPanel.GetComponent<BoxCollider>();
        // A screen-sized collider centred at half width and height catches clicks anywhere off the
        // rows, which OnClickBlack uses to close the window.
        boxCollider.size = new Vector3(Screen.width, Screen.height, 0);
        boxCollider.center = new Vector3(Screen.width/2, Screen.height/2, 0);

        // E.g. at width 1024 the panel is centred at (1024 - 100 + 60) / 2 = 492; the clip starts
        // at -30 and is 1024 - 100 - 120 = 804 wide.
        panel.transform.LocalPositionX((Screen.width-AddFriendButtonSpace+ArrowWidth)/2);
        Vector4 vectorClip = panel.clipRange;
        vectorClip.x = -ArrowWidth / 2;
        vectorClip.z = Screen.width - AddFriendButtonSpace - ArrowWidth * 2;
        panel.clipRange = vectorClip;

        // E.g. at width 1024 the table starts at 100 - 512 + 60 = -352, the left edge of the clip
        // area.
        UIToolkits.ChangePositionX(table.transform, AddFriendButtonSpace-Screen.width/2+(ArrowWidth));
        panel.GetComponent<BoxCollider>().size = new Vector3(Screen.width - AddFriendButtonSpace - 100, panel.GetComponent<BoxCollider>().size.y, panel.GetComponent<BoxCollider>().size.z);

        mNGUIPanel.transform.FindChild("panel left").transform.localPosition = new Vector3(0, ArrowWidth, 0);
        // E.g. at width 1024 the right side panel sits at x 924, just left of the add-friend
        // button area.
        mNGUIPanel.transform.FindChild("panel right").transform.localPosition = new Vector3(Screen.width - AddFriendButtonSpace, ArrowWidth, -1);

        mAddFriend.LocalPositionX(Screen.width - 41);
    }

    private void OnClickBlack(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    class FriendItem : UITableItem
    {
        private UISprite Avatar;
        private UISlicedSprite Background;
        private UISlicedSprite Frame;
        private UILabel Name;
        private WSRFriendItem item;
        private bool selected = false;

        public FriendItem()
        {
        }

        public WSRFriendItem Item
        {
            get
            {
                return item;
            }

            // The row's widgets must exist, so OnCreate has to run before a record is assigned.
            set
            {
                item = value;
                Name.text = item.name;
                updateSelectStatus();
            }
        }

        public bool Select
        {
            get
            {
                return selected;
            }

            set
            {
                // Sprites are refreshed only on a real change.
                if (selected != value)
                {
                    selected = value;
                    updateSelectStatus();
                }
            }
        }

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            Avatar = transform.FindChild("avatar").GetComponent<UISprite>();
            Name = transform.FindChild("name").GetComponent<UILabel>();
            Background = transform.FindChild("background").GetComponent<UISlicedSprite>();
            Frame = transform.FindChild("frame").GetComponent<UISlicedSprite>();
            var touch = gameObject.GetComponent<UITouchClick>();
            // A UITouchClick is added only when the row has none.
            if (null == touch)
            {
                touch = gameObject.AddComponent<UITouchClick>();
            }
            touch.Click += OnClick;
            touch.Press += OnPress;
            // selected already starts false, so this doesn't call updateSelectStatus, which reads
            // item before any record is assigned.
            Select = false;
        }

        private void OnPress(object sender, UITouchClick.PressArgs args)
        {
            // Any press on a row closes an open menu; the following click opens it again for that
            // row.
            if(args.IsDown)
            {
                UIWindowManager.Singleton.TryToHideWindow<UI_FriendListMenu>();
            }
        }

        private void OnClick(object sender, UITouchClick.ClickArgs args)
        {
            if (null != ClickAction)
            {
                ClickAction(this);
            }
        }

        public static Action<FriendItem> ClickAction = null;

        private void updateSelectStatus()
        {
            Frame.spriteName = selected ? "friend_list_item_frame_select" : "friend_list_item_frame";
            Background.spriteName = selected ? "friend_list_item_select_bk" : "friend_list_item_bk";
            // The avatar sprite is built from the friend's image value, e.g. image 3 gives
            // "Avatar_Small_3".
            Avatar.spriteName = "Avatar_Small_" + item.image;
        }
    }
}
