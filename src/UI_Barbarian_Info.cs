/*
 * Window for a target of an expedition, either a resource stash building or an uncharted region,
 * with expedition and cancel buttons. Setting BuildingSuper copies the building's position, world
 * center and type into separate fields, so it must be set before OnShow, which points the camera
 * at the stored world position. After the show effect, Init_UI_Interface enables the expedition
 * button only when no barbarian effect applies at the FACESELECT coordinates and a free knight
 * exists; otherwise it shows the reason in a resized notice. OnExpedition hides this window and
 * opens a knight picker that dispatches the chosen knight to the stored position.
 */
using System;
using UnityEngine;

public class UI_Barbarian_Info : UIGameWindow
{
	protected FaceModel mModel;

	protected int mBuildPostion;

	protected Vector3 mWorldPostion;

	protected BuildingType mBuildingType;

	protected BuildingSuper mBuilding;

	protected UILabel lbl_title;

	protected UILabel lbl_content;

	protected UIFilledTexture pic_texture;

	protected UILabel lbl_tex_message;

	protected UISprite message_notice;

	protected UISlicedSprite message_bk;

	protected UIImageButton Image_Button_Expedition;

	public FaceModel Model
	{
		get
		{
			return mModel;
		}
		set
		{
			mModel = value;
		}
	}

	public BuildingSuper BuildingSuper
	{
		get
		{
			return mBuilding;
		}
		set
		{
			// The BuildPostion and WorldPostion setters can later change these copies without
			// touching mBuilding.
			mBuildPostion = value.mUnion.mData.Position;
			mWorldPostion = value.GetCenterPos();
			mBuildingType = value.mUnion.mData.Type;
			mBuilding = value;
		}
	}

	public int BuildPostion
	{
		get
		{
			return mBuildPostion;
		}
		set
		{
			mBuildPostion = value;
		}
	}

	public Vector3 WorldPostion
	{
		get
		{
			return mWorldPostion;
		}
		set
		{
			mWorldPostion = value;
		}
	}

	public string Title
	{
		get
		{
			return lbl_title.text;
		}
		set
		{
			lbl_title.text = value;
		}
	}

	public string Content
	{
		get
		{
			return lbl_content.text;
		}
		set
		{
			lbl_content.text = value;
		}
	}

	public string Picture
	{
		get
		{
			return pic_texture.spriteName;
		}
		set
		{
			pic_texture.spriteName = value;
		}
	}

	public override void OnCreate()
	{
		base.OnCreate();
		base.DeleteAfterHideInSmallMemMode = true;
		Init_UI_Form();
	}

	public override void OnHide()
	{
		base.OnHide();
		NewBuildingMgr.Mgr.SetViewBuildMode(null);
	}

	public override void OnShow()
	{
		base.OnShow();
		GameState.Instance.mUIHideController.SetViewBuildMode(true);
		GameState.Instance.SetCameraStareTarget(mWorldPostion);
		UIConditionManager.PlayerAudio(mUIObject, mBuilding);
	}

	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		Init_UI_Interface();
	}

	private void Init_UI_Form()
	{
		lbl_title = this.GetChildComponent<UILabel>("lbl_title");
		lbl_content = this.GetChildComponent<UILabel>("lbl_content");
		pic_texture = this.GetChildComponent<UIFilledTexture>("pic_texture");
		lbl_tex_message = this.GetChildComponent<UILabel>("lbl_tex_message");
		message_notice = this.GetChildComponent<UISprite>("message_notice");
		message_bk = this.GetChildComponent<UISlicedSprite>("message_bk");
		Image_Button_Expedition = this.GetChildComponent<UIImageButton>("Image_Button_Expedition");
		AddChildComponentMouseClick("Image_Button_Expedition", OnExpedition);
		AddChildComponentMouseClick("Image_Button_Cancel", OnClose);
	}

	private void Init_UI_Interface()
	{
		UIConditionManager.ConditionInfo conditionInfo = new UIConditionManager.ConditionInfo();
		// The barbarian check comes before the knight check, so only one message shows. isVisable
		// true means the expedition is allowed and the notice panel is hidden.
		if (UIConditionManager.CheckBarbarianEffect(FACESELECT.m_x, FACESELECT.m_z))
		{
			conditionInfo.strError = GameData.Language["TEXTID_BarbarianEffect"];
			conditionInfo.isVisable = false;
		}
		else if (UIConditionManager.CheckKnightNumberIsNull())
		{
			conditionInfo.strError = GameData.Language["TEXTID_Knight_No_free"];
			conditionInfo.isVisable = false;
		}
		else
		{
			conditionInfo.strError = string.Empty;
			conditionInfo.isVisable = true;
		}
		UI_Extensions.Enable(Image_Button_Expedition, conditionInfo.isVisable);
		Transform transform = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
		if (conditionInfo.isVisable)
		{
			transform.gameObject.SetActiveRecursively(false);
			return;
		}
		lbl_tex_message.text = conditionInfo.strError;
		float num = 0f;
		Vector3 localPosition;
		Vector3 localPosition2;
		Vector3 localScale;
		localPosition = (localPosition2 = (localScale = default(Vector3)));
		// Background width is the label's x scale times its relative width, plus 60. The icon sits
		// 10 units inside the background's left edge and the label 30 to the right of the icon.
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
		transform.gameObject.SetActiveRecursively(true);
	}

	private void OnExpedition(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
		UI_KnightBattleBase uI_KnightBattleBase = UIWindowManager.Singleton.CreateWindow<UI_KnightBattleBase>();
		// Models other than ResourceStash and UnchartedRgion get no battle data before the picker
		// is shown.
		switch (mModel)
		{
		case FaceModel.ResourceStash:
			uI_KnightBattleBase.SetBattleData(BuildingSuper, Enum_BattleAction.Stash, false);
			break;
		case FaceModel.UnchartedRgion:
		{
			// The uncharted region is passed as grid coordinates derived from mBuildPostion; if
			// GetGridPosition returns null, no battle data is set.
			POSINFO gridPosition = Global_Func.GetGridPosition(mBuildPostion, false);
			if (gridPosition != null)
			{
				uI_KnightBattleBase.SetBattleData(gridPosition.posx, gridPosition.posz, Enum_BattleAction.Expedition, false);
			}
			break;
		}
		}
		// For both models the chosen knight is dispatched with the Expedition action to
		// mBuildPostion.
		uI_KnightBattleBase.KnightAction = delegate(int knightID)
		{
			GameData.GameLogic.RPC_C2GS_DispatchKnight(knightID, mBuildPostion, ExpeditionSchemaAction.Expedition);
			HideWindow();
		};
		uI_KnightBattleBase.ShowDialogWindow();
	}

	private void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}
}
