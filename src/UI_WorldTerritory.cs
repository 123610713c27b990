/*
 * Drives a window listing the campaign territories the player can browse, from which one can be
 * picked to enter or leave. OnShow asks the session for the territory list and sets the buttons,
 * UpdateUIData rebuilds the rows from the user's distribute list, and each OnUpdate refreshes
 * every row's cooldown from this player's outgoing convoy records. Clicking a row stores it in
 * SelectTerritory and SelectID, enables the buttons and shows or hides a notice panel through
 * Init_UI_Interface. SelectID is -1 while nothing is chosen, and the close, enter and quit paths
 * set it back to -1 after hiding the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_WorldTerritory:UIGameWindow
{
	private UITableItemManager<WorldTerritoryList> mWorldTerritory=new UITableItemManager<WorldTerritoryList>();
	private UIPanel pvp_list;
	private UIGrid table;
	
	private UIImageButton btn_enter;
	private UIImageButton btn_quit;

	/// <summary>
	/// Notice text that Init_UI_Interface writes into the label when isVisable is true; set by
	/// OnShow and ClickWorldTerritory.
	/// </summary>
	private string strError=string.Empty;

	
	protected UILabel lbl_tex_message;

	protected UISprite message_notice;

	protected UISlicedSprite  message_bk;
	
	protected Transform messagePanel;
	
	/// <summary>
	/// Whether the notice panel is shown; Init_UI_Interface activates or deactivates messagePanel
	/// from this flag.
	/// </summary>
	private bool isVisable;

	public UI_WorldTerritory()
	{
		// -1 means no selection; OnEnter and OnQuit act only on IDs above zero.
		SelectID = -1;
	}
	public int SelectID{get;set;}

	public int InvitePlayerID{get;set;}
	
	public override void OnCreate()
	{
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
		pvp_list=mNGUIPanel.transform.FindChild("pvp_list").GetComponent<UIPanel>();
		table=pvp_list.transform.FindChild("table").GetComponent<UIGrid>();
		btn_enter = GetChildComponent<UIImageButton>("btn_enter");
		btn_quit= GetChildComponent<UIImageButton>("btn_quit");

		lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
		message_notice = GetChildComponent<UISprite>("message_notice");
		message_bk = GetChildComponent<UISlicedSprite>("message_bk");
		
		messagePanel= UIToolkits.FindChild(mUIObject.transform, "messagePanel");
		
		AddChildComponentMouseClick("btn_enter",OnEnter);
		AddChildComponentMouseClick("btn_quit",OnQuit);
		AddChildComponentMouseClick("close",OnClose);
		// The pvp_map child under the grid is handed to the item manager, whose Count is set later
		// in Init_UI_Data.
		mWorldTerritory.Init(table.transform.FindChild("pvp_map"));

	}

	/// <summary>
	/// Row last clicked; ClickWorldTerritory hides this row's highlight before moving the selection
	/// to another row.
	/// </summary>
	private WorldTerritoryList SelectTerritory{get;set;}
	/// <summary>
	/// Diplay this window.
	/// </summary>
	public override void OnShow()
	{
		base.OnShow();
		// Rows are not filled here; they are rebuilt when UpdateUIData runs.
		GameData.GameLogic.mUser.mSession.QueryTerritoryList();
		// With no selection both buttons stay disabled and the first-show hint is prepared; the
		// panel itself is laid out in OnShowEffectPlayOver.
		if(SelectID<0)
		{
			UI_Extensions.Enable(btn_enter,false);
			UI_Extensions.Enable(btn_quit,false);
			isVisable = true;
			strError = GameData.Language["TEXT_WorldTerritory_FirstShow"];
		}
		else
		{
			UI_Extensions.Enable(btn_enter,true);
			UI_Extensions.Enable(btn_quit,true);
			isVisable = false;
		}
	}
	public override void OnShowEffectPlayOver ()
	{
		base.OnShowEffectPlayOver ();
		// Places the notice panel on the left (x = -90) once the show effect has finished.
		Init_UI_Interface(true);
	}
	public override void OnUpdate()
	{
		base.OnUpdate();
		UpdateUI();


	}
		
	public override void UpdateUIData()
	{
		base.UpdateUIData();
		Init_UI_Data();
	}
	
	public void OnClose(object obj,UIMouseClick.ClickArgs args)
	{
		HideWindow();
		SelectID = -1;
	}
	/// <summary>
	/// For each row, finds this player's outgoing convoy record for that territory and derives the
	/// remaining cooldown; rows with no record are enabled.
	/// </summary>
	public void UpdateUI()
	{
		foreach (WorldTerritoryList territoryItem in mWorldTerritory)
		{
			WorldTerritoryList item = territoryItem;
			Data_ConveyMessage mOutRecord = GameData.Instance.mOutRecordMessageList.Find(i=>i.InTerritory == item.ID && i.InPlayer == GameData.GameLogic.mUser.mPlayer);
			if(mOutRecord != null)
			{
				// Remaining seconds = record time + duration + UI_WarInstitute.mDelayTime - now,
				// truncated by the int cast; e.g. 100 + 30 + 5 - 120.7 = 14.3 becomes 14.
				double time = (int)(mOutRecord.DateTime+mOutRecord.Duration+UI_WarInstitute.mDelayTime-Time.time);
				if(time > 0)
				{
					item.SendTime = (float)time;
					item.IsEnable = false;
					
				}
				else
				{
					
					// Once the cooldown has run out, the time text becomes the localized NULL
					// string and the row is enabled again.
					item.Time = GameData.Language["NULL"];
					item.IsEnable = true;
					
				}
			}
			else
			{
				item.IsEnable = true;
			}
			
			item.Update();
		}
	}
	//读取数据
	
	public void Init_UI_Data()
	{
		// Two passes over the list use the same filters: the first counts browsable campaign
		// territories so Count can size the rows, the second fills rows 0 to count-1 in list
		// order.
		List<Data_Distribute_TerritoryAndServer> list=GameData.GameLogic.mUser.mTerritoryDistributeList;
		int count=0;
		foreach(Data_Distribute_TerritoryAndServer i in list)
		{
			if(i.Type!=DistributeType.Campaign)continue;
			if(!GameData.GameLogic.IsBrowseSession(i.ID)) continue;
			count++;
			
		}
		mWorldTerritory.Count=count;
		int index=0;
		foreach(Data_Distribute_TerritoryAndServer i in list)
		{
			if(i.Type!=DistributeType.Campaign)continue;
			if(!GameData.GameLogic.IsBrowseSession(i.ID)) continue;
			mWorldTerritory[index].ID = i.ID;
			mWorldTerritory[index].mStatus = i.Status;
			mWorldTerritory[index].mStart = i.Start;
			mWorldTerritory[index].Joins = i.Joins;
			mWorldTerritory[index].Limit = i.Limit;
			mWorldTerritory[index].Territory=i;
			Territory iteldata = GameData.GameLogic.GetTerritoryByID(i.ID);
			// Rank = number of players with strictly more VictoryPoint than this player, plus one;
			// e.g. two players ahead gives rank 3, and tied players share a rank.
			Data_PlayerSimple me = iteldata.PlayerList.Find(i1 => i1.PlayerID == GameData.GameLogic.mUser.mPlayer) ;
			List<Data_PlayerSimple> min = new List<Data_PlayerSimple>();
			if (me != null) {
				min = iteldata.PlayerList.FindAll(i1 => i1.VictoryPoint > me.VictoryPoint) ;
			}
			
			// If this player is not in PlayerList, min stays empty, so the rank comes out as 1.
			if (min != null && min.Count >= 0) {
				mWorldTerritory[index].PlayerRank = min.Count + 1;
			}
			else {
				mWorldTerritory[index].PlayerRank = 0;
			}
			
			// Each rebuilt row starts unhighlighted, and clicks on it go to ClickWorldTerritory.
			UI_Extensions.Visible(mWorldTerritory[index].sprite_select,false);
			mWorldTerritory[index].sprite_icon.spriteName= GameData.Language["Campaign_icon"];
			mWorldTerritory[index].lbl_name.text= i.Name;
			mWorldTerritory[index].Click = ClickWorldTerritory;
			mWorldTerritory[index].Update();
			index++;
		}
		table.Reposition();
	}
	protected void Init_UI_Interface (bool isleft)
	{
		// isleft picks the panel's x: -90 after the show effect, 70 after a row click.
		if (isleft) {
			messagePanel.transform.LocalPositionX (-90);
		} 
		else {
			messagePanel.transform.LocalPositionX (70);
		}		
		if (isVisable) {
			lbl_tex_message.text = strError;
			
			float tex=0;			
			Vector3 pos;
			pos = new Vector3 ();
			
			// Background width = label x scale times its relative width, plus 60 padding; e.g.
			// scale 20 and relative width 10 give 260.
			tex = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x +60;
			pos = message_bk.gameObject.transform.localScale;
			pos = new Vector3 (tex, pos.y, pos.z);
			message_bk.gameObject.transform.localScale = pos;
			
			// Icon x = half the background width left of the background's x, plus 10; with width
			// 260 and the background at 0 that is -120.
			tex =  - tex / 2 + message_bk.gameObject.transform.localPosition.x + 10;
			
			pos = message_notice.gameObject.transform.localPosition;
			pos = new Vector3 (tex, pos.y, pos.z);
			message_notice.gameObject.transform.localPosition = pos;
			
			// The label starts 30 to the right of the icon, at -90 in that example.
			tex = message_notice.gameObject.transform.localPosition.x + 30;
			pos = lbl_tex_message.gameObject.transform.localPosition;
			pos = new Vector3 (tex, pos.y, pos.z);
			lbl_tex_message.gameObject.transform.localPosition = pos;
		}
		// The panel and its children are switched to match isVisable, so a false flag hides it
		// without relaying it out.
		messagePanel.gameObject.SetActiveRecursively(isVisable);
	}

	private void ClickWorldTerritory(WorldTerritoryList worldTerritory)
	{
		// Rows with an ID of 0 or below ignore clicks.
		if(worldTerritory.ID > 0)
		{
			// The old row's highlight is hidden only when a different row is clicked; the current
			// row's highlight is then shown if it is not already active.
			if(SelectTerritory != null){
				if(SelectTerritory != worldTerritory)
				{
					if(SelectTerritory.sprite_select.gameObject.active)
					{
						UI_Extensions.Visible(SelectTerritory.sprite_select,false);
					}
					SelectTerritory = worldTerritory;
				}
			}else
			{
				SelectTerritory = worldTerritory;
			}
			if(!SelectTerritory.sprite_select.gameObject.active){
				UI_Extensions.Visible(SelectTerritory.sprite_select,true);
			}
			SelectID = SelectTerritory.ID;

			UI_Extensions.Enable(btn_enter,true);
			UI_Extensions.Enable(btn_quit,true);
			
			Data_ConveyMessage mOutRecord = new Data_ConveyMessage();
			
			// A convoy record from this player in the clicked territory disables Quit and shows
			// the convoy-progress notice on the right side.
			mOutRecord = GameData.Instance.mOutRecordMessageList.Find(i=>i.InTerritory == worldTerritory.ID && i.InPlayer == GameData.GameLogic.mUser.mPlayer);
			if(mOutRecord != null)
			{
				isVisable = true;
				strError = GameData.Language["UI_WarInstitute_QuitConquest_Notice_ConcoyProgress"];
				UI_Extensions.Enable(btn_quit,false);
			}
			else
			{
				isVisable = false;
				strError = string.Empty;
				UI_Extensions.Enable(btn_quit,true);
			}
			 
			Init_UI_Interface(false);
		}
	}
	
	/// <summary>
	/// Enters the campaing.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="args">Arguments.</param>
	private void OnEnter(object obj,UIMouseClick.ClickArgs args)
	{
		// Travel happens unless the chosen territory is the current one and the World scene is
		// loaded; in that case the window just closes.
		if(SelectID>0)
		{
			// Entering another territory needs a protagonist whose data is present and whose State
			// is non-zero.
			if (SelectID != GameData.GameLogic.CurrentTerritory.ID){
				Data_Player dataPlayer = GameData.GameLogic.GetTerritoryByID(SelectID).mProtagonist.mData;
				if ( dataPlayer == null || dataPlayer.State == 0){
					TUI.Msg(GameData.Language["TEXTID_NOT_SEND_RESOURXCES"]);
					return;
				}
			}
			if ((SelectID != GameData.GameLogic.CurrentTerritory.ID) || (Application.loadedLevelName!="World"))
			{
				// A territory whose Start time is still later than UTC now can't be entered yet.
				if (SelectTerritory.Territory.Start > DateTime.UtcNow){
					TUI.Msg(GameData.Language["TEXTID_NOT_START"]);
					return;
				}
				GameState.Instance.GotoWorld(SelectID);
			}
			HideWindow();
			SelectID = -1;
		}
	}
	
	/// <summary>
	/// Quits the campaing.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="args">Arguments.</param>
	private void OnQuit(object obj,UIMouseClick.ClickArgs args)
	{
		if(SelectID>0)
		{
			// Both the chosen territory and the empire must exist before the confirmation box
			// opens; confirming runs ExitTerritory, and the window hides right after the box is
			// shown.
			Territory territoryData = GameData.GameLogic.GetTerritoryByID(SelectID);
			if(territoryData == null){
				Debug.LogWarning(" territoryData is null ");
				return;
			}
			Territory empireData = GameData.GameLogic.GetEmpire();
			if(empireData == null){ return; }
			UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_LABEL_ConfirmExitTerritory"],
			                         GameData.Language["TEXTID_LABEL_ConfirmExitTerritoryContent"],
			          context => { ExitTerritory(territoryData); },
			          context => { HideWindow();});
			HideWindow();
			SelectID = -1;
		}
	}

	private void ExitTerritory(Territory territoryData)
	{
		// Leaving the territory the player is in first sends them to the empire's castle, then
		// asks that territory's session to pull the player out.
		if (GameData.GameLogic.CurrentTerritory.ID == territoryData.ID)
		{
			GameState.Instance.GotoCastle(GameData.GameLogic.GetEmpire());
		}
		Debug.Log ("RPC_C2GS_PullOutPlayer");
		territoryData.Session.Request<TerritoryMessage.RPC_C2GS_PullOutPlayer>(new TerritoryMessage.RPC_C2GS_PullOutPlayer());
	}
}
