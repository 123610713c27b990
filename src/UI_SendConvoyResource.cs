/*
 * Lets the player choose how much of each resource type a convoy carries, within the space left
 * after its troops. Fill takes the shared SendResources selection, the space troops already use
 * and the convoy limit. It caps each row's slider by what the player owns and what fits, then
 * works out the space left. Every row's slider change reaches the window's OnChange through the
 * static ResourceItem.Change hook, which is set in OnShow and cleared in OnHide. OK copies the
 * rows back into the selection; cancel and close leave it untouched.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////
public class UI_SendConvoyResource : UIGameWindow
{
	//---------------------------------------
	class ResourceItem : UITableItem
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
		public Enum_ResourceType Type { get; set; }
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
		/// A row capped at zero cannot hold any amount, so a nonzero slider position is forced back
		/// to 0 and not reported. Otherwise the window recomputes the space left and the row label
		/// shows the new amount.
		/// </summary>
		void OnChange(object sender, UISliderChange.ChangeEventArgs args)
		{
			if(Slider.MaxSteps() == 0 && Slider.sliderValue != 0)
			{
				Slider.sliderValue = 0;
				Debug.LogWarning("Slider.MaxSteps = " + Slider.MaxSteps());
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
	UI_SendConvoy.SendResources sendResource;
	int troopsUse;
	int convoyLimit;

	UITableItemManager<ResourceItem> resourceList = new UITableItemManager<ResourceItem>();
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
		// Creates one row per entry in Data_Player.ResourceType; row i stays paired with
		// ResourceType[i] in Fill and OnOK.
		resourceList.Init(table.transform.FindChild("resource_item"));
		resourceList.Count = Data_Player.ResourceType.Length;
		table.gameObject.SetActiveRecursively( false );

		UI_Extensions.TouchClick( btn_ok, OnOK );
		UI_Extensions.TouchClick( btn_cancel, OnClose );
		UI_Extensions.TouchClick( close, OnClose );
	}
	//---------------------------------------
	public override void UpdateLanguage()
	{
		base.UpdateLanguage();
		lbl_title.Text( GameData.Language["SelectResources" ] );
	}
	//---------------------------------------
	public override void OnShow()
	{
		base.OnShow();
		this.SetTopWindow();
		ResourceItem.Change = OnChange;
	}
	public override void OnHide()
	{
		base.OnHide();
		ResourceItem.Change = null;
	}
	/// <summary>
	/// A row's cap is the smaller of the amount owned and what the whole limit could hold of that
	/// type. With limit 1000, Units 10 and SpaceRequired 4 the cap is 1000*10/4 = 2500, so owning
	/// 3000 gives 2500 and owning 800 gives 800.
	/// </summary>
	public void Fill( UI_SendConvoy.SendResources resource, int use, int limit )
	{
		sendResource = resource;
		troopsUse    = use;
		convoyLimit  = limit;
		
		slider.MaxSteps( convoyLimit );
		for(int i = 0; i < Data_Player.ResourceType.Length; ++i)
		{
			var res = Data_Player.ResourceType[i];
			resourceList[i].SpriteName = Global_Func.GetBigResourceIcon(res);
			var link = GameData.Instance.GetConvoyResourceLimit(res);
			int max  = convoyLimit * link.Units / link.SpaceRequired;
			resourceList[i].MaxValue   = GameData.Instance.mProtagonist.GetResource(res) > max ?
										 max : GameData.Instance.mProtagonist.GetResource(res);
			resourceList[i].Value  = resource[res];
			resourceList[i].Type   = res;
		}
		// Recomputes the space left after every row has its Type, since OnChange looks up each
		// row's cost by Type.
		OnChange();
	}

	//---------------------------------------
	public void OnChange()
	{
		int left = convoyLimit - troopsUse;
		foreach(var item in resourceList)
		{
			var link = GameData.Instance.GetConvoyResourceLimit(item.Type);
			left -= item.Value / link.Units * link.SpaceRequired;
		}

		capacity_left.Text( left.FormatNumber() );
		capacity_left.color = left >= 0 ? Global_Func.number : Global_Func.red;
		slider.Value( left > 0 ? left : 0 );
		btn_ok.Enable( left >= 0 ? true : false );
	}
	/// <summary>
	/// Writes each row into the selection given to Fill, then runs OK and clears it, so the
	/// callback fires at most once per assignment.
	/// </summary>
	void OnOK(object sender, UITouchClick.ClickArgs args)
	{
		for(int i = 0; i < Data_Player.ResourceType.Length; ++i)
		{
			var res = Data_Player.ResourceType[i];
			sendResource[res] = resourceList[i].Value;
		}
		if(OK != null)
		{
			OK();
			OK = null;
		}
		HideWindow();
	}
	/// <summary>
	/// Hides without writing back, so the selection given to Fill keeps its earlier values.
	/// </summary>
	void OnClose(object sender, UITouchClick.ClickArgs args)
	{
		HideWindow();
	}
}
