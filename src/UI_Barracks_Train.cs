/*
 * Drives the training dialog for one military type: a slider picks how many units to train, capped
 * at the protagonist's free beds for that unit's category. Each slider change recomputes
 * per-resource costs, training time and remaining beds. MilitaryType and BuildingSuper must be set
 * after OnCreate and before showing, since OnShow and the handlers read them. OK stays disabled
 * until a change finds a positive count every resource can cover; it then calls TrainAction once
 * and clears it. A toggle sprite switches between timing this building alone and splitting units
 * over all barracks able to train the type.
 */
using System;
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class UI_Barracks_Train : UIGameWindow
{
  
    /// <summary>
    /// Receives the type ID, the unit count and whether all barracks are used; invoked by OnOK and
    /// then set to null.
    /// </summary>
    public Action<Enum_MilitaryType, int,bool> TrainAction;

    private UIImageButton btn_ok;
    private UILabel lbl_train;
    private UIImageButton btn_close;
    private UILabel lbl_left_beds,lbl_use_all_barrack;
    private UILabel train, left_beds;
    private UISprite use_all_barrack;
    private UISprite pic;
    
    private UnityEngine.Transform slider_group;
    private UIImageButton btn_add;
    private UIImageButton btn_sub;
    private UISlider Slider;

    private UIGrid req_table;
    private UnityEngine.Transform time;
    private UILabel time_num;
    private UISprite time_type;

    private UITableItemManager<ResourceReq> resourceReq=new UITableItemManager<ResourceReq>();

    private Data_MilitaryType militaryType;
    /// <summary>
    /// Display order of resource types; resourceReq rows are indexed by position among types with a
    /// positive cost, and both updateResourceReq and OnSliderChange skip the same types so row
    /// indices line up.
    /// </summary>
    readonly Enum_ResourceType[] Resource = new[]
    {
        Enum_ResourceType.Gold, Enum_ResourceType.Food, Enum_ResourceType.Wood,Enum_ResourceType.Ore,Enum_ResourceType.PreciousStone, Enum_ResourceType.Population
    };

    private BuildingSuper mBuildingSuper;
    /// <summary>
    /// Units currently selected on the slider; reset to 0 on each show.
    /// </summary>
    private int nCurrent = 0;

    /// <summary>
    /// number tints affordable amounts and free beds; red marks a resource shortfall or no free
    /// beds.
    /// </summary>
    private Color number= GlobalStyle.MakeColor(203,250,250);
    private Color red = GlobalStyle.MakeColor(233, 45, 45);

    private bool useAllBarracks = false;
    /// <summary>
    /// 1 when the slider has more than one step, else 0; recomputed in UpdateTrainNum whenever the
    /// bed count is read.
    /// </summary>
    private float sliderLimit = 1f;
    
    public Data_MilitaryType MilitaryType
    {
        get { return militaryType; }
        set
        {
            militaryType = value;
            // Rebuilds the resource rows for the new type, so OnCreate must already have run.
            updateResourceReq();
        }
    }

    public BuildingSuper BuildingSuper
    {
        get { return mBuildingSuper; }
        set { mBuildingSuper = value; }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        slider_group=mNGUIPanel.transform.FindChild("slider_group");
        btn_add = slider_group.transform.FindChild("btn_add").GetComponent<UIImageButton>();
        btn_sub = slider_group.transform.FindChild("btn_sub").GetComponent<UIImageButton>();
        Slider = slider_group.transform.FindChild("Slider").GetComponent<UISlider>();
        UIToolkits.AddChildSliderChange(Slider, OnSliderChange);

        btn_ok =mNGUIPanel.transform.FindChild("btn_ok").GetComponent<UIImageButton>();
        lbl_train =mNGUIPanel.transform.FindChild("lbl_train").GetComponent<UILabel>();
        btn_close= mNGUIPanel.transform.FindChild("btn_close").GetComponent<UIImageButton>();
        lbl_left_beds =mNGUIPanel.transform.FindChildRecursively<UILabel>("lbl_left_beds");
        lbl_use_all_barrack=mNGUIPanel.transform.FindChildRecursively<UILabel>("lbl_use_all_barrack");
        train =mNGUIPanel.transform.FindChildRecursively<UILabel>("train");
        left_beds =mNGUIPanel.transform.FindChildRecursively<UILabel>("left_beds");
        use_all_barrack=mNGUIPanel.transform.FindChildRecursively<UISprite>("use_all_barrack");

        pic = this.GetChildComponent<UISprite>("pic");
        req_table =mNGUIPanel.transform.FindChild("req_table").GetComponent<UIGrid>();
        resourceReq.Init(req_table.transform.FindChild("resource"));

        time = mNGUIPanel.transform.FindChild("time");
        time_num = time.transform.FindChild("time_num").GetComponent<UILabel>();
        time_type = time.transform.FindChild("time_type").GetComponent<UISprite>();


        use_all_barrack = mNGUIPanel.transform.FindChildRecursively<UISprite>("use_all_barrack");
        lbl_use_all_barrack = mNGUIPanel.transform.FindChildRecursively<UILabel>("lbl_use_all_barrack");

        btn_close.TouchClick(OnClose);
        btn_ok.TouchClick(OnOK);
        btn_sub.TouchClick((o,args)=> { Slider.SubStep();});
        btn_add.TouchClick((o, args) => { Slider.AddStep();});
        // Clicking the sprite flips the flag; the setter swaps the sprite and recomputes the
        // training time.
        use_all_barrack.TouchClick((o,args)=> { UseAllBarracks=!UseAllBarracks;});

    }

    public override void OnShow()
    {
        base.OnShow();
        // The use-all option starts on at every showing; UpdateTrainNum sets the slider steps
        // before the value is reset to 0.
        UseAllBarracks = true;
        nCurrent = 0;
        var _box = mNGUIPanel.GetComponent<BoxCollider>();
        _box.transform.localPosition = new Vector3(Screen.width, Screen.height, 0);
        updateResourceReq();
        ResetWidget();
        UpdateTrainNum();
        Slider.sliderValue = 0f;
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        // OK starts disabled; only OnSliderChange can enable it again.
        btn_ok.Enable(false);
        UIToolkits.ChangePositionZ(this, -100);
    }

    private void OnOK(object obj, UITouchClick.ClickArgs args)
    {
        if (TrainAction!=null)
        {
            TrainAction(MilitaryType.ID, nCurrent,UseAllBarracks);
            TrainAction = null;
        }
        HideWindow();
    }

    private void OnClose(object obj, UITouchClick.ClickArgs args)
    {
        HideWindow();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        lbl_train.text = GameData.Language["TEXTID_LABEL_Barrack_Train"] + ":";
        lbl_left_beds.text = GameData.Language["TEXTID_LABEL_Barrack_BedsRemaining"] + ":";
        // BuildingName is looked up as a language key here, so it needs to be set before the
        // language update runs.
        lbl_use_all_barrack.Text(string.Format("{0} {1}", GameData.Language["Use All"], GameData.Language[BuildingName]));
    }

    public string BuildingName { get; set; }

    private void OnSliderChange(object o, UISliderChange.ChangeEventArgs slider)
    {
        // Values above sliderLimit or below 0 are written back and the handler returns without
        // recomputing anything.
        if (slider.Value > sliderLimit)
        {
            Slider.sliderValue = sliderLimit;
            return;
        }
        if (slider.Value < 0f)
        {
            Slider.sliderValue = 0f;
            return;
        }

        nCurrent = Slider.Value();
        // OK needs a positive count; each resource check below can only turn this false.
        var satisfied = nCurrent > 0;
        int index = 0;
        foreach (var type in Resource)
        {
            // Example: a Gold cost of 50 with 4 units shows 200; if the protagonist holds 150
            // gold, that row turns red and OK stays disabled.
            int cost = militaryType.GetResourceCost(type);
            if (cost<=0)
            {
                continue;
            }
            resourceReq[index].text = Global_Func.FormatNumber(cost*nCurrent);
            var lack = GameData.Instance.mProtagonist.GetResource(type)<cost*nCurrent;
            satisfied = satisfied && ! lack;
            resourceReq[index].color = lack ? red : number;
            index++;
        }
        UpdateTrainTime();
        train.Text(Global_Func.FormatNumber(nCurrent));
        // Remaining beds are free beds minus the selection; the colour is only refreshed at zero,
        // becoming red when there are no free beds at all.
        var ret = Slider.MaxSteps() - nCurrent;
        if (nCurrent==0)
        {
            left_beds.color = ret>0 ? number : red;
        }

        left_beds.Text(Global_Func.FormatNumber(ret));
        // Values are placed 5 units right of their captions, so they follow the caption width
        // after a language change.
        train.Left(lbl_train.Right()+5);
        left_beds.Left(lbl_left_beds.Right()+5);
        btn_ok.Enable(satisfied);
    }

    /// <summary>
    /// Shows ProductTime times the number of units this building itself trains, with the total
    /// treated as seconds and formatted as hh:mm:ss.
    /// </summary>
    private void UpdateTrainTime()
    {
        if (UseAllBarracks)
        {
            var barracks=UIConditionManager.FindCanTrainBarracks(militaryType, mBuildingSuper);
            // Units are split by integer division and every other barrack's share is subtracted,
            // leaving this building its share plus the remainder. Example: 10 units over 3
            // barracks including this one gives avg 3 and time 10-3-3=4; with ProductTime 90 the
            // total 360 shows 00:06:00.
            var avg = nCurrent/barracks.Count;
            int time = nCurrent;
            foreach (BuildingBarracks b in barracks)
            {
                if (b==mBuildingSuper)
                {
                    continue;
                }
                time -= avg;
            }
            var total = militaryType.ProductTime*time;
            time_num.text = string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, (total % 3600) / 60, total % 60);
        }
        else
        {
            // Without use-all, this building trains every selected unit.
            var total = militaryType.ProductTime*nCurrent;
            time_num.text = string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, (total % 3600) / 60, total % 60);
        }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // Re-reads the free beds whenever UI data refreshes, so the slider cap stays current.
        UpdateTrainNum();
    }

    private void UpdateTrainNum()
    {
        pic.spriteName = Global_Func.GetMilitaryBigSpriteName(MilitaryType.ID);
        // The slider cap is the free bed count for the unit's category.
        Slider.MaxSteps(GetEmptyBed(MilitaryType.ID));
        sliderLimit = Slider.numberOfSteps > 1f ? 1f : 0f;
        var ret = Slider.MaxSteps() - nCurrent;
        if (nCurrent==0)
        {
            left_beds.color = ret > 0 ? number : red;
        }
        left_beds.Text(Global_Func.FormatNumber(ret));
    }

    private void updateResourceReq()
    {
        int index = 0;
        foreach (var type in Resource)
        {
            if (militaryType.GetResourceCost(type)<=0)
            {
                continue;
            }
            // Count grows one row per costed resource; amounts start at "0" until the slider
            // moves.
            resourceReq.Count = index + 1;
            resourceReq[index].spriteName = Global_Func.GetResourceIcon(type);
            resourceReq[index].text = "0";
            index++;
        }
        req_table.Reposition();
    }
    /// <summary>
    /// Unit types share bed pools: Swordsmen and Halbert use swordsmen beds, Archers and Crossbow
    /// use archer beds, Cavalry, Knights and Cannons use cavalry beds; any other type gets 0.
    /// </summary>
    private int GetEmptyBed(Enum_MilitaryType type)
    {
        Data_Military military=GameData.Instance.mProtagonist.mMilitary;
        switch (type)
        {
            case Enum_MilitaryType.Swordsmen:
            case Enum_MilitaryType.Halbert:
                return military.SwordsmenBedNumber - military.SwordsmenUsedBedNumber;
            case Enum_MilitaryType.Archers:
            case Enum_MilitaryType.Crossbow:
                return military.ArchersBedNumber - military.ArchersUsedBedNumber;
            case Enum_MilitaryType.Cavalry:
            case Enum_MilitaryType.Knights:
            case Enum_MilitaryType.Cannons:
                return military.CavalryBedNumber - military.CavalryUsedBedNumber;
        }
        return 0;
    }

    private bool UseAllBarracks
    {
        get { return useAllBarracks; }
        set
        {
            useAllBarracks = value;
            use_all_barrack.spriteName = useAllBarracks ? "Select_button_2" : "Select_button_1";
            UpdateTrainTime();
        }
    }
}
