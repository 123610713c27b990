/*
 * Reports lost conquests one territory at a time. SetTerritory adds a territory to the queue,
 * unless one with the same ID is already waiting, and starts display if none is shown. ShowNext
 * moves the next one into TerritoryData, and setting that updates MapName and the texts. When the
 * queue runs out, the window hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CombatFailureReport : UIGameWindow 
{
	private UIImageButton Close;
	private UILabel lb_title;
	private UILabel lb_content;

	private Territory _territoryData;
	private string _mapName;
	
	List<Territory> tempTerritory = new List<Territory>();

	public override void OnCreate()
	{
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
		Close = FindChild<UIImageButton>(mNGUIPanel.transform, "Close");
		lb_title = FindChild<UILabel>(mNGUIPanel.transform, "lb_title");
		lb_content = FindChild<UILabel>(mNGUIPanel.transform, "lb_content");
		AddChildComponentMouseClick("Close",(o,e)=>{HideWindow();});
		AddChildComponentMouseClick("bt_quit",(o,e)=>{
			// When the lost territory is the current one, the player is sent to their castle. The
			// pull-out request and ShowNext run either way.
			if(GameData.GameLogic.CurrentTerritory.ID == TerritoryData.ID)
			{
				GameState.Instance.GotoCastle(GameData.GameLogic.GetEmpire());
			}
			{
				Debug.Log("RPC_C2GS_PullOutPlayer");
				TerritoryData.Session.Request<TerritoryMessage.RPC_C2GS_PullOutPlayer>(new TerritoryMessage.RPC_C2GS_PullOutPlayer());
			}
			ShowNext();});
	}

	public override void OnShow()
	{
		base.OnShow();
		// Close is disabled and deactivated on every show, so within this class the quit button is
		// the way forward.
		UI_Extensions.Enable(Close, false);
		Close.gameObject.SetActiveRecursively(false);
	}

	public Territory TerritoryData
	{
		get
		{
			return _territoryData;
		}
		set
		{
			_territoryData = value;
			// MapName and the text refresh change only when the territory has TerritoryData.
			// Otherwise the previous name stays.
			if(value != null && value.TerritoryData != null)
				MapName = GameData.GameLogic.mUser.GetTerritoryName(value.TerritoryData.ID);
		}
	}
	public string MapName
	{
		get
		{
			return _mapName;
		}
		set
		{
			_mapName = value;
			
			UpdateLanguage();
		}
	}

	public override void UpdateLanguage()
	{
		base.UpdateLanguage();
		lb_title.text = string.Format("{0} Conquest Lost", MapName);
		lb_content.text = string.Format("You have lost all your Forts at {0}.\nYour Conquest is over.\nPrestige Earned : 0", MapName);
	}

	public void SetTerritory(Territory temp)
	{
		// The ID check covers queued entries only. While a territory is shown, new ones just wait
		// in the queue.
		foreach(Territory t in tempTerritory)
		{
			if(t.ID == temp.ID)
				return;
		}
		tempTerritory.Add(temp);
		if(TerritoryData == null)
			ShowNext();
	}

	public void ShowNext()
	{
		if(tempTerritory.Count > 0)
		{
			TerritoryData = tempTerritory[0];
			tempTerritory.RemoveAt(0);
            UpdateLanguage();
		}
		else
		{
			TerritoryData = null;
			HideWindow();
		}
	}
}
