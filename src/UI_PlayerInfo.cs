/*
 * Runs the top HUD panel: kingdom name, avatar, a VP and winner line on Type 2 territories, a
 * peace-shield timer, a bounty or diplomacy counter, and a button that switches between world and
 * province. UpdateUIData, called from OnShow, sets the avatar and the per-map widgets. It also
 * stores MineRank and Winner from the current territory's MapState. OnUpdate refreshes the name
 * and the shield timer about once a second, and on Type 2 territories rewrites the VP line through
 * SetWiner using the seconds left from TimeCout. Click handlers open the profile, toggle the peace
 * tip, or change the game state.
 */
using System;
using Network;
using UnityEngine;
using org.vxwo.csharp.json;

public class UI_PlayerInfo : UIGameWindow
{
    private DateTime begin = DateTime.Now;

    private UILabel lbl_name;
    private UIFilledTexture avatar;
    private UIFilledTexture avatar_frame;
    private UISprite AllianceLogo;
    private UILabel VpLable;
    private UILabel Bounty;
    private UISprite BountyLogo;
    private UISprite Icon_peace;
    private UILabel lbl_peace;
    private UIImageButton buttonPVPPVE;
    private static bool _isShow = false;

    private string AvatarSprite;
    /// <summary>
    /// Time.time of the last OnUpdate refresh, used to run that refresh at most once a second.
    /// </summary>
    private float LastUpTime = 0;
    private string winer;
    private bool HaveWiner;
    public override void OnCreate()
    {
		base.OnCreate();
        avatar = GetChildComponent<UIFilledTexture>("avatar");
        avatar_frame = GetChildComponent<UIFilledTexture>("avatar_frame");
        lbl_name = GetChildComponent<UILabel>("lbl_name");
        // Clicking the avatar frame opens the profile window through OnBtnProfile.
        avatar_frame.MouseClick(OnBtnProfile);
        AllianceLogo = GetChildComponent<UISprite>("AllianceLogo");
        VpLable = GetChildComponent<UILabel>("VpLable");
        Bounty = GetChildComponent<UILabel>("Bounty");
        BountyLogo = GetChildComponent<UISprite>("BountyLogo");
        Icon_peace = GetChildComponent<UISprite>("Icon_peace");
        lbl_peace = GetChildComponent<UILabel>("lbl_peace");
        buttonPVPPVE = GetChildComponent<UIImageButton>("buttonPVPPVE");
        buttonPVPPVE.MouseClick(OnClickPVPPVE);
        Icon_peace.MouseClick(delegate(object o, UIMouseClick.ClickArgs e)
        {
            OnShowPeace();
        });
	}

    public override void OnShow()
    {
        base.OnShow();
        UpdateUIData();
    }
    /// <summary>
    /// Toggles the alliance logo and the VP label, but only while this window is visible; calls
    /// made while it is hidden change nothing.
    /// </summary>
    private void HideMapState(bool flag)
    {
        if (IsVisible)
        {
            AllianceLogo.gameObject.SetActiveRecursively(flag);
            VpLable.gameObject.SetActiveRecursively(flag);
        }
    }
    
    /// <summary>
    /// 根据地图类型显示
    /// </summary>
    public override void OnUpdate()
    {
        // Throttle example: with LastUpTime at 10.0, the body next runs on the first frame after
        // Time.time passes 11.0.
        if (Time.time > LastUpTime + 1f)
        {
            LastUpTime = Time.time;
            // Viewer mode shows the viewed protagonist's kingdom name and hides the peace widgets
            // and the PvP button.
            if (GameData.GameLogic.IsViewerMode)
            {
                lbl_name.text = string.Format("{0} Kingdom", GameData.GameLogic.mUser.GetPlayerName(GameData.GameLogic.CurrentTerritory.mProtagonist.mID));
                lbl_peace.gameObject.SetActiveRecursively(false);
                Icon_peace.gameObject.SetActiveRecursively(false);
                buttonPVPPVE.gameObject.SetActiveRecursively(false);
            }
            else
            {
                string socialName = string.Empty;
                switch (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel)
                {
                    case (int)TerritoryModel.TerritoryModelPVE:
                        //家园
                        if (GameData.GameLogic.mUser.mSession.mUserName.StartsWith("U") && GameData.GameLogic.mUser.mSession.mUserName.Length >= 20)
                        {
                            // User names that start with "U" and are at least 20 characters long
                            // show as "Your Kingdom" instead of the raw name.
                            socialName = "Your Kingdom";
                        }
                        else
                        {
                            socialName = string.Format("{0} Kingdom", GameData.GameLogic.mUser.mSession.mUserName);
                        }

                        Icon_peace.gameObject.SetActiveRecursively(false);
                        lbl_peace.gameObject.SetActiveRecursively(false);
                        break;
                    case (int)TerritoryModel.TerritoryModelPVP:
                        //内政地图
                        socialName = string.Format("{0} Conquest" , GameData.GameLogic.mUser.GetTerritoryName(GameData.GameLogic.CurrentTerritory.TerritoryData.ID));
                        
                        //保护罩时间
                        DateTime now = TerritoryTime.GetServerTime();
                        // Time left on the shield, measured against server time; it turns negative
                        // once the shield has expired.
                        var time = GameData.GameLogic.CurrentTerritory.mProtagonist.mData.PeacePeriodTime - now;
                        if (time >= TimeSpan.Zero)
                        {
                            Icon_peace.gameObject.SetActiveRecursively(true);
                            lbl_peace.gameObject.SetActiveRecursively(true);
                            // Shows only hours, minutes and seconds. TimeSpan.Hours runs from 0 to
                            // 23, so 1 day 2 hours shows as 02:00:00.
                            lbl_peace.text = string.Format("{0:D2}:{1:D2}:{2:D2}" , time.Hours , time.Minutes,time.Seconds);
                        }
                        else
                        {
                            Icon_peace.gameObject.SetActiveRecursively(false);
                            lbl_peace.gameObject.SetActiveRecursively(false);
                        }
                        break;
                }

                
                lbl_name.text = socialName;
            }

            // Only Type 2 territories get the per-second VP line; all others hide it.
            if (GameData.GameLogic.CurrentTerritory.TerritoryData.Type != 2)
            {
                HideMapState(false);
            }

            else
            {
                // SetWiner returns at once if UpdateUIData has never found this player's rank.
                SetWiner(TimeCout);
            }
        }
    }

    public void SetKingdomNameVisible(bool flag)
    {
        lbl_name.gameObject.SetActiveRecursively(flag);
    }

    /// <summary>
    /// 更新显示
    /// </summary>
    public override void UpdateUIData()
    {
        //设置Kingdom
        if (null != avatar)
        {
            // Viewer mode shows the viewed player's image; otherwise the session's own image is
            // used.
            if (GameData.GameLogic.IsViewerMode)
            {
                AvatarSprite = GameData.GameLogic.mUser.GetPlayerImage(GameData.GameLogic.CurrentTerritory.mProtagonist.mData.PlayerID);
            }
            else
            {
                AvatarSprite = GameData.GameLogic.mUser.mSession.mUserImage;
            }

            // An empty image ID falls back to "Avatar_00"; for example, "12" gives "Avatar_12".
            avatar.spriteName = "Avatar_" + (string.IsNullOrEmpty(AvatarSprite) ? "00" : AvatarSprite);
        }

        var tList = GameData.GameLogic.BrowseTerritory;
        // With no browse list it returns before the map widgets, the name position and the button
        // are set.
        if (tList == null)
            return;

        var capital = Array.Find(tList, (i) =>
        {
            return i.TerritoryData != null && i.TerritoryData.TerritoryModel == 2;
        });

        // Winner is cleared on each refresh so an old winner does not carry over. MineRank is
        // replaced only when a new rank is found.
        Winner = null;
        var mapState = GameData.GameLogic.CurrentTerritory.MapState;
        
        //设置PVP地图状态
        if (GameData.GameLogic.CurrentTerritory.TerritoryData.Type == 2)
        {
            if (mapState == null)
                HideMapState(false);
            else
            {
                HideMapState(true);
                bool isNoAlliance = false;
                Data_Rank mineRank = null;
                Data_Rank winerRank = null;

                // A player with no alliance (AllianceID 0) is matched by player ID and the
                // alliance logo is hidden; otherwise the match is by alliance ID.
                if (GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID == 0)
                {
                    AllianceLogo.gameObject.SetActiveRecursively(false);
                    mineRank = mapState.Rank.Find(t =>
                        t.PlayerID == GameData.GameLogic.CurrentTerritory.mProtagonist.mData.PlayerID);
                }
                else
                {
                    mineRank = mapState.Rank.Find(t =>
                        t.AllianceID == GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID);
                }

                if (mineRank != null)
                {
                    MineRank = mineRank;
                }

                if (mapState.WinAllianceID > 0 || mapState.WinPlayerID > 0)//当有获胜者
                {
                    HaveWiner = true;

                    // A solo winner takes precedence, because WinPlayerID is checked before
                    // WinAllianceID.
                    if (mapState.WinPlayerID > 0)
                    {
                        winerRank =mapState.Rank.Find(t => t.PlayerID == mapState.WinPlayerID);
                    }
                    else if (mapState.WinAllianceID > 0)
                    {
                        winerRank =mapState.Rank.Find(t => t.AllianceID == mapState.WinAllianceID);
                    }

                    if (winerRank != null)
                    {
                        Winner = winerRank;
                        // IsMe compares player ids for a solo winner and alliance ids otherwise. With no
                        // own rank it is always false.
                        Winner.IsMe = mineRank == null ? false : (mapState.WinPlayerID > 0 ? Winner.PlayerID == mineRank.PlayerID : Winner.AllianceID == mineRank.AllianceID);

                        SetWiner(TimeCout);
                    }
                }

                //显示和弦时间
                var nowTime = DateTime.UtcNow;
                // Shield widgets stay visible while the peace period has not yet passed; OnUpdate
                // fills in the countdown text.
                if (GameData.GameLogic.CurrentTerritory.mProtagonist.mData.PeacePeriodTime > nowTime)
                {
                    Icon_peace.Visible(true);
                    lbl_peace.Visible(true);
                }
                else
                {
                    Icon_peace.Visible(false);
                    lbl_peace.Visible(false);
                }
            }
            Bounty.Visible(false);
            BountyLogo.Visible(false);
        }
        else
        {
            HideMapState(false);
            Bounty.Visible(false);
            BountyLogo.Visible(false);
            Icon_peace.Visible(false);
            lbl_peace.Visible(false);

            // On other territories, viewer mode shows the diplomacy count against the embassy
            // limit's Actions. On the player's own province, an embassy code above 0 shows the
            // bounty total against Bounties.
            if (GameData.GameLogic.IsViewerMode)
            {
                BountyLogo.Visible(true);
                Bounty.Visible(true);
                var limit = GameData.Instance.GetEmbassyLimit(GameData.GameLogic.mUser.mSession.mEmbassyCode);
                int nBountyCount = GameData.GameLogic.CurrentTerritory.nBountyCount;
                Bounty.text = string.Format("Diplomacy:{0}/{1}", nBountyCount, limit.Actions);
            }
            else
            {
                if (Global_Func.isProvince())
                {
                    int eCode = GameData.GameLogic.mUser.mSession.mEmbassyCode;
                    if (eCode > 0)
                    {
                        BountyLogo.Visible(true);
                        Bounty.Visible(true);
                        var limit = GameData.Instance.GetEmbassyLimit(eCode);
                        int typeCount = NewBuildingMgr.Mgr.GetBountyTotal();
                        Bounty.text = string.Format("Bounty:{0}/{1}", typeCount, limit.Bounties);
                    }
                }
            }
        }

        SetUILanguage();
        SetPVPButton();
    }

    private void SetUILanguage()
    {
        // Centres the name label horizontally, using half the screen width as its local x.
        lbl_name.transform.LocalPositionX(Screen.width / 2);
    }

    private void SetPVPButton()
    {
        // The button appears only when UIConditionManager.isShowWorld returns true. Castle and
        // province use pvp sprites; world and fortress use pve sprites.
        buttonPVPPVE.gameObject.SetActiveRecursively(UIConditionManager.isShowWorld());
         
        if (Global_Func.isCastle())
        {
            buttonPVPPVE.normalSprite = "button_pvp_Normal";
            buttonPVPPVE.hoverSprite = "button_pvp_Over";
            buttonPVPPVE.pressedSprite = "button_pvp_Click";
        }
        else if (Global_Func.isProvince())
        {
            buttonPVPPVE.normalSprite = "button_pvp_Normal";
            buttonPVPPVE.hoverSprite = "button_pvp_Over";
            buttonPVPPVE.pressedSprite = "button_pvp_Click";
        }
		else if(Global_Func.isWorld())
		{
			buttonPVPPVE.normalSprite = "button_pve_Normal";
            buttonPVPPVE.hoverSprite = "button_pve_Over";
            buttonPVPPVE.pressedSprite = "button_pve_Click";
		}
	    else if(Global_Func.isFortress())
		{
			buttonPVPPVE.normalSprite = "button_pve_Normal";
            buttonPVPPVE.hoverSprite = "button_pve_Over";
            buttonPVPPVE.pressedSprite = "button_pve_Click";
		}
        // Applies the normal sprite immediately; if no listed state matches, the sprites set
        // earlier stay.
        buttonPVPPVE.target.spriteName = buttonPVPPVE.normalSprite;
    }

    #region PVP的一些UI显示

    /// <summary>
    /// Rank entry of the current winner; UpdateUIData sets its IsMe flag.
    /// </summary>
    private Data_Rank Winner
    {
        get;
        set;
    }

    private Data_Rank MineRank
    {
        get;
        set;
    }


    /// <summary>
    /// time is in seconds and negative values are clamped to 0. MapState.State 1 shows only
    /// "Conquest Finished". Otherwise the line shows own VP against the win condition, own rank,
    /// and a countdown when there is a winner.
    /// </summary>
    private void SetWiner(int time)
    {
        if (MineRank == null)
            return;

        if (time < 0)
            time = 0;

        var sWinner = string.Empty;
        var mapState = GameData.GameLogic.CurrentTerritory.MapState;
        if (mapState == null)
            return;
        
        
        if (mapState.State == 1)//战局已结束
        {
            sWinner = "Conquest Finished";
            VpLable.text = string.Format("{0}", sWinner);
        }
        else
        {
            if (Winner != null)//有获胜者
            {
                #region 获胜者的一些判断
                sWinner = string.Format("{0}",
                    Winner.IsMe ? "[ffff00]Victory:[-]" : string.Format("[ff0000]The {0} will win in:[-]", Winner.Name));

                // For example, 3725 seconds becomes "1h:2m:5s". Days are not shown, because
                // ts.Hours excludes them.
                TimeSpan ts = TimeSpan.FromSeconds(time);
                string temp = string.Format("{0}h:{1}m:{2}s", ts.Hours, ts.Minutes, ts.Seconds);
                sWinner = string.Format("{0} [ffffff] {1} ",sWinner,temp);
                #endregion
            }

            VpLable.text = string.Format("[ff8f0b]VP:[-][ffffff] {0}/{1}[{2}th][-]{3}", MineRank.VP,
                Global_Func.FormatNumber((int)GameData.GameLogic.CurrentTerritory.MapState.WinCondition), MineRank.Rank, sWinner);
        }
    }

    /// <summary>
    /// WinTime minus the seconds elapsed since BeginTime, using local DateTime.Now. For example,
    /// WinTime 3600 with a start 600 s ago gives 3000. It returns 0 when there is no territory or
    /// map state, and can go negative, which SetWiner clamps.
    /// </summary>
    private int TimeCout
    {
        get
        {
            if (GameData.GameLogic.CurrentTerritory == null ||
                GameData.GameLogic.CurrentTerritory.MapState == null)
            {
                return 0;
            }
            return GameData.GameLogic.CurrentTerritory.MapState.WinTime -
                   (int)(DateTime.Now - GameData.GameLogic.CurrentTerritory.MapState.BeginTime).TotalSeconds;
        }
    }

    #endregion

    #region 显示和弦的Tip
    /// <summary>
    /// Toggles the shield tip: if the tip window is hidden, it opens anchored to the peace icon
    /// with the arguments 300 and 50; otherwise it hides.
    /// </summary>
    private void OnShowPeace()
    {
        UI_PopupInformationTip win = UIWindowManager.Singleton.CreateWindow<UI_PopupInformationTip>(UIWindowManager.Anchor.TopLeft);
        if (!win.IsVisible)
            win.InitTips(Icon_peace.transform.transform, TipStatus.Peace, 300, 50);
        else
            win.HideWindow();
    }
    #endregion

    /// <summary>
    /// Passes the request to the resources window when it exists; otherwise returns Vector3.zero.
    /// </summary>
    public Vector3 GetPopulationLocalPosition()
    {
        UI_PlayerResources resGUI = UIWindowManager.Singleton.GetUIWindow<UI_PlayerResources>();
        if (resGUI != null)
        {
            return resGUI.GetPopulationLocalPosition();
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns null when there is no resources window, so callers must check the result.
    /// </summary>
    public AocTweenScale PlayIconAnime()
    {
        UI_PlayerResources resGUI = UIWindowManager.Singleton.GetUIWindow<UI_PlayerResources>();
        if (resGUI != null)
        {
            return resGUI.PlayIconAnime();
        }
        return null;
    }

    /// <summary>
    /// Opens only outside viewer mode and building placement. The window's tween slides from y 0 to
    /// y 120, and the window is given the player's own ID before it is shown.
    /// </summary>
    void OnBtnProfile(object s, UIMouseClick.ClickArgs e)
    {
        if (GameData.GameLogic.IsViewerMode)
        {
            return;
        }
        //当建筑处于可摆放状态的时候,禁止打开UI
        if (GameState.Instance.mUIHideController.ViewBuildingMode)
        {
            return;
        }
        UI_Profile win = UIWindowManager.Singleton.CreateWindow<UI_Profile>();
        AocTweenPosition aot = win.mUIObject.gameObject.GetComponent<AocTweenPosition>();
        aot.from = new Vector3(0, 0, -1);
        aot.to = new Vector3(0, 120, -1);
        win.ID = GameData.GameLogic.mUser.mPlayer;
        win.ShowDialogWindow();
    }
    void OnClickPVPPVE(object s, UIMouseClick.ClickArgs e)
    {
        // Castle and province go to the world; world and fortress return to the player's empire
        // province; other states are ignored.
        switch (Global_Func.GetCurrentGameState())
        {
		case GAMESTATE.CASTLE:
		case GAMESTATE.PROVINCE:
			GameState.Instance.GoToWorld();
			break;
		case GAMESTATE.WORLD:
		case GAMESTATE.FROTRESS:
			GameState.Instance.GotoProvince(GameData.GameLogic.GetEmpire());
			break;
        default:
            break;
        }
    }
}
