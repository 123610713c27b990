/*
 * Drives the alliance main page window. It fetches the alliance summary from the server, fills the
 * labels, and shows or hides the action buttons according to the player's title, the alliance
 * level and the gold pool. A second tab lists the members. Server replies pass through
 * SetAllianceData and ListData, and both results are also kept on the current territory's
 * AllianceData so InitData can redraw the page from them. SetAllianceData sets CurrentResult,
 * MineTitle and AllianceID, which button handlers and child windows read later. OnCreate must run
 * first because it looks up every widget and wires the clicks; OnShow then resets to the first tab
 * and calls InitData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using org.vxwo.csharp.json;
using SessionMessage;
using Network;

public class UI_AllianceMainPage : UIGameWindow
{
    private UILabel RankTitle;
    private UILabel VictoryPointTitle;
    private UILabel MotoTitle;
    private UILabel Rank;
    private UILabel VictoryPoint;
    private UILabel Moto;
    private UILabel Members;
    private UILabel PageTitle;
    private UIPanel SelectPlayer;
    private UIPanel SelectMemberList;
    private UIImageButton Bonuses;
    private UIImageButton QuitAlliance;
    private UIImageButton View;
    private UIImageButton Contribute;
    private UIImageButton DisbandAlliance;
    private UIImageButton Upgrade;
    private UIImageButton SelectRight;
    private UIImageButton SelectLeft;
    private UILabel PositionTitle;
    private UILabel PendingRequestTitle;
    private UILabel UpgradeBenefitsTitle;
    private UILabel CurrentPoolTitle;
    private UILabel MemberPosition;
    private UILabel PendingRequest;
    private UILabel UpgradeBenefits;
    private UILabel CurrentPool;
    private UISprite GoldIcon;
    private UIPanel Panel;
    private UITable Table;
    /// <summary>
    /// Sprite names copied from SelectLeft in OnCreate. OnSelect swaps them between the two tab
    /// buttons to mark the selected tab.
    /// </summary>
    private string normalSprite;
    private string hoverSprite;
    /// <summary>
    /// Time.time of the last member list request, or zero if there has been none. MemberList reuses
    /// AllianceMembers while less than 10 seconds have passed since then.
    /// </summary>
    private float _lastTime;
    /// <summary>
    /// The selected tab: 0 is the player info panel and 1 is the member list. It holds 1 until
    /// OnSelect first runs.
    /// </summary>
    private int Tab = 1;

    /// <summary>
    /// Row manager for the member list. Rows are built from the DataItem template set up in
    /// InitMemberList, and setting Count resizes the list.
    /// </summary>
    public UITableItemManager<AllianceMemberItem> MemberTable = new UITableItemManager<AllianceMemberItem>();

    public GameObject Item
    {
        get;
        private set;
    }

    // 初始化数据
    public void InitData()
    {
        // Starts a fresh server fetch, then fills the page at once from whatever the territory
        // cached from earlier replies. The fetch's own callback overwrites these values when it
        // succeeds.
        RequestServer();

        if (GameData.GameLogic.CurrentTerritory.AllianceData != null)
        {
            CurrentResult = GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult;
            if (CurrentResult != null)
            {
                SetAllianceData(GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult);
                MineTitle = CurrentResult.Title;
            }

            if (GameData.GameLogic.CurrentTerritory.AllianceData.MemberList != null)
            {
                ListData(GameData.GameLogic.CurrentTerritory.AllianceData.MemberList);
                // While the player info tab is selected, the member list panel stays hidden even
                // though ListData has just filled it.
                if (Tab == 0)
                {
                    SelectMemberList.gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// 请求联盟主页数据
    /// </summary>
    public void RequestServer()
    {
        // Asks the server for the alliance summary, sending the protagonist's alliance ID and the
        // territory ID as strings.
        GSRequester GSR = new GSRequester("AllianceMainData", GameData.GameLogic.CurrentTerritory.Session);
        GSR.Paramater.AddParam("AllianceID", string.Format("{0}", GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID));
        GSR.Paramater.AddParam("TerritoryID", string.Format("{0}", GameData.GameLogic.CurrentTerritory.ID));
        GSR.Completed += (sender, e) =>
        {
            if (e.Success)
            {
                JsonSyn.AlliancePageDataResult result = JsonTool.Deserialize<JsonSyn.AlliancePageDataResult>(e.JsonValue);
                // A reply that deserializes to null leaves the page unchanged.
                if (result != null)
                {
                    SetAllianceData(result);
                    ShowWindow();
                    CurrentResult = result;
                    // Caching the result on the territory lets the next InitData draw the page
                    // before its own request answers.
                    if (GameData.GameLogic.CurrentTerritory.AllianceData != null)
                    {
                        GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult = CurrentResult;
                    }
                }
            }
            else
            {
                // A failed request closes the page.
                HideWindow();
            }
        };
        GSR.Request();
    }

    /// <summary>
    /// 当前结果
    /// </summary>
    public JsonSyn.AlliancePageDataResult CurrentResult { get; set; }
    /// <summary>
    /// 设置联盟数据
    /// </summary>
    public void SetAllianceData(JsonSyn.AlliancePageDataResult result)
    {
        // Localized title names indexed by result.Title. Title must be 0, 1 or 2, or the
        // MemberPosition lookup below throws.
        string[] AlliancePosition = {
									GameData.Language["UI_ALLIANCE_Squire"],
									GameData.Language["UI_ALLIANCE_Knight"],
									GameData.Language["UI_ALLIANCE_Lord"]
								};

        Moto.text = result.Moto;
        PageTitle.text = string.Format("{0} Lv {1}", result.Name, result.Level);
        PendingRequest.text = string.Format("{0}", result.PendingRequest);
        // Contribute is shown by default and hidden only when the pool exactly equals the gold
        // needed for the next level.
        Contribute.gameObject.SetActiveRecursively(true);
        if (result.Pool == result.NextGold)
        {
            Contribute.gameObject.SetActiveRecursively(false);
        }

        // The pool widgets are reactivated on every call because an earlier call at max level may
        // have hidden them.
        CurrentPool.gameObject.SetActiveRecursively(true);
        CurrentPoolTitle.gameObject.SetActiveRecursively(true);
        GoldIcon.gameObject.SetActiveRecursively(true);
        // Example: Pool 1200, NextGold 5000, Level 3 and MaxLevel 5 show both formatted numbers as
        // current/next. At max level the target reads --, though the widgets are then hidden just
        // below.
        CurrentPool.text = string.Format("{0}/{1}", Global_Func.FormatNumber(result.Pool), result.Level < result.MaxLevel ? Global_Func.FormatNumber(result.NextGold) : "--");
        if (result.Level == result.MaxLevel)
        {
            CurrentPool.gameObject.SetActiveRecursively(false);
            CurrentPoolTitle.gameObject.SetActiveRecursively(false);
            GoldIcon.gameObject.SetActiveRecursively(false);
        }

        MemberPosition.text = AlliancePosition[result.Title];
        Rank.text = string.Format("{0}/{1}", result.Rank, result.RankCount);
        // The benefit shown is the gain in member cap: NextMember 30 and MemberMax 25 put 5 into
        // the localized description.
        UpgradeBenefits.text = result.Level < result.MaxLevel ? string.Format(GameData.Language["UI_ALLIANCE_LevelUpDescription"], (result.NextMember - result.MemberMax)) : "Max Level";
        VictoryPoint.text = string.Format("{0}", result.VictoryPoint);
        Members.text = string.Format(GameData.Language["UI_ALLIANCE_MembersFormat"], result.Members, result.MemberMax);
        // MineTitle and AllianceID are kept for the button handlers, the member detail window and
        // the Upgrade and Quit requests.
        MineTitle = result.Title;
        AllianceID = result.ID;
        // View, which opens the pending applications, needs a title above 0 and at least one
        // pending request.
        View.gameObject.SetActiveRecursively(MineTitle > 0 && result.PendingRequest > 0);
        Upgrade.gameObject.SetActiveRecursively(result.Level < result.MaxLevel && result.Title == (int)AllianceMemberTitle.Lord);
        Bonuses.gameObject.SetActiveRecursively(false);
        // Only a Lord sees the disband button.
        DisbandAlliance.gameObject.SetActiveRecursively(MineTitle == (int)AllianceMemberTitle.Lord);
        // This second assignment overrides the one above, so Upgrade visibility depends on gold,
        // level and being Lord.
        Upgrade.gameObject.SetActiveRecursively(result.NextGold <= result.Pool && result.Level < result.MaxLevel && result.Title == (int)AllianceMemberTitle.Lord);
    }

    /// <summary>
    /// 我的职位
    /// </summary>
    int MineTitle { get; set; }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void DoHideWindow()
    {
        base.DoHideWindow();
    }

    public override void OnCreate()
    {
        DeleteAfterHideInSmallMemMode = true;
        // Widget lookups come first because InitPlayerAllianceInfo needs SelectPlayer, the sprite
        // copy needs SelectLeft, and InitMemberList needs SelectMemberList.
        SelectMemberList = GetChildComponent<UIPanel>("MemberList");
        SelectPlayer = GetChildComponent<UIPanel>("UIPlayerAllianceInfo");
        SelectLeft = GetChildComponent<UIImageButton>("SelectLeft");
        SelectRight = GetChildComponent<UIImageButton>("SelectRight");
        RankTitle = GetChildComponent<UILabel>("RankTitle");
        Rank = GetChildComponent<UILabel>("Rank");
        VictoryPointTitle = GetChildComponent<UILabel>("VPTotalTitle");
        VictoryPoint = GetChildComponent<UILabel>("VPTotal");
        MotoTitle = GetChildComponent<UILabel>("MotoTitle");
        Moto = GetChildComponent<UILabel>("Moto");
        Members = GetChildComponent<UILabel>("Members");
        PageTitle = GetChildComponent<UILabel>("AllianceName");
        Upgrade = GetChildComponent<UIImageButton>("Upgrade");
        Bonuses = GetChildComponent<UIImageButton>("Bonuses");
        DisbandAlliance = GetChildComponent<UIImageButton>("DisbandAlliance");
        InitPlayerAllianceInfo();
        // The sprite names are read before any OnSelect call, since OnSelect writes them back onto
        // both tab buttons.
        normalSprite = SelectLeft.normalSprite;
        hoverSprite = SelectLeft.hoverSprite;
        InitMemberList();

        // The right tab shows the member list and loads it, either from the 10 second cache or
        // from the server.
        AddChildComponentMouseClick("SelectRight", (o, e) =>
        {
            OnSelect(1);
            MemberList();
        });

        // The left tab re-applies CurrentResult, so it relies on a summary having already arrived;
        // a null CurrentResult fails inside SetAllianceData.
        AddChildComponentMouseClick("SelectLeft", (o, e) =>
        {
            OnSelect(0);
            SetAllianceData(CurrentResult);
        });

        AddChildComponentMouseClick("Close", (o, e) =>
        {
            HideWindow();
        });

        AddChildComponentMouseClick("Upgrade", (s, e) =>
        {
            // Asks the server to level up the alliance. On success InitData refetches so the
            // level, pool and buttons redraw; a failed reply changes nothing.
            GSRequester GSR = new GSRequester("AllianceLevelUp", GameData.GameLogic.CurrentTerritory.Session);
            GSR.Paramater.AddParam("AllianceID", AllianceID.ToString());
            GSR.Completed += (sender, re) =>
            {
                if (re.Success)
                {
                    InitData();
                }
                else
                {
                    return;
                }
            };
            GSR.Request();
        });

        AddChildComponentMouseClick("DisbandAlliance", (s, e) =>
        {
            // The disband window is reused if it already exists. Handlers are removed before being
            // added so repeated clicks do not attach them twice. Closing that window shows this
            // page again, and a completed disband hides it.
            UI_DisbandAlliance DA = UIWindowManager.Singleton.GetUIWindow<UI_DisbandAlliance>();
            if (DA == null)
            {
                DA = UIWindowManager.Singleton.CreateWindow<UI_DisbandAlliance>();
            }
            DA.AllianceID = AllianceID;
            DA.ShowAsChildWindow(true, this);
            DA.OnDisband -= HandlePageOnDisband;
            DA.OnClose -= CloseDisbandWindow;
            DA.OnDisband += HandlePageOnDisband;
            DA.OnClose += CloseDisbandWindow;
        });
        base.OnCreate();
    }

    private void CloseDisbandWindow(object sender, EventArgs e)
    {
        ShowWindow();
    }

    private void HandlePageOnDisband(object sender, EventArgs e)
    {
        HideWindow();
    }

    private void MemberList()
    {
        // The list is emptied first, so the rows disappear until cached or fetched data refills
        // them.
        MemberTable.Count = 0;
        // Example: after a request at Time.time 100, a click at 105 redraws from AllianceMembers
        // without a request, while a click at 111 fetches again. The cache is used only once a
        // reply has been stored.
        if (_lastTime > 0 && Time.time - _lastTime < 10 && AllianceMembers != null)
        {
            ListData(AllianceMembers);
            return;
        }
        // The timestamp is taken when the request is sent, not when it answers.
        _lastTime = Time.time;
        GSRequester GSR = new GSRequester("AllianceMemberList", GameData.GameLogic.CurrentTerritory.Session);
        GSR.Paramater.AddParam("AllianceID", string.Format("{0}", GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID));
        GSR.Paramater.AddParam("TerritoryID", string.Format("{0}", GameData.GameLogic.CurrentTerritory.ID));
        GSR.Completed += (sender, e) =>
        {
            if (e.Success)
            {
                JsonSyn.AllianceMemberListResult result = JsonTool.Deserialize<JsonSyn.AllianceMemberListResult>(e.JsonValue);
                // The reply is stored as the cache for later clicks before it is drawn.
                AllianceMembers = result;
                ListData(result);
            }
            else
            {
                return;
            }
        };
        GSR.Request();
    }

    private JsonSyn.AllianceMemberListResult AllianceMembers { get; set; }

    #region init
    /// <summary>
    /// Returns component T from the direct child of trans with the given name, or null when no such
    /// child exists.
    /// </summary>
    T GetInnerChildComponent<T>(string name, Transform trans) where T : Component
    {
        GameObject go = GetInnerChild(name, trans);
        if (go != null)
        {
            return go.GetComponent<T>();
        }

        return null;
    }

    /// <summary>
    /// Looks only at the immediate children of trans, not deeper, and returns the first one whose
    /// name matches.
    /// </summary>
    GameObject GetInnerChild(string name, Transform trans)
    {
        for (int i = 0; i < trans.GetChildCount(); i++)
        {
            Transform t = trans.GetChild(i);
            if (t.name == name)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    public int AllianceID
    {
        get;
        set;
    }

    private void InitPlayerAllianceInfo()
    {
        // These widgets live under the player info panel, so they are found as its direct
        // children.
        Transform trans = SelectPlayer.gameObject.transform;
        PositionTitle = GetInnerChildComponent<UILabel>("PositionTitle", trans);
        MemberPosition = GetInnerChildComponent<UILabel>("Position", trans);
        CurrentPool = GetInnerChildComponent<UILabel>("CurrentPool", trans);
        CurrentPoolTitle = GetInnerChildComponent<UILabel>("CurrentPoolTitle", trans);
        PendingRequest = GetInnerChildComponent<UILabel>("PendingRequest", trans);
        PendingRequestTitle = GetInnerChildComponent<UILabel>("PendingRequestTitle", trans);
        UpgradeBenefitsTitle = GetInnerChildComponent<UILabel>("UpgradeBenefitsTitle", trans);
        UpgradeBenefits = GetInnerChildComponent<UILabel>("UpgradeBenefits", trans);
        Contribute = GetInnerChildComponent<UIImageButton>("Contribute", trans);
        QuitAlliance = GetInnerChildComponent<UIImageButton>("QuitAlliance", trans);
        View = GetInnerChildComponent<UIImageButton>("View", trans);
        GoldIcon = GetInnerChildComponent<UISprite>("Sprite (Icon_Gold)", trans);
        // A Lord cannot leave directly; the change-lord window opens instead, with the
        // protagonist's alliance ID. Any other title gets a confirmation box, and only its accept
        // callback sends QuitAlliance. Success closes this page.
        UIToolkits.AddChildComponentMouseClick(QuitAlliance.gameObject, (s, e) =>
        {
            if (MineTitle == (int)AllianceMemberTitle.Lord)
            {
                UI_AllianceChangeLord page = UIWindowManager.Singleton.GetUIWindow<UI_AllianceChangeLord>();
                if (page == null)
                {
                    page = UIWindowManager.Singleton.CreateWindow<UI_AllianceChangeLord>();
                }

                // Removing the handler before adding it keeps a single subscription however often
                // the window is reused.
                page.OnClose -= HandleChangeLordOnClose;
                page.OnClose += HandleChangeLordOnClose;
                page.ShowAsChildWindow();
                page.AllianceID = GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID;
            }
            else
            {
                UI_MessageBox2.ShowWindow(GameData.Language["UI_ALLIANCE_QuitAllianceTitle"], GameData.Language["UI_ALLIANCE_QuitMessage"],
                    (System.Action<object>)(context =>
                    {
                        GSRequester GSR = new GSRequester("QuitAlliance", GameData.GameLogic.CurrentTerritory.Session);
                        GSR.Paramater.AddParam("AllianceID", AllianceID.ToString());
                        GSR.Completed += (csender, ce) =>
                        {
                            if (ce.Success)
                            {
                                HideWindow();
                                return;
                            }
                            else
                            {
                                return;
                            }
                        };
                        GSR.Request();
                    }),
                    (System.Action<object>)(conteMessageCallbackxt => { })
                );
            }
        });

        UIToolkits.AddChildComponentMouseClick(Contribute.gameObject, (s, e) =>
        {
            // The contribution window receives the current pool and the next level target from
            // CurrentResult, so a summary must have arrived first.
            UI_ContributionAlliance pageb = UIWindowManager.Singleton.GetUIWindow<UI_ContributionAlliance>();
            if (pageb == null)
            {
                pageb = UIWindowManager.Singleton.CreateWindow<UI_ContributionAlliance>();
            }
            pageb.AllianceID = AllianceID;

            pageb.SetDescript(CurrentResult.Pool, CurrentResult.NextGold);

            pageb.ShowAsChildWindow();
            pageb.OnClose -= HandlePageOnClose;
            pageb.OnClose += HandlePageOnClose;
        });

        UIToolkits.AddChildComponentMouseClick(View.gameObject, (s, e) =>
        {
            // Opens the pending applications window, reusing an existing one.
            UI_AllianceAppliaction page = UIWindowManager.Singleton.GetUIWindow<UI_AllianceAppliaction>();
            if (page == null)
            {
                page = UIWindowManager.Singleton.CreateWindow<UI_AllianceAppliaction>();
            }
            page.ShowAsChildWindow();
            page.OnClose -= OnAppliactionsClose;
            page.OnClose += OnAppliactionsClose;
        });
    }

    private void HandleChangeLordOnClose(object sender, EventArgs e)
    {

    }

    private void OnAppliactionsClose(object sender, EventArgs e)
    {

    }

    private void HandlePageOnClose(object sender, EventArgs e)
    {

    }
    #endregion
    #region member
    private void InitMemberList()
    {
        // Walks MemberList, then Panel, then Table to reach the DataItem template row that
        // MemberTable builds rows from. Setting Count to 0 starts the list empty.
        GameObject go = SelectMemberList.gameObject;
        Panel = GetInnerChildComponent<UIPanel>("Panel", go.transform);
        Table = GetInnerChildComponent<UITable>("Table", Panel.gameObject.transform);
        Item = GetInnerChild("DataItem", Table.gameObject.transform);
        MemberTable.Init(Item.transform);
        MemberTable.Count = 0;
    }

    /// <summary>
    /// Sums the Gold of every contribution record in CurrentResult whose PlayerId equals memberID.
    /// Example: records of 100 and 250 for player 7 give 350. Returns 0 when there is no summary,
    /// no record list or no match.
    /// </summary>
    int Donate(int memberID)
    {
        if (CurrentResult != null)
        {
            int v = 0;
            if (CurrentResult != null && CurrentResult.Record != null && CurrentResult.Record.Records != null)
            {
                List<JsonSyn.AllianceContributeItem> result = CurrentResult.Record.Records.FindAll(t => t.PlayerId == memberID);
                if (result != null && result.Count > 0)
                {
                    foreach (JsonSyn.AllianceContributeItem c in result)
                    {
                        v += c.Gold;
                    }
                }
            }
            return v;
        }
        return 0;
    }

    /// <summary>
    /// 成员数据
    /// </summary>
    private void ListData(JsonSyn.AllianceMemberListResult result)
    {
        // Count is sized to the reply before indexing, so MemberTable[i] exists for each member.
        MemberTable.Count = result.Members.Count;
        int i = 0;
        foreach (JsonSyn.AllianceMemberListResult.AllianceMember member in result.Members)
        {
            MemberTable[i].Member = member;
            // Each member's Donation is overwritten with the total from the current summary's
            // records, so it reflects whatever CurrentResult held when the list was drawn.
            member.Donation = Donate(member.PlayerID);
            MemberTable[i].Click = ClickItem;
            i++;
        }
        // After the rows are filled, the widgets are reset and the table is repositioned so the
        // rows lay out for the new count.
        ResetWidget();
        Table.Reposition();
    }

    void ClickItem(JsonSyn.AllianceMemberListResult.AllianceMember member)
    {
        UI_AlliancePayerInfo win = UIWindowManager.Singleton.GetUIWindow<UI_AlliancePayerInfo>();
        if (win == null)
        {
            win = UIWindowManager.Singleton.CreateWindow<UI_AlliancePayerInfo>();
        }
        win.ShowAsChildWindow();
        // MyTitle is set before Member because the Member setter redraws at once, and its button
        // state reads MyTitle.
        win.MyTitle = MineTitle;
        win.Member = member;
    }
    #endregion

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // Refreshing the UI data refetches the summary through InitData.
        InitData();
    }

    private void OnSelect(int tab)
    {
        // Tab 0 shows the player info panel; any other value shows the member list.
        switch (tab)
        {
            case 0:
                SelectPlayer.gameObject.SetActiveRecursively(true);
                SelectMemberList.gameObject.SetActiveRecursively(false);
                break;
            default:
                SelectPlayer.gameObject.SetActiveRecursively(false);
                SelectMemberList.gameObject.SetActiveRecursively(true);
                break;
        }

        ResetWidget();
        // The chosen tab's button takes hoverSprite as its normal look and normalSprite on hover,
        // while the other button keeps the original pair. Example: tab 1 leaves SelectLeft as
        // normal/hover and swaps the pair on SelectRight.
        SelectLeft.normalSprite = tab == 0 ? hoverSprite : normalSprite;
        SelectLeft.hoverSprite = tab == 0 ? normalSprite : hoverSprite;
        SelectRight.normalSprite = tab == 1 ? hoverSprite : normalSprite;
        SelectRight.hoverSprite = tab == 1 ? normalSprite : hoverSprite;

        // The displayed sprites are also set directly so the new look applies at once.
        SelectLeft.target.spriteName = tab == 0 ? hoverSprite : normalSprite;
        SelectRight.target.spriteName = tab == 1 ? hoverSprite : normalSprite;
        SelectLeft.target.gameObject.transform.localPosition = new Vector3(0, 0, -0.5f);
        if (tab == Tab)
        {
            return;
        }
        Tab = tab;
    }

    public override void OnShow()
    {
        base.OnShow();
        // Every showing starts on the info tab with the action buttons hidden until
        // SetAllianceData decides them.
        OnSelect(0);
        View.gameObject.SetActiveRecursively(false);
        Upgrade.gameObject.SetActiveRecursively(false);
        Bonuses.gameObject.SetActiveRecursively(false);
        DisbandAlliance.gameObject.SetActiveRecursively(false);
        InitData();
    }

    public override void OnHide()
    {
        base.OnHide();
        // Hiding resets the page to the info tab.
        OnSelect(0);
    }

    public int GetNextGold()
    {
        // Requires CurrentResult; before any summary is set this throws NullReferenceException.
        return CurrentResult.NextGold;
    }
}
