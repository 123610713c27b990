/*
 * Handles a barbarian village on the map. When ShowGUI runs in viewer mode, it can send a
 * bounty-help request. Outside viewer mode, it opens the village window with a scout report. In
 * viewer mode the request goes out only when the bounty flag is 1, Level is above BountyCount and
 * the session's CanHelp allows it. A fly effect on the model then follows. DrawInteractTips puts
 * one bounty tip board over the model while it is on screen. RefreshBuilding swaps the model for
 * the one that matches the current level.
 */
using System;
using UnityEngine;

#region Home
public class BuildingBarbarianVillage : BuildingSuper
{
	public void BuildingDesertedVillage()
    { 
      
    }
    public override bool VisterOperate()
    {
        return true;
    }
	public override void ShowGUI()
	{
		// Reset on every call. Only the viewer-mode branch sets it back to true, and that branch
		// returns before any window is created.
		HideForViewer = false;
		if (GameData.GameLogic.IsViewerMode)
		{
			HideForViewer = true;
			if (this.mUnion.mData.Bounty == 1)
			{
				if (this.mUnion.mData.Level > this.mUnion.mData.BountyCount)
				{
					if (GameData.GameLogic.mUser.mSession.CanHelp())
					{
						// Request type 1 carries this village's ID. The effect named below stays
						// on the village model for 7 seconds.
						GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_BountyEvent>(new TerritoryMessage.RPC_C2GS_BountyEvent() { @type = 1, buildingID = mUnion.mData.ID });
						Vector3[] toWorldPoint = UI_Main.ResourceUI.GetIconLocalPosition();

						var resLayout = GameObject.Find("TopRightAnchor").transform.localPosition;
						resLayout += new Vector3(0, 50, 0);

						string name = string.Empty;

						Vector3 buildPos = Camera.main.WorldToScreenPoint(GetCenterPos());
						Vector3 fromPoint = (buildPos - new Vector3(Screen.width / 2, Screen.height / 2, 0));
						Vector3 toPoint = (resLayout + toWorldPoint[(Int32)TOKEN.AP]);
						name = "Help_Fight_Barbarain";
						fromPoint = new Vector3(fromPoint.x, fromPoint.y, -1f);
						toPoint = new Vector3(toPoint.x, toPoint.y, -1f);
						FlyEffectManager.Singleton.AddEffectOnBuilding(sceneObj, 7f, name);
					}
					else
					{
						TUI.Msg(GameData.Language["UI_Diplomacy_limit"]);
					}
				}
				else
				{
					TUI.Msg(GameData.Language["UI_Bounty_no_set"]);
				}
			}

			return;
		}

		UI_BarbarianVillage bv = UIWindowManager.Singleton.CreateWindow<UI_BarbarianVillage>();
		bv.Building = this;
        
        DateTime showTime = DateTime.MinValue;
        // A cached scout report for this position is attached directly. Otherwise the server is
        // asked for one by building ID.
        var report = GameData.GameLogic.CurrentTerritory.GetScoutByLocation(mUnion.mData.Position,out showTime);
        if (report != null)
        {
            bv.ReportScout = report;
        }
        else
        {
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_QueryReportDataForScout(mUnion.mData.ID);
        }      
        
        bv.ShowDialogWindow();
	}

	public override void Update(float elapseSecond)
	{
		base.Update(elapseSecond);
	}
	public override void RefreshBuilding()
	{
		if (!sceneObj)
		{
			return;
		}
		// Position and rotation are read before the old model is released, so the copy keeps its
		// placement. The new name is GetName() plus "_" plus the level, so level 3 ends in "_3".
		Vector3 pos = GetCenterPos();
		Quaternion rot = sceneObj.transform.rotation;
		GameObject.Destroy(sceneObj);

		DynamicTerrain.ReleaseObj(sceneObj, m_buildName);
		m_buildName = GetName() + "_" + GetBuildingLevel();
		sceneObj = TTools.CopyModel(m_buildName, pos,rot);
		STM();
	}

	public override void DrawInteractTips()
	{
		// Only one tip object is kept per building. Later calls do nothing while m_tipObj is set,
		// and also when the fog lookup for this cell returns true.
		if (null != m_tipObj)
		{
			return;
		}
		if (GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene,posX,posY))
		{
			return;
		}	

		Vector3 pos =  Camera.main.WorldToScreenPoint(GetCenterPos());
		// Converts from bottom-origin screen space to top-origin and lifts the point by 80 pixels.
		// With Screen.height 1080 and pos.y 300 the result is 700.
		pos = new Vector3(pos.x, -(pos.y - Screen.height) - 80f, 0);
		var screenRect = new Rect(0, 0, Screen.width, Screen.height);
		if (!screenRect.Contains(pos))
		{
			return;
		}
        if (mUnion.mData.Bounty == 1)
        {
            var http = PlayerSprites;
            // With PlayerSprites ["3", "7"], morePlayer is true and head is "Avatar_7". A null or
            // empty array gives false and an empty head. The last argument is true once
            // BountyCount reaches Level.
            bool morePlayer = http == null ? false : http.Length > 1;
            string head = http != null && http.Length > 0 ? "Avatar_" + http[http.Length - 1] : string.Empty;
            m_tipObj = BuildingTipsManager.Current.DrawTipBroad(sceneObj, string.Format("barbarian{0}-help", mUnion.mData.ID), head, morePlayer,(mUnion.mData.BountyCount >= mUnion.mData.Level));
        }
  
	}
    public override void OnUpdateUIData()
    {
        base.OnUpdateUIData();
        SetPlayer();
    }
}
#endregion
