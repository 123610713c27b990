/*
 * Lets the player choose how many of each unit type in Data_Military.KnigthMilitary go with a
 * convoy, within the space its resources leave free. Fill takes the shared SendTroops selection,
 * the space resources already use and the convoy limit, caps each row by units owned and by fit,
 * and computes the space left. Row slider changes call the window's OnChange through the static
 * TroopsItem.Change, which is wired only while the window is shown. Confirming copies the rows
 * back into the selection and runs OK once.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////
public class UI_SendConvoyTroops : UIGameWindow
{
	//---------------------------------------
	class TroopsItem : UITableItem
	{
		//---------------------------------------
		UILabel			num;
		UISprite		pic;
		Transform		slider;
		UIImageButton	btn_add;
		UIImageButton	btn_sub;
		UISlider		Slider;
		//---------------------------------------
		static public Action Change { get; set; }
		public Enum_MilitaryType Type { get; set; }
		public override void OnCreate(Transform trans)
		{
			base.OnCreate( trans );
			num    = UI_Extensions.FindChild<UILabel>( this.transform, "num" );
			pic    = UI_Extensions.FindChild<UISprite>( this.transform, "pic" );
			slider = this.transform.FindChild( "slider" );
			btn_add = UI_Extensions.FindChild<UIImageButton>( slider.transform, "btn_add" );
			btn_sub = UI_Extensions.FindChild<UIImageButton>( slider.transform, "btn_sub" );
			Slider = UI_Extensions.FindChild<UISlider>( slider.transform, "Slider" );
			UI_Extensions.TouchClick( btn_add, (sender,args)=>
			{ Slider.AddStep(); });
			UI_Extensions.TouchClick( btn_sub, (sender,args)=>
			{ Slider.SubStep(); });
			Slider.OnChange( OnChange );
		}
		/// <summary>
		/// With a zero cap, any nonzero slider position is reset to 0 and the change goes no
		/// further. Otherwise the window recalculates the space left and the row shows its count.
		/// </summary>
		void OnChange(object sender, UISliderChange.ChangeEventArgs args)
		{
			if(Slider.MaxSteps() == 0 && Slider.sliderValue != 0)
			{
				Slider.sliderValue = 0;
				return;
			}
			if(Change != null)Change();
			num.Text(Value.FormatNumber());
		}
		public string SpriteName { get { return pic.spriteName; } set { pic.spriteName = value; } }
		public int MaxValue      { set { Slider.MaxSteps( value ); } }
		public int Value
		{
			get { return Slider.Value(); }
			set
			{
				Slider.Value( value );
				num.Text( value.FormatNumber() );
			}
		}
	}
	//---------------------------------------
	UIImageButton   btn_ok;
	UIImageButton   btn_cancel;
	UIImageButton   close;
	UILabel			capacity_left;
	UILabel			lbl_capacity_left;
	UISlider		slider;
	UILabel			lbl_title;
	UIPanel			panel;
	UIGrid			table;
	Transform		militaryItem;
	//---------------------------------------
	UI_SendConvoy.SendTroops sendTroops;
	int resourceUse;
	int convoyLimit;
	
	UITableItemManager<TroopsItem> resourceList = new UITableItemManager<TroopsItem>();
	public Action OK;

	//---------------------------------------
	public override void OnCreate()
	{
		UIToolkits.ChangePositionZ( mNGUIPanel.transform, -100 );
		base.OnCreate();

		DeleteAfterHideInSmallMemMode = true;
		btn_ok   = UI_Extensions.FindChild<UIImageButton>( this.mNGUIPanel.transform, "btn_ok" );
		btn_cancel   = UI_Extensions.FindChild<UIImageButton>( this.mNGUIPanel.transform, "btn_cancel" );
		close   = UI_Extensions.FindChild<UIImageButton>( this.mNGUIPanel.transform, "close" );
		capacity_left = UI_Extensions.FindChild<UILabel>( this.mNGUIPanel.transform, "capacity_left" );
		lbl_capacity_left = UI_Extensions.FindChild<UILabel>( this.mNGUIPanel.transform, "lbl_capacity_left" );
		slider = UI_Extensions.FindChild<UISlider>( this.mNGUIPanel.transform, "slider" );
		lbl_title = UI_Extensions.FindChild<UILabel>( this.mNGUIPanel.transform, "lbl_title" );
		panel = UI_Extensions.FindChild<UIPanel>( this.mNGUIPanel.transform, "panel" );
		table = UI_Extensions.FindChild<UIGrid>( panel.transform, "table" );
		// One TroopsItem per KnigthMilitary entry, despite the list's name; index i means
		// KnigthMilitary[i] throughout.
		resourceList.Init(table.transform.FindChild("militaryItem"));
		resourceList.Count = Data_Military.KnigthMilitary.Length;
		table.gameObject.SetActiveRecursively( false );

		UI_Extensions.TouchClick( btn_ok, OnOK );
		UI_Extensions.TouchClick( btn_cancel, OnClose );
		UI_Extensions.TouchClick( close, OnClose );
	}
	//---------------------------------------
	public override void UpdateLanguage()
	{
		base.UpdateLanguage();
		lbl_title.Text( GameData.Language["SelectTroops"] );
	}
	//---------------------------------------
	public override void OnShow()
	{
		base.OnShow();
		this.SetTopWindow();
		TroopsItem.Change = OnChange;
	}
	public override void OnHide()
	{
		base.OnHide();
		TroopsItem.Change = null;
	}
	/// <summary>
	/// Each row may take at most min(units owned, limit*Units/SpaceRequired). For a limit of 600,
	/// Units 5 and SpaceRequired 3 that bound is 1000, so owning 1200 units still caps the row at
	/// 1000.
	/// </summary>
	public void Fill( UI_SendConvoy.SendTroops troops, int use, int limit )
	{
		sendTroops 	= troops;
		resourceUse = use;
		convoyLimit = limit;

		slider.MaxSteps( convoyLimit );
		for(int i = 0; i < Data_Military.KnigthMilitary.Length; ++i)
		{
			var res = Data_Military.KnigthMilitary[i];
			resourceList[i].SpriteName = Global_Func.GetMilitarySpriteName(res);
			var link = GameData.Instance.GetConvoyTroopsLimit(res);
			int max  = convoyLimit * link.Units / link.SpaceRequired;
			resourceList[i].MaxValue   = GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(res) > max ?
										 max : GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(res);
			resourceList[i].Value = troops[res];
			resourceList[i].Type  = res;
		}
		// Runs after the loop because OnChange costs each row by the Type it was just given.
		OnChange();
	}

	//---------------------------------------
	public void OnChange()
	{
		int left = convoyLimit - resourceUse;
		foreach(var item in resourceList)
		{
			var link = GameData.Instance.GetConvoyTroopsLimit(item.Type);
			left -= item.Value / link.Units * link.SpaceRequired;
		}

		capacity_left.Text( left.FormatNumber() );
		capacity_left.color = left >= 0 ? Global_Func.number : Global_Func.red;
		slider.Value( left > 0 ? left : 0 );
		btn_ok.Enable( left >= 0 ? true : false );
	}
	/// <summary>
	/// Copies every row into the selection passed to Fill, then invokes OK and nulls it so repeated
	/// confirms do not call it again.
	/// </summary>
	void OnOK(object sender, UITouchClick.ClickArgs args)
	{
		for(int i = 0; i < Data_Military.KnigthMilitary.Length; ++i)
		{
			var res = Data_Military.KnigthMilitary[i];
			sendTroops[res] = resourceList[i].Value;
		}
		if(OK != null)
		{
			OK();
			OK = null;
		}
		HideWindow();
	}
	/// <summary>
	/// Closing discards the row values; the selection keeps what it had.
	/// </summary>
	void OnClose(object sender, UITouchClick.ClickArgs args)
	{
		HideWindow();
	}
}
