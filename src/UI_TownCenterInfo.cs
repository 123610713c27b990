
/*
 * Shows a town center's summary popup: counts as current/limit pairs, an enter button that goes to
 * the castle, and a close button. Callers fill it through write-only properties, which write
 * straight to labels bound in OnCreate, so they must be set after the window is created. OnShow
 * hands mBuilding to NewBuildingMgr's view-build mode and OnHide clears it with null, so Building
 * should be assigned before showing.
 */
using UnityEngine;



public class UI_TownCenterInfo : UIGameWindow
{
	protected UILabel towncentername;
	protected UILabel knights;
	protected UILabel buildings;
	protected UILabel barracks;
	protected UILabel archeyranges;
	protected UILabel stables;
	protected UILabel harvesterlimit;
	protected UIImageButton btn_enter;
	protected UIImageButton btn_close;

	public BuildingSuper mBuilding { get; set; }

	public override void OnCreate()
	{
		base.OnCreate();
		mUIFlag |= 1;

		towncentername = GetChildComponent<UILabel>("towncentername");
		knights = GetChildComponent<UILabel>("knights");
		buildings = GetChildComponent<UILabel>("buildings");
		barracks = GetChildComponent<UILabel>("barracks");
		archeyranges = GetChildComponent<UILabel>("archeyranges");
		stables = GetChildComponent<UILabel>("stables");
		harvesterlimit = GetChildComponent<UILabel>("harvesterlimit");
		btn_enter = GetChildComponent<UIImageButton>("btn_enter");
		btn_close = GetChildComponent<UIImageButton>("btn_close");

		AddChildComponentMouseClick("btn_enter", OnEnter);
		AddChildComponentMouseClick("btn_close", OnClose);
	}

	public override void OnHide()
	{
		base.OnHide();

		NewBuildingMgr.Mgr.SetViewBuildMode(null);
	}

	private void OnEnter(object obj, UIMouseClick.ClickArgs args)
	{
		Debug.Log("OnEnter");
		GameState.Instance.GotoCastle(GameData.GameLogic.CurrentTerritory);
		// GotoCastle runs first; hiding then also clears the view-build mode through OnHide.
		HideWindow();
	}

	public override void OnShow()
	{
		base.OnShow();

		NewBuildingMgr.Mgr.SetViewBuildMode(mBuilding);
		UIConditionManager.PlayerAudio(mUIObject, mBuilding);
	}

	private void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}

	public BuildingSuper Building
	{
		set { mBuilding = value; }
	}

	public string TownCenterName
	{
		set { towncentername.text = value; }
	}

	public Vector2 Knights
	{
		set { knights.text = FormatCount(value); }
	}

	public Vector2 Buildings
	{
		set { buildings.text = FormatCount(value); }
	}

	public Vector2 Barracks
	{
		set { barracks.text = FormatCount(value); }
	}

	public Vector2 Archeyranges
	{
		set { archeyranges.text = FormatCount(value); }
	}

	public Vector2 Stables
	{
		set { stables.text = FormatCount(value); }
	}

	public Vector2 HarvesterLimit
	{
		set { harvesterlimit.text = FormatCount(value); }
	}

	// current / limit, the current count is shown in red when it exceeds the limit
	private static string FormatCount(Vector2 value)
	{
		// x is the current count and y the limit, and an equal count is not highlighted. Example:
		// (12, 10) gives "[e92d2d]12[-]/10", and (1500, 2000) gives "1,500/2,000" under a culture
		// that uses comma group separators.
		if (value.x <= value.y)
		{
			return string.Format("{0:N0}/{1:N0}", value.x, value.y);
		}
		return string.Format("[e92d2d]{0:N0}[-]/{1:N0}", value.x, value.y);
	}
}
