/*
 * Shows a clickable tip with the number of other players' battle expeditions aimed at the local
 * player's buildings, and hides itself once none remain. OnCreate binds the label, makes any click
 * send an incoming-attacks request, and records the current territory ID. SetTipMsg supplies the
 * territory to watch, and OnHide clears it. OnUpdate runs CheckData at most once per second of
 * game time, and CheckData hides the window when any of its conditions fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_AttackComingTip : UIGameWindow
{
	protected UILabel lbl_IncomingAttackNum;

	private Territory territory;

	public int TerritoryID { get; set; }

	private float lastTime { get; set; }

	public string AttackComingNumber
	{
		get
		{
			return lbl_IncomingAttackNum.text;
		}
		set
		{
			lbl_IncomingAttackNum.text = value;
		}
	}

	public List<Territory.Data_ExpeditionData> Datas { get; set; }

	public UI_AttackComingTip()
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
		Init_UI_Form();
		UIToolkits.AddChildComponentMouseClick(mNGUIPanel.gameObject, delegate(object s, UIMouseClick.ClickArgs e)
		{
			GameData.GameLogic.CurrentTerritory.Session.Send_RPC_C2GS_Incoming();
		});
		TerritoryID = GameData.GameLogic.CurrentTerritory.ID;
	}

	protected void Init_UI_Form()
	{
		lbl_IncomingAttackNum = this.GetChildComponent<UILabel>("lbl_IncomingAttackNum");
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// lastTime starts at 0, so the first check runs once Time.time reaches 1 second. After
		// that, checks are at least one second apart.
		if (lastTime + 1f <= Time.time)
		{
			lastTime = Time.time;
			CheckData();
		}
	}

	public void SetTipMsg(Territory territory)
	{
		this.territory = territory;
	}

	public override void OnHide()
	{
		base.OnHide();
		territory = null;
	}

	public void CheckData()
	{
		if (this.territory != null && GameData.GameLogic.CurrentTerritory != null && this.territory.TerritoryData.TerritoryModel == 2 && this.territory.ID == GameData.GameLogic.CurrentTerritory.ID)
		{
			if (this.territory.PlayerExpeditionList != null && 0 < this.territory.PlayerExpeditionList.Count)
			{
				// An expedition counts only if it targets the position of a building the local
				// player owns, belongs to another player, has the Battle action and has status 1.
				List<Territory.Data_ExpeditionData> list = this.territory.PlayerExpeditionList.FindAll((Territory.Data_ExpeditionData item) => this.territory.FindBuilding((Data_Building b) => b.Position == item.Data.TargetPosition && b.Owner == GameData.GameLogic.mUser.mPlayer && item.Data.PlayerID != GameData.GameLogic.mUser.mPlayer && item.Data.SchemaAction == ExpeditionSchemaAction.Battle && item.Data.Status == 1) != null);
				if (list == null || list.Count == 0)
				{
					HideWindow();
				}
				else
				{
					lbl_IncomingAttackNum.text = $"Incoming Attack[{list.Count}]";
					float checkTime = Time.realtimeSinceStartup;
					try
					{
						if (GameData.GameLogic.CurrentTerritory.ID != TerritoryID)
						{
							HideWindow();
						}
					}
					catch
					{
					}
					// Hides once every counted expedition has an EndTime at or before the real
					// time since startup.
					if (!list.Exists((Territory.Data_ExpeditionData i) => i.EndTime > checkTime))
					{
						HideWindow();
					}
				}
			}
			else
			{
				HideWindow();
			}
		}
		else
		{
			HideWindow();
		}
	}
}
