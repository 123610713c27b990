/*
 * Shows one alliance member's details: title, name, join time, victory points, gold contributed
 * and avatar. The owner sets MyTitle and then Member; the Member setter calls UpdateLanguage,
 * which fills the labels and decides through SetButtonState whether the Lord-only Dismiss and
 * Change buttons appear. Change opens a title window whose OnChanged updates Member.Title and
 * redraws. HideEventActived keeps OnClose from firing when this window is hidden while that title
 * window opens. Dismiss asks for confirmation, sends the request and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UI_AlliancePayerInfo : UIGameWindow
{
    private UILabel JoinDate;
    private UILabel JoinDateTitle;
    private UILabel Name;
    private UILabel NameTitle;
    private UILabel ResourceContribution;
    private UILabel ResourceContributionTitle;
    private UILabel Sponser;
    private UILabel SponserTitle;
    private UILabel Title;
    private UILabel TitleTitle;
    private UILabel VPContribution;
    private UILabel VPContributionTitle;
    private UIFilledTexture Avatar;
    private UIImageButton Dismiss;
    private UIImageButton Change;
    private UIImageButton Donate;

    /// <summary>
    /// While false, OnHide skips raising OnClose.
    /// </summary>
    private bool HideEventActived = true;
    public event EventHandler OnClose;

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        AddChildComponentMouseClick("Close", (s, e) =>
        {
            HideWindow();
        });

        AddChildComponentMouseClick("Dismiss", (s, e) =>
        {
            DoDismiss();
        });

        AddChildComponentMouseClick("Change", (s, e) =>
        {
            // Opening the change-title window hides this one. The flag stops that hide from
            // raising OnClose to the owner; it is set again when that window closes or this one is
            // shown.
            HideEventActived = false;
            UI_AllianceChangeTitle win = UIWindowManager.Singleton.GetUIWindow<UI_AllianceChangeTitle>();
            if (win == null)
            {
                win = UIWindowManager.Singleton.CreateWindow<UI_AllianceChangeTitle>();
            }
            win.ShowAsChildWindow();
            win.Member = Member;
            win.OnClose -= HandlePageOnClose;
            win.OnClose += HandlePageOnClose;
            win.OnChanged -= HandlePageOnChanged;
            win.OnChanged += HandlePageOnChanged;
        });

        Dismiss = GetChildComponent<UIImageButton>("Dismiss");
        Change = GetChildComponent<UIImageButton>("Change");
        JoinDate = GetChildComponent<UILabel>("JoinDate");
        JoinDateTitle = GetChildComponent<UILabel>("JoinDateTitle");
        Name = GetChildComponent<UILabel>("Name");
        NameTitle = GetChildComponent<UILabel>("NameTitle");
        ResourceContribution = GetChildComponent<UILabel>("GoldContribution");
        ResourceContributionTitle = GetChildComponent<UILabel>("ResourceContributionTitle");
        Sponser = GetChildComponent<UILabel>("Sponser");
        SponserTitle = GetChildComponent<UILabel>("SponserTitle");
        Title = GetChildComponent<UILabel>("Title");
        TitleTitle = GetChildComponent<UILabel>("TitleTitle");
        VPContribution = GetChildComponent<UILabel>("VPContribution");
        VPContributionTitle = GetChildComponent<UILabel>("VPContributionTitle");
        // Avatar is searched for under the Header child of the window's panel rather than through
        // GetChildComponent.
        Avatar = UI_Extensions.FindChild<UIFilledTexture>(mNGUIPanel.gameObject.transform.FindChild("Header"), "avatar");
        Donate = GetChildComponent<UIImageButton>("Donate");
        base.OnCreate();
    }

    private void HandlePageOnChanged(object sender, UI_AllianceChangeTitle.ChangedTitleArgs e)
    {
        // The new title is written into the shared member object, and the labels and buttons are
        // redrawn.
        Member.Title = e.Title;
        UpdateLanguage();
    }

    private void HandlePageOnClose(object sender, EventArgs e)
    {
        HideEventActived = true;
    }

    public override void OnShow()
    {
        base.OnShow();
        // Each show re-enables OnClose and hides the Donate and sponsor widgets.
        HideEventActived = true;

        Donate.gameObject.SetActiveRecursively(false);
        Sponser.gameObject.SetActiveRecursively(false);
        SponserTitle.gameObject.SetActiveRecursively(false);
    }

    public override void OnHide()
    {
        base.OnHide();
        if (!HideEventActived)
        {
            return;
        }
        // Owners hear OnClose only when the hide did not come from opening the title window.
        if (OnClose != null)
        {
            OnClose(this, new EventArgs());
        }
    }

    private void DoDismiss()
    {
        // The confirmation text is filled with the member's name and victory point total.
        string callback = string.Format(GameData.Language["UI_ALLIANCE_DismissPlayerMessage"], Member.Name, Member.VictoryPointTotal);
        UI_MessageBox2.ShowWindow(GameData.Language["UI_ALLIANCE_DismissPlayerTitle"], callback,
            (System.Action<object>)(e =>
            {
                SessionMessage.GSRequester GSR = new SessionMessage.GSRequester("DismissPlayerFromAlliance", GameData.GameLogic.CurrentTerritory.Session);
                GSR.Paramater.AddParam("AllianceID", GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID.ToString());
                GSR.Paramater.AddParam("PlayerID", Member.PlayerID.ToString());
                GSR.Completed += (s, ea) =>
                {
                    // On failure the server message is shown; the window closes either way.
                    if (ea.Success)
                    {
                    }
                    else
                    {
                        TUI.Msg(ea.Message);
                    }
                    HideWindow();
                };
                GSR.Request();
            }),
            (System.Action<object>)null
        );
    }

    JsonSyn.AllianceMemberListResult.AllianceMember _Member = null;
    public JsonSyn.AllianceMemberListResult.AllianceMember Member
    {
        get
        {
            return _Member;
        }

        set
        {
            // A null value is ignored and the previous member is kept. Any other value is stored
            // and drawn at once.
            if (value != null)
            {
                _Member = value;
                UpdateLanguage();
            }
        }
    }


    public override void UpdateLanguage()
    {
        // Nothing is drawn until a member is set, so language updates before that do nothing.
        if (Member == null)
        {
            return;
        }
        // Indexed by Member.Title, so Title must be 0, 1 or 2.
        string[] AlliancePositionMember = {
			GameData.Language["UI_ALLIANCE_Squire"],
			GameData.Language["UI_ALLIANCE_Knight"],
			GameData.Language["UI_ALLIANCE_Lord"]
		};

        Title.text = AlliancePositionMember[Member.Title];
        Name.text = Member.Name;
        // The join time is shown as year-month-day followed by 24-hour time.
        JoinDate.text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", Member.JoinTime);
        // The sponsor key is built from the localized title text, not from the Title number.
        Sponser.text = GameData.Language[string.Format("UI_ALLIANCE_{0}_pri", AlliancePositionMember[Member.Title])];
        VPContribution.text = string.Format("{0}", Member.VictoryPointTotal);
        // This value from Member.Donation is replaced below. The label ends up with the Gold of
        // the first record for this player in the territory's cached summary, or 0 when there is
        // no matching record or no cached record data.
        ResourceContribution.text = Global_Func.FormatNumber(Member.Donation);
        if (GameData.GameLogic.CurrentTerritory.AllianceData != null && GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult != null && GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.Record != null)
        {
            var Records = GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.Record.Records.FirstOrDefault(p => p.PlayerId == Member.PlayerID);
            if (Records != null)
            {
                ResourceContribution.text = Global_Func.FormatNumber(Records.Gold);
            }
            else
            {
                ResourceContribution.text = "0";
            }
        }
        else
        {
            ResourceContribution.text = "0";
        }
        // The buttons and avatar are refreshed on every redraw.
        SetButtonState();
        DisplayerHead();
        base.UpdateLanguage();
    }

    public int MyTitle { get; set; }

    private void SetButtonState()
    {
        Dismiss.gameObject.SetActiveRecursively(false);
        Change.gameObject.SetActiveRecursively(false);
        // Both buttons start hidden and appear only for a Lord viewing a member with a lower title
        // number, so a Lord viewing another Lord sees neither.
        if (MyTitle == (int)AllianceMemberTitle.Lord && MyTitle > Member.Title)
        {
            Dismiss.gameObject.SetActiveRecursively(true);
            Change.gameObject.SetActiveRecursively(true);
        }
    }

    private void DisplayerHead()
    {
        // Any exception during the avatar lookup is swallowed, and the avatar keeps its previous
        // sprite.
        try
        {
            if (Member == null)
                return;
            Network.WSRFriendItem item;
            // A friend list entry gives the image directly. Otherwise a user sample is requested
            // for this one player, and the sprite name is Avatar_ followed by the image.
            if (GameData.GameLogic.mUser.FriendList.TryGetValue(Member.PlayerID, out item))
            {
                string sp = "Avatar_" + item.image;
                Avatar.spriteName = sp;
            }
            else
            {
                List<int> strs = new List<int>();
                strs.Add(Member.PlayerID);

                GameData.GameLogic.mUser.mSession.GetUserSample(strs, action =>
                {
                    Network.WSRPlayerSampleList.PlayerItem[] items = action;
                    foreach (var i in items)
                    {
                        // Only the item whose ID matches the Member current when the reply arrives
                        // is applied.
                        if (i.playerID == Member.PlayerID)
                        {
                            string sp = "Avatar_" + i.image;
                            Avatar.spriteName = sp;
                        }
                    }
                });
            }
        }
        catch
        {

        }
    }

}
