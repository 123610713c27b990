/*
 * Builds a window with one slider row per military type in MilitaryTypeList, where the player
 * picks how many of each owned unit to dismiss. OnCreate must run before MilitaryTypeList is
 * assigned, because the setter fills rows through the dismiss row manager and repositions
 * military_grid. Each row caps its slider at the protagonist's current count of that type and
 * shows the chosen number in its label. OK passes every row's type ID and count to DismissAction,
 * clears the callback and hides the window; cancel only hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class UI_Barracks_Dismiss : UIGameWindow
{
    private UIImageButton btn_ok;
    private UIImageButton btn_cancel;
    private UIGrid military_grid;
    private UISlicedSprite windows_bk;
    private UISlicedSprite group_frame;
    private List<Data_MilitaryType> militaryTypeList;

    private UITableItemManager<DismissItem> dismiss=new UITableItemManager<DismissItem>();
    
    private class DismissItem : UITableItem
    {
        private UILabel lbl_train;
        private UISprite pic;
        private Transform slider_group;
        private UIImageButton btn_add;
        private UIImageButton btn_sub;
        private UISlider Slider;
        
        private Data_MilitaryType militaryType;
        private int dismissCount;
        /// <summary>
        /// Upper bound for the slider value: 1 when the slider has more than one step, 0 otherwise,
        /// so a row with nothing to dismiss stays pinned at zero.
        /// </summary>
        private float sliderLimit = 1f;


        public override void OnCreate(Transform trans)
        {
             base.OnCreate(trans);

             lbl_train=transform.FindChild("lbl_train").GetComponent<UILabel>();
             pic=transform.FindChild("pic").GetComponent<UISprite>();
             slider_group =transform.FindChild("slider_group");
             btn_add = slider_group.transform.FindChild("btn_add").GetComponent<UIImageButton>();
	         btn_sub =slider_group.transform.FindChild("btn_sub").GetComponent<UIImageButton>();
             Slider =slider_group.transform.FindChild("Slider").GetComponent<UISlider>();
	         UIToolkits.AddChildSliderChange(Slider, OnSliderChange);
	         btn_sub.MouseClick((o,e)=> { Slider.SubStep();});
	         btn_add.MouseClick((o,e) => { Slider.AddStep();});
        }


        public Data_MilitaryType MilitaryType
        {
            get { return militaryType; }
            set
            {
                militaryType = value;
                pic.spriteName = Global_Func.GetMilitaryBigSpriteName(MilitaryType.ID);
                int num = GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(MilitaryType.ID);
                // The step count follows how many of this type the protagonist owns, and the value
                // is reset to 0 so the row starts at zero for the newly assigned type.
                Slider.MaxSteps(num);
                Slider.sliderValue = 0f;
                sliderLimit = Slider.numberOfSteps > 1 ? 1f : 0f;
            }
        }

        private void OnSliderChange(object o, UISliderChange.ChangeEventArgs slider)
        {
            // Out-of-range values are written back to the nearest bound of 0..sliderLimit; only an
            // in-range value updates DismissCount, so the label never shows a count taken from a
            // clamped position.
            if (slider.Value > sliderLimit)
            {
                Slider.sliderValue = sliderLimit;
            }
            else if (slider.Value < 0f)
            {
                Slider.sliderValue = 0f;
            }
            else
            {
                DismissCount = Slider.Value();
            }
        }

        public int DismissCount
        {
            get { return dismissCount; }
            set
            {
                dismissCount = value;
                lbl_train.text = string.Format("Dismiss:[cbfafa]{0}", value);
            }
        }
    }



    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // Re-applies the -100 Z offset from OnCreate once the show effect has finished.
        UIToolkits.ChangePositionZ(this, -100);
    }

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;
        UIToolkits.ChangePositionZ(this, -100);
        btn_ok =mNGUIPanel.transform.FindChild("btn_ok").GetComponent<UIImageButton>();
        btn_cancel= mNGUIPanel.transform.FindChild("btn_cancel").GetComponent<UIImageButton>();

	    military_grid=mNGUIPanel.transform.FindChild("military_grid").GetComponent<UIGrid>();
        windows_bk = mNGUIPanel.transform.FindChild("windows_bk").GetComponent<UISlicedSprite>();
        group_frame =mNGUIPanel.transform.FindChild("group_frame").GetComponent<UISlicedSprite>();
        // The row manager is bound to the military_group node inside the grid; its rows are what
        // updateMilitaryData fills.
        dismiss.Init(military_grid.transform.FindChild("military_group"));

        btn_ok.MouseClick(OnOK);
        btn_cancel.MouseClick(OnCancel);

    }

    public override void OnShow()
    {
        base.OnShow();
        var _box = mNGUIPanel.GetComponent<BoxCollider>();
        // On each show, moves the transform carrying the panel's BoxCollider to the screen width
        // and height in local coordinates.
        _box.transform.localPosition=new Vector3(Screen.width, Screen.height, 0);
        ResetWidget();
    }

    public List<Data_MilitaryType> MilitaryTypeList
    {
        get { return militaryTypeList; }
        set 
        { 
            militaryTypeList = value;
            // Assigning the list rebuilds the rows at once, so the window must already be created.
            updateMilitaryData();
        }
    }

    /// <summary>
    /// Called once per row on OK with the type ID and chosen count, rows left at zero included,
    /// then set to null; a caller has to assign it again before each confirmation.
    /// </summary>
    public Action<Enum_MilitaryType,int> DismissAction;

    private void updateMilitaryData()
    {

        // Setting Count first sizes the row set to the list, so the loop can index rows 0..Count-1
        // directly.
        dismiss.Count= militaryTypeList.Count;
        for (var i=0;i< militaryTypeList.Count;i++)
        {
            dismiss[i].MilitaryType = militaryTypeList[i];
        }
        military_grid.Reposition();
        ResetWidget();

        // Exactly two rows get the short layout: background scale 280 at y 0, frame 200 at y 20,
        // buttons at y -110; any other count uses 370 at -45, 290 at -24 and buttons at -200.
        var is2 = dismiss.Count == 2;
        windows_bk.transform.LocalScaleY(is2 ? 280 : 370);
        windows_bk.transform.LocalPositionY(is2 ? 0 : -45);
        group_frame.transform.LocalPositionY(is2 ? 20 : -24);
        group_frame.transform.LocalScaleY(is2 ? 200 : 290);
        btn_ok.LocalPositionY(is2 ? -110:-200);
        btn_cancel.LocalPositionY(is2 ? -110 : -200);
    }

    private void OnOK(object obj, UIMouseClick.ClickArgs args)
    {
        if (DismissAction!=null)
        {
            foreach (var d in dismiss)
            {
                DismissAction(d.MilitaryType.ID, d.DismissCount);
            }
            // With the callback cleared, a later OK before it is reassigned only hides the window.
            DismissAction = null;
        }
        HideWindow();
    }

    private void OnCancel(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
}
