/*
 * Debug panel that sends cheat commands and sets debug flags. OnCreate moves the panel, creates
 * the quest debug window once, finds each widget by name and attaches click and checkbox handlers.
 * The buttons send raw cheat strings or RPCs through GameData.GameLogic. The checkboxes write
 * flags into GameData.Instance or GameData.GlobalData, and some of them also forward the flag to
 * game logic or the fog revealer. Opening quest debug or the reset prompt hides this panel.
 */
using System;
using UnityEngine;

public class UI_CheatWindow : UIGameWindow
{
	private UICheckbox box_ConsCheat;
	private UICheckbox box_ShowGrid;
	private UICheckbox box_ShowFPS;
	private UICheckbox box_FogCheat_Reveal;
	private UICheckbox box_EditGrid;
	private UICheckbox box_PeaceCheat;
	private UIImageButton btn_Reset;
	private UIImageButton btn_GetAllResource;
	private UIImageButton btn_Recalculate;
	private UIImageButton btn_OpenFogCheat;
	private UIImageButton btn_Close;
	private UIImageButton btn_QuestDebug;
	private UIPopupList list_resource;
	private UIImageButton btn_Commit;
	private UICheckbox box_TimeCheat;
	private UIPanel list_Panel;
	const string mSelect = "Select_button_2";
	const string mUnSelect = "Select_button_1";
	private AocGUIText mContent;

	private UI_QuestDebug mQuestDebug;
	public override void OnCreate()
	{
		base.OnCreate();
		// The panel is moved to z -200 and y 50 before its children are looked up.
		LocalPositionZ(mNGUIPanel.transform, -200);
		LocalPositionY(mNGUIPanel.transform, 50);
		DeleteAfterHideInSmallMemMode = true;
		// This single quest debug instance is reused by OnShow, which resets its list position,
		// and by OnQuestDebug.
		mQuestDebug = UIWindowManager.Singleton.CreateWindow<UI_QuestDebug>();

		box_ConsCheat = FindChild<UICheckbox>(mNGUIPanel.transform, "box_ConsCheat");
		box_ShowGrid = FindChild<UICheckbox>(mNGUIPanel.transform, "box_ShowGrid");
		box_ShowFPS = FindChild<UICheckbox>(mNGUIPanel.transform, "box_ShowFPS");
		box_FogCheat_Reveal = FindChild<UICheckbox>(mNGUIPanel.transform, "box_FogCheat_Reveal");
		box_EditGrid = FindChild<UICheckbox>(mNGUIPanel.transform, "box_EditGrid");
		box_PeaceCheat = FindChild<UICheckbox>(mNGUIPanel.transform, "box_PeaceCheat");
		btn_Reset = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_Reset");
		btn_GetAllResource = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_GetAllResource");
		btn_Recalculate = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_Recalculate");
		btn_OpenFogCheat = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_OpenFogCheat");
		btn_Close = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_Close");
		list_Panel = FindChild<UIPanel>(mNGUIPanel.transform, "list_Panel");
		list_resource = FindChild<UIPopupList>(list_Panel.transform, "list_resource");
		btn_Commit = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_Commit");
		btn_QuestDebug = FindChild<UIImageButton>(mNGUIPanel.transform, "btn_QuestDebug");
		box_TimeCheat = FindChild<UICheckbox>(mNGUIPanel.transform, "box_TimeCheat");
		// The child named num holds the value typed in, which OnCommit sends.
		mContent = this.GetChildComponent<AocGUIText>("num");

		MouseClick(btn_Close, OnClose);
		MouseClick(btn_Reset, Reset);
		MouseClick(btn_GetAllResource, OnGetAllResource);
		MouseClick(btn_OpenFogCheat, OnOpenFogCheat);
		MouseClick(btn_Recalculate, OnRecalculate);
		MouseClick(btn_Commit, OnCommit);
		MouseClick(btn_QuestDebug, OnQuestDebug);
		box_TimeCheat.gameObject.AddChildComponentActivate(OnTimeCheat);
		box_ConsCheat.gameObject.AddChildComponentActivate(OnConsCheat);
		box_ShowGrid.gameObject.AddChildComponentActivate(OnShowGrid);
		box_ShowFPS.gameObject.AddChildComponentActivate(OnShowFPS);
		box_FogCheat_Reveal.gameObject.AddChildComponentActivate(OnFogCheat_Reveal);
		box_EditGrid.gameObject.AddChildComponentActivate(OnEditGrid);
		box_PeaceCheat.gameObject.AddChildComponentActivate(OnPeaceCheat);
	}
	public override void OnShow()
	{
		base.OnShow();
		mQuestDebug.ResetListPosition();
	}

	private void OnQuestDebug(System.Object sender, UIMouseClick.ClickArgs args)
	{
		HideWindow();
		mQuestDebug.ShowDialogWindow();
	}

	private void OnCommit(System.Object sender, UIMouseClick.ClickArgs args)
	{
		// The popup label names the field to change. Blank text in either the label or the value
		// stops the command from being sent.
		string label = list_resource.textLabel.text;
		string content = mContent.mContent;
		if (content.Length == 0)
			return;
		if (label.Length == 0)
			return;
		string newString = "`" + list_resource.textLabel.text + "`=";
		// A leading sign makes the value relative to the field. Label Gold with value +100 builds
		// `Gold`=`Gold`+100, while value 500 builds `Gold`=500.
		if (content[0] == '-' || content[0] == '+')
		{
			newString += "`";
			newString += label;
			newString += "`";
		}
		newString += content;
		GameData.GameLogic.SetCheatData(newString);
	}

	private void OnClose(System.Object sender, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}

	private void Reset(System.Object sender, UIMouseClick.ClickArgs args)
	{
		// The panel hides before the confirmation box appears. Confirming clears all player data,
		// and the second callback shows the panel again.
		HideWindow();
		string text = GameData.Language["TEXTID_LABEL_ResetAccountOK"];
		UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_LABEL_ResetAccount"], text, delegate(object context)
		{
			GameData.GameLogic.ClearAllPlayerData();
		},

		delegate(object context)
		{
			ShowWindow();
		});
	}

	private void OnGetAllResource(System.Object sender, UIMouseClick.ClickArgs args)
	{
		// Five commands are sent. Each one raises a storage limit together with its resource by
		// 50000, or by 500 for population, so the new amount fits. Gold is raised without a limit
		// field.
		GameData.GameLogic.SetCheatData("`Gold`=`Gold`+50000,`MaxLimitFood`=`MaxLimitFood`+50000,`Food`=`Food`+50000");
		GameData.GameLogic.SetCheatData("`MaxLimitWood`=`MaxLimitWood`+50000,`Wood`=`Wood`+50000");
		GameData.GameLogic.SetCheatData("`MaxLimitOre`=`MaxLimitOre`+50000,`Ore`=`Ore`+50000");
		GameData.GameLogic.SetCheatData("`MaxLimitPreciousStone`=`MaxLimitPreciousStone`+50000,`PreciousStone`=`PreciousStone`+50000");
		GameData.GameLogic.SetCheatData("`MaxLimitPopulation`=`MaxLimitPopulation`+500,`Population`=`Population`+500");
	}

	private void OnOpenFogCheat(System.Object sender, UIMouseClick.ClickArgs args)
	{
		GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_ClearFog((int)GameData.GameLogic.CurrentScene);
	}

	private void OnRecalculate(System.Object sender, UIMouseClick.ClickArgs args)
	{
		GameData.GameLogic.RecalculateBuildingEffect();
	}

	//////////////////////////////////////////////////////////////////////////
	#region Anonymous Events
	private void OnTimeCheat(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		// The time and construction cheat flags are stored in GameData.Instance first and then
		// passed to game logic.
		GameData.Instance.mBeTimeCheat = args.IsSelected;
		GameData.GameLogic.SetTimeCheat(GameData.Instance.mBeTimeCheat);
	}

	private void OnConsCheat(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		GameData.Instance.mBeConstructCheat = args.IsSelected;
		GameData.GameLogic.SetConstructCheat(GameData.Instance.mBeConstructCheat);
	}
	
	private void OnShowGrid(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		// The grid, FPS and edit-grid toggles only set GlobalData flags.
		GameData.GlobalData.bShowGrid = args.IsSelected;
	}

	private void OnShowFPS(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		GameData.GlobalData.bShowFPS = args.IsSelected;
	}
	
	private void OnFogCheat_Reveal(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		// The revealer is told to hide fog when the cheat is off and reveal it when on. The stored
		// flag still changes when the area has no revealer.
		GameData.Instance.mFogCheat = args.IsSelected;
		FogofWarRevealer fwRevealer = GameState.Instance.mCurGameArea.mFogOfWarRevealer;
		if (fwRevealer != null)
			fwRevealer.HideorRevealFog(!GameData.Instance.mFogCheat);
	}
	
	private void OnEditGrid(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		GameData.GlobalData.bEditGrid = args.IsSelected;
	}
	
	private void OnPeaceCheat(System.Object sender, UICheckboxActivate.ActivateArgs args)
	{
		// Only the flag is stored here; its effect lies elsewhere.
		GameData.Instance.mPeaceCheat = args.IsSelected;
	}
	#endregion
	//////////////////////////////////////////////////////////////////////////
}
