/*
 * Runs the main-menu button bar. On creation it finds nine image buttons and wires each to a click
 * handler that opens, toggles or refreshes a game window. It also keeps notification flashes on
 * the chat, friend, reports and alliance buttons. OnUpdate calls TickCheck about once a second,
 * and TickCheck uses a running tick counter to poll for friend requests, message counts,
 * notifications and alliance requests, each at its own period. The message count seen at the last
 * opening of the message list and the last-seen report ID are stored in PlayerPrefs, so the
 * flashes carry over between sessions. MainMenuType shows the leaderboard and alliance buttons
 * only in world mode and re-centres the bar.
 */
using System;

using UnityEngine;


using Network;

public class UI_MainMenu : UIGameWindow
{
	private UIImageButton option;
	private UIImageButton chat;
	private UIImageButton reports;
	private UIImageButton friend;
	private UIImageButton shop;
	private UIImageButton leaderboard;
	private UIImageButton alliance;
	private UIImageButton ranking;
	private UIImageButton screen_full_btn;
	/// <summary>
	/// Time.time of the last TickCheck; because it starts at 0, the first check runs once Time.time
	/// passes one second.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Counts TickCheck calls, so roughly seconds, and sets the polling periods by modulus.
	/// </summary>
	private int tickCount = 0;
	private int friendRequestCount = 0;
	private int newMessageCount = 0;
	private Int32 fixMessageCount = -1;
	/// <summary>
	/// Whether the reports button should flash; set on creation and by OnNewReport, and applied to
	/// the button in OnShow.
	/// </summary>
	private bool flashReportsCount = false;
	
	private UI_Main.MainMenuType mType = UI_Main.MainMenuType.Castle;
	
	public UI_MainMenu()
	{ }
	
	/// <summary>
	/// Making the menu visible first hides the friend list, so the two are not shown together.
	/// </summary>
	public bool Visible
	{
		get
		{
			return base.Visible;
		}
		set
		{
			if (value)
			{
				UIWindowManager.Singleton.TryToHideWindow<UI_FriendList>();
			}
			base.Visible = value;
		}
	}

	public override void OnCreate()
	{
		base.OnCreate();
		
		option = GetChildComponent<UIImageButton>("option");
		chat = GetChildComponent<UIImageButton>("chat");
		reports = GetChildComponent<UIImageButton>("reports_btn");
		friend = GetChildComponent<UIImageButton>("FriendMenuBtn");
		shop = GetChildComponent<UIImageButton>("shop_btn");
		leaderboard = GetChildComponent<UIImageButton>("leaderboard");
		alliance = GetChildComponent<UIImageButton>("alliance");
		ranking = GetChildComponent<UIImageButton>("ranking");
		screen_full_btn = GetChildComponent<UIImageButton>("screen_full_btn");
		
		option.MouseClick(OnOptionClick);
		chat.MouseClick(OnMessageClick);
		reports.MouseClick(OnReports);
		friend.MouseClick(OnFriendClick);
		shop.MouseClick(OnShopClick);
		leaderboard.MouseClick(OnLeaderboard);
		alliance.MouseClick(OnClickAlliance);
		ranking.MouseClick(OnRanking);
		screen_full_btn.MouseClick(OnChangeScreenSize);

		// Going through the properties rather than the fields also clears the chat and friend
		// flashes.
		NewMessageCount = 0;
		if (PlayerPrefs.HasKey("fixMessageCount"))
		{
			fixMessageCount = PlayerPrefs.GetInt("fixMessageCount");
		}
		if (PlayerPrefs.HasKey("fixReportsCount"))
		{
			// The reports button flashes when the stored last-seen report ID is below the highest
			// known report ID; with no stored key the flash stays off.
			long nMaxReport = GameData.GameLogic.MaxReportID;
			flashReportsCount = PlayerPrefs.GetInt("fixReportsCount")<nMaxReport;
		}
		FriendRequestCount = 0;
	}

	public UI_Main.MainMenuType MainMenuType
	{
		get
		{
			return mType;
		}
		set
		{
			mType = value;
			// Leaderboard and alliance appear only in world mode. A change made while the menu is
			// hidden is not applied here, but OnShow assigns the type again.
			bool visible = (mType == UI_Main.MainMenuType.World);
			if( IsVisible )
			{
				leaderboard.Visible(visible);
				alliance.Visible(visible);
				
				ReCalcPosition();
			}
		}
	}
	public override void BeforeShow()
	{
		base.BeforeShow();
		UIWindowManager.Singleton.TryToHideWindow<UI_FriendList>();
	}
	
	public override void OnShow()
	{
		base.OnShow();
		
		reports.Flash(flashReportsCount);
		// World and fortress scenes both count as world mode.
		MainMenuType = Global_Func.isWorld() || Global_Func.isFortress()
			? UI_Main.MainMenuType.World
				: UI_Main.MainMenuType.Castle;

		// The full-screen toggle is active only when the AOCSettings Facebook-login flag is set.
		if (AOCSettings.Singleton.mBLoginWithFaceBook)
		{
			screen_full_btn.gameObject.SetActiveRecursively(true);
		}
		else
		{
			screen_full_btn.gameObject.SetActiveRecursively(false);
		}
	}
	
	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
	}
	
	private void ReCalcPosition()
	{
		// The table lays out the children first, then the bar is shifted left by half the width of
		// its active buttons, at 55 units each. With 7 active buttons, toX = -55 * 7 / 2 = -385 /
		// 2 = -192 in integer division.
		UITable table = mNGUIPanel.GetComponent<UITable>();
		table.Reposition();
		
		int visibleCount = 0;
		foreach (Transform c in mNGUIPanel.transform)
		{
			if (c.gameObject.active)
			{
				visibleCount++;
			}
		}
		int toX = -55 * visibleCount / 2;

		mNGUIPanel.transform.ChangePositionX(toX);
		// The show effect's start and end X move to the new position while keeping their Y, so the
		// slide-in animation does not pull the bar back to its old X.
		AocShowUIEffect effect = mNGUIPanel.transform.GetComponent<AocShowUIEffect>();
		if( effect != null )
		{
			effect.From = new Vector2(mNGUIPanel.transform.localPosition.x, effect.from.y);
			effect.To = new Vector2(mNGUIPanel.transform.localPosition.x, effect.to.y);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// TickCheck runs at most about once per second of game time, however often OnUpdate is
		// called.
		if (Time.time > lastTime + 1.0f)
		{
			lastTime = Time.time;
			TickCheck();
		}
		else
		{
			return;
		}
	}
	
	/// <summary>
	/// Update message, friend request.
	/// </summary>
	private void TickCheck()
	{
		// The counter advances even while the empire is not validated, so the periods keep
		// counting from the first tick.
		tickCount++;

		if (! GameData.GameLogic.IsmEmpireValidate) return;
		
		// Every 15 ticks. Friend requests are fetched only while none are known. The message count
		// is fetched only while it is zero or still equals the count cached at the last opening of
		// the message list, so once a different nonzero count arrives, polling pauses until that
		// list is opened.
		if (tickCount % 15 == 0)
		{
			// Exceptions are only logged, so one failing request does not stop later ticks.
			try
			{		
				//check friend request count
				if (FriendRequestCount == 0)
				{
					FriendRequest fq = GameData.GlobalObject.GetComponent<FriendRequest>();
					if (null != fq)
					{
						fq.UpdateRequestList((int value)=>{
							FriendRequestCount = value;
						});
					}
				}

				//check new message count
				if (newMessageCount == 0 || newMessageCount == fixMessageCount)
				{
					GameData.GameLogic.mUser.mSession.GetMessageState((int num)=>{
						NewMessageCount = num;
					});
				}
			}
			catch (System.Exception e1)
			{
				Debug.LogWarning(e1.ToString());
			}
		}
		
		// Every 1800 ticks, about thirty minutes, a notification request is sent with an empty
		// callback.
		if(tickCount % 1800 == 0)
		{
			try
			{
				GameData.GameLogic.mUser.mSession.GetNotification((WSRNotification Notification)=>{ });
			}
			catch (System.Exception e1)
			{
				Debug.LogWarning(e1.ToString());
			}
		}
		
		// Every 3 ticks the alliance button flashes while the current territory's alliance main
		// page reports pending requests; if any link in that chain is null, the flash is left as
		// it was.
		if(tickCount % 3 == 0)
		{
			if(GameData.GameLogic.CurrentTerritory != null && GameData.GameLogic.CurrentTerritory.AllianceData != null && GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult != null)
			{
				alliance.Flash(GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.PendingRequest > 0);
			}
			
		}
	}
	
	/// <summary>
	/// Setting this also flashes the friend button while the value is above zero; both the
	/// UpdateRequestList callback and OnFriendClick write through here.
	/// </summary>
	private int FriendRequestCount
	{
		get
		{
			return friendRequestCount;
		}
		set
		{
			friendRequestCount = value;
			friend.Flash(value > 0);
		}
	}
	
	/// <summary>
	/// Setting this also flashes the chat button while the value is above zero.
	/// </summary>
	public int NewMessageCount
	{
		get
		{
			return newMessageCount;
		}
		set
		{
			newMessageCount = value;
			chat.Flash(newMessageCount > 0);
		}
	}
	
	/// <summary>
	/// Called with a new report's ID. The reports button starts flashing when that ID is above the
	/// stored last-seen ID, which PlayerPrefs returns as 0 when no key exists.
	/// </summary>
	public void OnNewReport(long index)
	{
		Int32 fixReportsCount = PlayerPrefs.GetInt("fixReportsCount");
		if( fixReportsCount < index )
		{
			flashReportsCount = true;
			reports.Flash(flashReportsCount);

			PlayerPrefs.SetInt("fixReportsCount", fixReportsCount);
		}
	}

	/// <summary>
    ///Option window.
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnOptionClick(object s, UIMouseClick.ClickArgs e)
	{
		// Toggles the options window: a visible one is hidden; otherwise popups are closed and the
		// window is shown, after being created if needed.
		UI_Option option = UIWindowManager.Singleton.GetUIWindow<UI_Option>();
		if( option == null )
		{
			option = UIWindowManager.Singleton.CreateWindow<UI_Option>();
		}
        else if (option.IsVisible)
        {
            option.HideWindow();
            return;
        }
		
		GameState.Instance.CloseAllPopupWindow();
		option.ShowDialogWindow();
	}

	/// <summary>
	/// Friend list
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnFriendClick(object s, UIMouseClick.ClickArgs e)
	{
		// With pending requests, a click hands them to FriendRequest.UpdateUI, whose return value
		// becomes the new count; only when none are pending does it fetch and open the friend
		// list.
		if (FriendRequestCount > 0)
		{
			FriendRequest friendRequestUI = GameData.GlobalObject.GetComponent<FriendRequest>();
			FriendRequestCount = friendRequestUI.UpdateUI();
		}
		else
		{
			GameData.GameLogic.mUser.GetFriendList();

			UI_FriendList form = UIWindowManager.Singleton.CreateWindow<UI_FriendList>(UIWindowManager.Anchor.BottomLeft);
			if (null != form)
			{
				GameState.Instance.CloseAllPopupWindow();
				form.ShowDialogWindow();
			}

            // Opening the friend list also hides the building icon queue.
            NewBuildingMgr.Mgr.VisibleBuildingIconQuque = false;
        }
	}

	/// <summary>
	/// show shop form
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnShopClick(object s, UIMouseClick.ClickArgs e)
	{
		// Main-page windows are closed before the toggle, so even a click that hides the shop
		// closes them.
		UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);
		
		UI_ItemShop form = UIWindowManager.Singleton.GetUIWindow<UI_ItemShop>();
		if (null == form)
		{
			form = UIWindowManager.Singleton.CreateWindow<UI_ItemShop>();
			// Handlers are attached only when the shop is first created, so later openings of the
			// same window do not add them again. Selecting the category that is already current
			// does nothing.
			form.OnSelectCategory += (object sender, UI_ItemShop.CategoryArgs es) =>
			{
				UI_ItemShop _form = sender as UI_ItemShop;
				if (_form.Category == es.Button)
				{
					return;
				}
				
				_form.Category = es.Button;
			};
			form.OnItemBuyClick += (object sender, UI_ItemShop.ItemClickArgs es) =>
			{
				GameData.GameLogic.mUser.mSession.BuyMarketItem(es.Data.Data.ItemID, 
				                                       es.Data);
			};
			form.OnItemUseClick += (object sender, UI_ItemShop.ItemClickArgs es) =>
			{
				GameData.GameLogic.mUser.mSession.UsedGlobalItem(es.Data.Data.ItemID);
			};
			
			form.ShowDialogWindow();
			
			// On first creation the market list is requested and the category defaults to SpeedUp;
			// later openings only refresh the market list and keep the last category.
			GameData.GameLogic.mUser.mSession.GetMarketList();
			form.Category = ItemCategory.SpeedUp;
		}
		else if (form.IsVisible)
		{
			form.HideWindow();
			return;
		}
		else
		{
			form.ShowDialogWindow();
			GameData.GameLogic.mUser.mSession.GetMarketList();
		}
	}

	/// <summary>
	/// Message box
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnMessageClick(object s, UIMouseClick.ClickArgs e)
	{
		UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);
		
		//cache the message count, because server will modify it
		fixMessageCount = NewMessageCount;
		PlayerPrefs.SetInt("fixMessageCount", fixMessageCount);
		chat.Flash(false);

		// Toggles the message list: a visible one is hidden; otherwise CreateWindow is called and
		// the result is shown as a dialog.
		UI_MessageListForm form =  UIWindowManager.Singleton.GetUIWindow<UI_MessageListForm>();
		if (null != form && form.IsVisible)
		{
			form.HideWindow();
			return;
		}
		
		form = UIWindowManager.Singleton.CreateWindow<UI_MessageListForm>();
		form.ShowDialogWindow();
	}
	
	private void OnReports(object s, UIMouseClick.ClickArgs e)
	{
		UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);

		// The flash is cleared and the highest report ID stored as seen before the toggle, so even
		// a click that hides the reports window marks them read. PlayerPrefs holds only 32-bit
		// ints, so the long ID is narrowed.
		flashReportsCount = false;
		long nMaxReport = GameData.GameLogic.MaxReportID;
		PlayerPrefs.SetInt("fixReportsCount", (Int32)nMaxReport);
		reports.Flash(flashReportsCount);

		GameState.Instance.CloseAllPopupWindow();

		UI_Reports form = UIWindowManager.Singleton.GetUIWindow<UI_Reports>();
		if ( null != form && form.IsVisible)
		{
			form.HideWindow();
			return;
		}
		
		form = UIWindowManager.Singleton.CreateWindow<UI_Reports>();
		form.ShowDialogWindow();
	}
	
	/// <summary>
	/// Leaderboard
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnLeaderboard(object s, UIMouseClick.ClickArgs e)
	{
		UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);

		//Leaderboard form
		UI_PVPRank form = UIWindowManager.Singleton.GetUIWindow<UI_PVPRank>();
		// There is no toggle here: every click shows the PVP rank window and asks the current
		// territory's session for victory rankings.
		if (form == null)
		{
			form = UIWindowManager.Singleton.CreateWindow<UI_PVPRank>();
		}
		form.ShowDialogWindow();

		GameData.GameLogic.CurrentTerritory.Session.RequestRPC_C2GS_GetRankVictory();
	}

	private void OnClickAlliance(object s, UIMouseClick.ClickArgs e)
	{
	    UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);

		// Players with an alliance ID above 0 get the alliance main page; all others get the
		// alliance list.
		if (GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID > 0)
		{
			UI_AllianceMainPage form = UIWindowManager.Singleton.GetUIWindow<UI_AllianceMainPage>();
			if (form == null)
			{
				form = UIWindowManager.Singleton.CreateWindow<UI_AllianceMainPage>();
			}
			form.ShowDialogWindow();
		}
		else
		{
			UI_AllianceList form = UIWindowManager.Singleton.GetUIWindow<UI_AllianceList>();
			if (form == null)
			{
				form = UIWindowManager.Singleton.CreateWindow<UI_AllianceList>();
			}
			form.ShowDialogWindow();
		}
	}

	private void OnRanking(object s, UIMouseClick.ClickArgs e)
	{
		// Main-page windows are closed only when the ranking window is about to be shown, not when
		// a click hides it.
		UI_PrestigeRank form = UIWindowManager.Singleton.GetUIWindow<UI_PrestigeRank>();
		if (form == null)
		{
			form = UIWindowManager.Singleton.CreateWindow<UI_PrestigeRank>();
		}
        else if (form.IsVisible)
        {
            form.HideWindow();
            return;
        }

		UIWindowManager.Singleton.CloseWindowsWithFlag(CloseWindowType.Main_Page);

		form.ShowDialogWindow();
	}

	private void OnChangeScreenSize(object s, UIMouseClick.ClickArgs e)
	{
		bool bFullScrren; 
		// Flips full-screen mode, and in both directions sets the resolution to the last entry of
		// Screen.resolutions.
		if (!Screen.fullScreen)
		{
			bFullScrren = true;
		}
		else
		{
			bFullScrren = false;
		}
		
		Screen.SetResolution( Screen.resolutions[Screen.resolutions.Length-1].width,  Screen.resolutions[Screen.resolutions.Length-1].height, bFullScrren);
	}
}
