/*
 * Shows a window for a barbarian village building: its title, its description and an icon chosen
 * by village type, plus bounty, scout, attack and cancel buttons whose visibility and enabled
 * state follow the building's bounty data, the embassy and free knights. OnCreate looks up the
 * child widgets and wires their clicks. OnShow sets the building view mode, fills the data, opens
 * a companion scout-information window and applies the button rules. Button state is built in
 * layers: Init_UI_Data sets which bounty buttons are visible, SetButton sets what is enabled, and
 * then viewer mode and SetNotice may only disable more and show a message. Building must be
 * assigned before the window is shown, because every step reads mBuilding.
 */
using System;
using UnityEngine;

public class UI_BarbarianVillage : UIGameWindow
{
	protected UILabel Barbarian_title;

	protected UILabel Barbarian_content;

	protected UIImageButton Image_Button_1_CloseBounty;

	protected UIImageButton Image_Button_1_OpenBounty;

	protected UIImageButton Image_Button_2_Scout;

	protected UIImageButton Image_Button_3_Attack;

	protected UIImageButton Image_Button_4_Cancel;

	protected UIImageButton Image_Button_0_enemies;

	protected UIImageButton Image_Button_1_resources;

	protected UIImageButton Image_Button_2_knights;

	protected UILabel lbl_tex_message;

	protected UISprite message_notice;

	protected UISlicedSprite message_bk;

	protected Transform mPannel_list;

	protected Transform mMessagePanel;

	protected UIFilledTexture mBarbarianIcon;

	/// <summary>
	/// Assigned through Building before showing. OnShow, the data and button steps and the dispatch
	/// callbacks all read it.
	/// </summary>
	protected BuildingSuper mBuilding;

	protected Report.Data_ReportScout mReportScout;

	public BuildingSuper Building
	{
		get
		{
			return mBuilding;
		}
		set
		{
			mBuilding = value;
		}
	}

	public Report.Data_ReportScout ReportScout
	{
		get
		{
			return mReportScout;
		}
		set
		{
			mReportScout = value;
		}
	}

	public override void OnCreate()
	{
		base.OnCreate();
		base.DeleteAfterHideInSmallMemMode = true;
		// Widget lookups and click wiring run here once per creation, before any OnShow.
		Init_UI_Form();
	}

	public override void OnHide()
	{
		base.OnHide();
		// Undoes what OnShow set up: clears the view mode passed there and hides the scout window
		// opened by ShowSoutInforUI.
		NewBuildingMgr.Mgr.SetViewBuildMode(null);
		UIWindowManager.Singleton.TryToHideWindow<UI_ScoutInformation>();
	}

	public override void OnShow()
	{
		base.OnShow();
		// The view mode is set before the data and buttons are filled. The scout-information
		// window is created again on each show.
		NewBuildingMgr.Mgr.SetViewBuildMode(mBuilding);
		Init_UI_Data();
		ShowSoutInforUI();
		Init_UI_Interface();
		UIConditionManager.PlayerAudio(mUIObject, mBuilding);
	}

	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		Init_UI_Interface();
	}

	public override void UpdateUIData()
	{
		base.UpdateUIData();
		// Refreshes text and button state without reopening the scout window or touching the view
		// mode.
		Init_UI_Data();
		Init_UI_Interface();
	}

	private void Init_UI_Form()
	{
		Barbarian_title = this.GetChildComponent<UILabel>("Barbarian_title");
		Barbarian_content = this.GetChildComponent<UILabel>("Barbarian_content");
		Image_Button_1_CloseBounty = this.GetChildComponent<UIImageButton>("Image_Button_1_CloseBounty");
		Image_Button_1_OpenBounty = this.GetChildComponent<UIImageButton>("Image_Button_1_OpenBounty");
		Image_Button_2_Scout = this.GetChildComponent<UIImageButton>("Image_Button_2_Scout");
		Image_Button_3_Attack = this.GetChildComponent<UIImageButton>("Image_Button_3_Attack");
		Image_Button_4_Cancel = this.GetChildComponent<UIImageButton>("Image_Button_4_Cancel");
		lbl_tex_message = this.GetChildComponent<UILabel>("lbl_tex_message");
		message_notice = this.GetChildComponent<UISprite>("message_notice");
		message_bk = this.GetChildComponent<UISlicedSprite>("message_bk");
		// The icon is searched among all descendants, unlike the GetChildComponent lookups above.
		mBarbarianIcon = UIToolkits.FindComponentInAllChild<UIFilledTexture>(mUIObject.transform, "Barbarian_texture");
		mPannel_list = UIToolkits.FindChild(mUIObject.transform, "Panel_Button_list");
		mMessagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
		// The click handlers are keyed by the same child names used for the lookups above.
		AddChildComponentMouseClick("Image_Button_1_CloseBounty", OnCloseBounty);
		AddChildComponentMouseClick("Image_Button_1_OpenBounty", OnOpenBounty);
		AddChildComponentMouseClick("Image_Button_2_Scout", OnScout);
		AddChildComponentMouseClick("Image_Button_3_Attack", OnAttack);
		AddChildComponentMouseClick("Image_Button_4_Cancel", OnClose);
	}

	protected void Init_UI_Data()
	{
		Barbarian_title.text = UIConditionManager.GetUITitleName(mBuilding);
		Barbarian_content.text = GameData.Language[mBuilding.GetDescription()];
		// There is no default case, so any other type keeps whatever sprite name the icon already
		// had.
		switch (mBuilding.babarianType)
		{
		case Enum_BabarianVillageType.FootMan:
			mBarbarianIcon.spriteName = "BarbarianVillage_0";
			break;
		case Enum_BabarianVillageType.Archer:
			mBarbarianIcon.spriteName = "BrigandCamp";
			break;
		case Enum_BabarianVillageType.Horse:
			mBarbarianIcon.spriteName = "NomadCamp";
			break;
		case Enum_BabarianVillageType.Special:
			mBarbarianIcon.spriteName = "RebelBase";
			break;
		}
		int num = 0;
		// In the world area or in viewer mode both bounty buttons are hidden and the list moves to
		// X -160. Otherwise it moves to X -240, leaving room for a bounty button.
		if (GameState.Instance.mCurGameAreaEnum == InGameArea.World || GameData.GameLogic.IsViewerMode)
		{
			UI_Extensions.Visible(Image_Button_1_CloseBounty, false);
			UI_Extensions.Visible(Image_Button_1_OpenBounty, false);
			num = -160;
		}
		else
		{
			UI_Extensions.Visible(Image_Button_1_CloseBounty, true);
			UI_Extensions.Visible(Image_Button_1_OpenBounty, true);
			// Bounty 0 hides Close and leaves Open. Bounty 1 hides Open and leaves Close. Any
			// other value leaves both visible.
			switch (mBuilding.mUnion.mData.Bounty)
			{
			case 0:
				UI_Extensions.Visible(Image_Button_1_CloseBounty, false);
				break;
			case 1:
				UI_Extensions.Visible(Image_Button_1_OpenBounty, false);
				break;
			}
			num = -240;
			int mEmbassyCode = GameData.GameLogic.mUser.mSession.mEmbassyCode;
			// Without an embassy (code 0) both bounty buttons are hidden again, but the list keeps
			// the -240 offset.
			if (mEmbassyCode == 0)
			{
				UI_Extensions.Visible(Image_Button_1_CloseBounty, false);
				UI_Extensions.Visible(Image_Button_1_OpenBounty, false);
			}
		}
		UIToolkits.ChangePositionX(mPannel_list, num);
		// The table is repositioned after the shift and the visibility changes so that hidden
		// buttons leave no gaps.
		mPannel_list.GetComponent<UITable>().Reposition();
	}

	protected void Init_UI_Interface()
	{
		// SetButton first re-enables scout and attack, so each pass starts fresh. The later steps
		// only disable.
		SetButton();
		// A viewer may neither scout nor attack, whatever SetButton allowed.
		if (GameData.GameLogic.IsViewerMode)
		{
			UI_Extensions.Enable(Image_Button_2_Scout, false);
			UI_Extensions.Enable(Image_Button_3_Attack, false);
		}
		SetNotice();
	}

	private void SetButton()
	{
		UI_Extensions.Enable(Image_Button_3_Attack, true);
		UI_Extensions.Enable(Image_Button_2_Scout, true);
		// Example: with Level 3 and Bounty 1, a BountyCount of 1 leaves both buttons disabled. A
		// BountyCount of 3 passes the next check, which enables attack again, keeps scout disabled
		// and hides Close.
		if (Building.mUnion.mData.Bounty == 1)
		{
			UI_Extensions.Enable(Image_Button_3_Attack, false);
			UI_Extensions.Enable(Image_Button_2_Scout, false);
		}
		if (Building.mUnion.mData.BountyCount >= Building.mUnion.mData.Level)
		{
			UI_Extensions.Enable(Image_Button_3_Attack, true);
			UI_Extensions.Enable(Image_Button_2_Scout, false);
			UI_Extensions.Visible(Image_Button_1_CloseBounty, false);
		}
	}

	private void SetNotice()
	{
		// The panel starts hidden and is shown only if a check below matches. When several checks
		// match, the last one sets the text and position.
		mMessagePanel.gameObject.SetActiveRecursively(false);
		float num = 0f;
		Vector3 localPosition;
		Vector3 localPosition2;
		Vector3 localScale;
		localPosition = (localPosition2 = (localScale = default(Vector3)));
		// Sizes the background to the label width plus 60. Example: label scale.x 20 and
		// relativeSize.x 10 give 260. With the background at X 0, the notice icon goes to -130 + 0
		// + 10 = -120 and the label 30 further, to -90.
		num = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60f;
		localScale = message_bk.gameObject.transform.localScale;
		localScale = new Vector3(num, localScale.y, localScale.z);
		message_bk.gameObject.transform.localScale = localScale;
		num = (0f - num) / 2f + message_bk.gameObject.transform.localPosition.x + 10f;
		localPosition = message_notice.gameObject.transform.localPosition;
		localPosition = new Vector3(num, localPosition.y, localPosition.z);
		message_notice.gameObject.transform.localPosition = localPosition;
		num = message_notice.gameObject.transform.localPosition.x + 30f;
		localPosition2 = lbl_tex_message.gameObject.transform.localPosition;
		localPosition2 = new Vector3(num, localPosition2.y, localPosition2.z);
		lbl_tex_message.gameObject.transform.localPosition = localPosition2;
		// -75 is the default panel position. The checks below move it to -195 or 45.
		UI_Extensions.LocalPositionX(mMessagePanel.transform, -75f);
		int mEmbassyCode = GameData.GameLogic.mUser.mSession.mEmbassyCode;
		int bountyTotal = NewBuildingMgr.Mgr.GetBountyTotal();
		Data_EmbassyLimit embassyLimit = GameData.Instance.GetEmbassyLimit(mEmbassyCode);
		// Reads the Open button's active state, which Init_UI_Data or SetState set earlier.
		if (mEmbassyCode == 0 && Image_Button_1_OpenBounty.gameObject.active)
		{
			mMessagePanel.gameObject.SetActiveRecursively(true);
			UI_Extensions.Enable(Image_Button_1_OpenBounty, false);
			lbl_tex_message.text = GameData.Language["UI_Please_build_embassy"];
			UI_Extensions.LocalPositionX(mMessagePanel.transform, -195f);
		}
		// Skipped when there is no limit entry for the embassy code. Otherwise, once the total
		// bounty count reaches the limit, the Open button is disabled with a message.
		if (embassyLimit != null && mEmbassyCode > 0 && bountyTotal >= embassyLimit.Bounties && Image_Button_1_OpenBounty.gameObject.active)
		{
			mMessagePanel.gameObject.SetActiveRecursively(true);
			UI_Extensions.Enable(Image_Button_1_OpenBounty, false);
			lbl_tex_message.text = GameData.Language["UI_Bounty_Limit_button"];
			UI_Extensions.LocalPositionX(mMessagePanel.transform, -195f);
		}
		// For an active bounty that isn't finished (BountyCount below Level), attack is disabled.
		// The no-free-knight check that follows differs from the non-bounty branch only in the
		// panel X: 45 instead of -75.
		if (mBuilding.mUnion.mData.Bounty == 1)
		{
			if (mBuilding.mUnion.mData.BountyCount < mBuilding.mUnion.mData.Level)
			{
				mMessagePanel.gameObject.SetActiveRecursively(true);
				UI_Extensions.Enable(Image_Button_3_Attack, false);
				lbl_tex_message.text = GameData.Language["UI_Bounty_not_completed"];
				UI_Extensions.LocalPositionX(mMessagePanel.transform, 45f);
			}
			if (UIConditionManager.CheckKnightNumberIsNull())
			{
				mMessagePanel.gameObject.SetActiveRecursively(true);
				UI_Extensions.Enable(Image_Button_3_Attack, false);
				UI_Extensions.Enable(Image_Button_2_Scout, false);
				lbl_tex_message.text = GameData.Language["TEXTID_Knight_No_free"];
				UI_Extensions.LocalPositionX(mMessagePanel.transform, 45f);
			}
		}
		else if (UIConditionManager.CheckKnightNumberIsNull())
		{
			mMessagePanel.gameObject.SetActiveRecursively(true);
			UI_Extensions.Enable(Image_Button_3_Attack, false);
			UI_Extensions.Enable(Image_Button_2_Scout, false);
			lbl_tex_message.text = GameData.Language["TEXTID_Knight_No_free"];
			UI_Extensions.LocalPositionX(mMessagePanel.transform, -75f);
		}
	}

	/// <summary>
	/// bountyValue 0 closes the bounty: the request with method 2 and the SetState call run only
	/// when the player confirms the box. Any other value opens it: if CanBounty passes, the method
	/// 1 request is sent and SetState runs at once; otherwise a message is shown and the buttons
	/// stay as they are.
	/// </summary>
	private void ShowBountyButton(int bountyValue, bool showClose, bool showOpen)
	{
		if (bountyValue == 0)
		{
			UI_MessageBox2.ShowWindow(GameData.Language["UI_Close_Bounty_Title"], GameData.Language["UI_Close_Bounty_Content"], delegate
			{
				GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_BountyModify
				{
					method = 2,
					buildingID = Building.mUnion.mData.ID
				});
				SetState(showClose, showOpen);
			});
		}
		else
		{
			if (GameData.GameLogic.mUser.mSession.CanBounty())
			{
				GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_BountyModify
				{
					method = 1,
					buildingID = Building.mUnion.mData.ID
				});
			}
			else
			{
				TUI.Msg(GameData.Language["UI_Bounty_limit"]);
				return;
			}
			SetState(showClose, showOpen);
		}
	}

	/// <summary>
	/// Swaps the bounty button visibility locally without waiting for a server reply, relays the
	/// list, then reapplies the enable rules.
	/// </summary>
	private void SetState(bool showClose, bool showOpen)
	{
		UI_Extensions.Visible(Image_Button_1_CloseBounty, showClose);
		UI_Extensions.Visible(Image_Button_1_OpenBounty, showOpen);
		mPannel_list.GetComponent<UITable>().Reposition();
		Init_UI_Interface();
	}

	private void OnCloseBounty(object obj, UIMouseClick.ClickArgs args)
	{
		ShowBountyButton(0, false, true);
	}

	private void OnOpenBounty(object obj, UIMouseClick.ClickArgs args)
	{
		ShowBountyButton(1, true, false);
	}

	private void OnScout(object obj, UIMouseClick.ClickArgs args)
	{
		// Hiding first also runs OnHide, which closes the scout window and clears the view mode
		// before the knight picker opens.
		HideWindow();
		UI_KnightBattleBase uI_KnightBattleBase = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();
		uI_KnightBattleBase.SetBattleData(mBuilding, Enum_BattleAction.Scout, false);
		// Runs with the chosen knight and sends a dispatch with schemaAction 3 to the village
		// position.
		uI_KnightBattleBase.Action = delegate(int knightID)
		{
			Data_Building mData = mBuilding.mUnion.mData;
			GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_DispatchKnight
			{
				knight = knightID,
				targetPosition = mData.Position,
				schemaAction = 3
			});
			HideWindow();
		};
		uI_KnightBattleBase.ShowDialogWindow();
	}

	private void OnAttack(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
		// A bounty village opens the base picker with the Bounty action and false. Otherwise
		// UI_KnightBattle opens with Attack and true. Either way the callback dispatches with
		// schemaAction 1.
		bool isBounty = mBuilding.mUnion.mData.Bounty == 1;
		UI_KnightBattleBase uI_KnightBattleBase = ((!isBounty) ? UIWindowManager.Singleton.CreateWindow<UI_KnightBattle>() : UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>());
		uI_KnightBattleBase.SetBattleData(mBuilding, isBounty ? Enum_BattleAction.Bounty : Enum_BattleAction.Attack, !isBounty);
		uI_KnightBattleBase.Action = delegate(int knightID)
		{
			Data_Building mData = mBuilding.mUnion.mData;
			GameData.GameLogic.CurrentTerritory.Session.Request(new TerritoryMessage.RPC_C2GS_DispatchKnight
			{
				knight = knightID,
				targetPosition = mData.Position,
				schemaAction = 1
			});
			HideWindow();
		};
		uI_KnightBattleBase.ShowDialogWindow();
	}

	private void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}

	private void ShowSoutInforUI()
	{
		UI_ScoutInformation uI_ScoutInformation = UIWindowManager.Singleton.CreateWindow<UI_ScoutInformation>();
		// The window is shown before SetData passes it the building.
		uI_ScoutInformation.ShowWindow();
		uI_ScoutInformation.SetData(mBuilding, ScoutType.BarbarainVillage);
	}
}
