/*
 * Runs two building windows. The temple window lets the player pay gold for a timed morale bonus.
 * The town-center window shows population, building counts, the player name and the tax rate. Both
 * build on UI_FormBase: OnCreate reserves the benefits area and binds child widgets, the data
 * methods fill labels from GameData, and UpdateUI runs repeatedly for live values. In the temple,
 * Init_UI_Data must run first, because it sets the current and next bonus rows and the two flags
 * that Init_UI_Interface, UpdateBenefits, UpdateUI and OnDonate read. Donations and tax-rate
 * changes leave the window as session requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


using ProtoBuf;


public class UI_Temple : UI_FormBase
{
    protected UILabel lbl_bonus = null;
    protected UILabel lbl_bonus_data = null;

    protected UISprite pic_morale = null;

    protected UILabel lbl_duration = null;
    protected UILabel lbl_duration_data = null;
    protected UILabel lbl_hours = null;

    protected UILabel lbl_fair = null;
    protected UILabel lbl_gold = null;
    protected UILabel lbl_gold_data = null;
    protected UIImageButton btn_donate = null;
    protected UILabel lbl_tex_message = null;
    protected UISprite message_notice = null;
    protected UISlicedSprite message_bk = null;

    protected Transform messagePanel = null;
    /// <summary>
    /// Replaced by the shared list from GameData on every Init_UI_Data. The current and next rows
    /// are picked from it by temple level, and either can end up null when no row matches, which
    /// UpdateBenefits checks.
    /// </summary>
    protected List<Table_MoraleBonus> mMoraleBonusList = new List<Table_MoraleBonus>();
    protected Table_MoraleBonus mCurrentMoraleBonus = new Table_MoraleBonus();

    protected Table_MoraleBonus mNextMoraleBonus = new Table_MoraleBonus();

    // is Donate
    protected bool mIsDonate = false;
    // is show notice
    protected bool mIsShowNotice = false;


    /// <summary>
    /// Gold cost colours: number when the protagonist can afford the cost, red when gold is below
    /// it.
    /// </summary>
    private readonly Color number = GlobalStyle.MakeColor(203, 250, 250);
    private readonly Color red = GlobalStyle.MakeColor(233, 45, 45);


    public override void OnCreate()
    {
        DeleteAfterHideInSmallMemMode = true;

        // Called before base.OnCreate, the same order the town-center and trader windows use.
        CreateBenefits(-70f);
        base.OnCreate();

        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Order matters: Init_UI_Data picks the current and next bonus rows that UpdateBenefits
        // compares.
        Init_UI_Data();
        UpdateLanguage();
        UpdateBenefits();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        // Runs after the show animation ends. It reads mIsShowNotice set by Init_UI_Data and sizes
        // the notice box from the message text that Init_UI_Data wrote.
        Init_UI_Interface();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        // Refreshes labels and flags and hides the message panel; the button state and notice are
        // set only by Init_UI_Interface.
        Init_UI_Data();
    }

    /// <summary>
    ///  Init Ui form(lables,pics, button……)
    /// </summary>
    protected void Init_UI_Form()
    {
        lbl_bonus = GetChildComponent<UILabel>("lbl_bonus");
        lbl_bonus_data = GetChildComponent<UILabel>("lbl_bonus_data");

        pic_morale = GetChildComponent<UISprite>("pic_morale");

        lbl_duration = GetChildComponent<UILabel>("lbl_duration");
        lbl_duration_data = GetChildComponent<UILabel>("lbl_duration_data");
        lbl_hours = GetChildComponent<UILabel>("lbl_hours");

        lbl_fair = GetChildComponent<UILabel>("lbl_fair");
        lbl_gold = GetChildComponent<UILabel>("lbl_gold");
        lbl_gold_data = GetChildComponent<UILabel>("lbl_gold_data");
        btn_donate = GetChildComponent<UIImageButton>("btn_donate");


        lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = GetChildComponent<UISprite>("message_notice");
        message_bk = GetChildComponent<UISlicedSprite>("message_bk");

        // Parent of the insufficient-gold notice (background, icon and label bound above), toggled
        // as a whole.
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
        AddChildComponentMouseClick("btn_donate", OnDonate);

    }

    /// <summary>
    /// Init data.
    /// </summary>
    public void Init_UI_Data()
    {
        // temple level is starting at 1, if the temple level <= 1 set it to 1
        int lvl = building.GetBuildingLevel();
        if (lvl <= 1)
        {
            lvl = 1;
        }

        // get the moraleBonusList 
        mMoraleBonusList = GameObject.Find("GlobalObject").GetComponent<GameData>().mMoraleBonusList;
        // List.Find returns null when no row has the level, so mNextMoraleBonus is null when the
        // table has no row for lvl + 1.
        mCurrentMoraleBonus = mMoraleBonusList.Find(i => i.TempleLevel == lvl);
        mNextMoraleBonus = mMoraleBonusList.Find(i => i.TempleLevel == lvl + 1);

        // 1. remainintTime = 0 indicates that the player can donate
        // 2. remainingTime != 0 indicates that the player can not donate
        if ((int)GameData.GameLogic.CurrentTerritory.MoraleBonusRemainingTime == 0)
        {
            // The (int) cast above truncates, so a remaining time under one second, such as 0.7,
            // counts as 0 and the bonus is treated as not running.
            mIsDonate = false;
        }
        else
        {
            mIsDonate = true;
        }

        // pop-up  status 
        if (mCurrentMoraleBonus.GoldCost <= GameData.GameLogic.CurrentTerritory.mProtagonist.GetGold())
        {
            // Equal gold counts as affordable: with cost 500 and gold 500 no notice is flagged;
            // with gold 499 the flag is set and Init_UI_Interface disables the button.
            mIsShowNotice = false;
        }
        else
        {
            mIsShowNotice = true;
        }

        // The bonus is rounded to 2 places, away from zero, and the percentage is rounded too, since
        // 0.29 * 100 is 28.999... in double. For example, 0.155 gives 0.16, then "+16%".
        double roundnumber = System.Math.Round(mCurrentMoraleBonus.MoraleBonus, 2, MidpointRounding.AwayFromZero);
        lbl_bonus_data.text = string.Format("+{0}%", Math.Round(roundnumber * 100));
        // Duration in hours, for example 5400 seconds gives 1.5; dividing by 3600d keeps the
        // result in double so fractions are shown.
        lbl_duration_data.text = string.Format("{0}", mCurrentMoraleBonus.BonusDurationSeconds / 3600d);

        // hours data
        lbl_hours.text = string.Format("{0}", GameData.Language["BUILDING_Temple_LimitTime"]);

        // if is donate, this value is invalid
        lbl_gold_data.text = mIsDonate ? string.Empty : Global_Func.FormatNumber(mCurrentMoraleBonus.GoldCost);

        // data label colour
        if (!mIsDonate)
        {
            // Colour is only set while no bonus runs. During a bonus, the label shows the
            // countdown from UpdateUI in whatever colour it last had.
            lbl_gold_data.color = mIsShowNotice ? red : number;
        }

        // basic label
        lbl_bonus.text = string.Format("{0}:", GameData.Language["BUILDING_Temple_Moralebonus"]);
        lbl_duration.text = string.Format("{0}:", GameData.Language["BUILDING_Temple_Moralebonus_duration"]);
        lbl_fair.text = string.Format("{0}", GameData.Language["BUILDING_Temple_Action"]);

        // cost label
        string str_Cost = mIsDonate ? GameData.Language["BUILDING_Temple_Remaining"] : GameData.Language["BUILDING_Temple_CostGold"];
        // While a bonus runs, this caption and lbl_gold_data show the remaining time instead of
        // the gold cost.
        lbl_gold.text = string.Format("{0}:", str_Cost);

        // message label
        lbl_tex_message.text = string.Format("{0}", GameData.Language["TEXTID_LABEL_InsufficientGold"]);

        // the position of lable and pictures
        lbl_bonus_data.Left(lbl_bonus.Right() + 15f);
        // Placement runs after all texts are set, so positions follow the new text. Values sit 15
        // units right of their captions, the morale icon follows the bonus value, and lbl_hours
        // sits flush against the duration value.
        pic_morale.Left(lbl_bonus_data.Right() + 15f);
        lbl_duration_data.Left(lbl_duration.Right() + 15f);
        lbl_hours.Left(lbl_duration_data.Right());
        lbl_gold_data.Left(lbl_gold.Right() + 15f);

        // Hidden on every data refresh; Init_UI_Interface shows it again when gold is short.
        messagePanel.gameObject.SetActiveRecursively(false);
    }


    /// <summary>
    /// According to data to init UI.
    /// </summary>
    public void Init_UI_Interface()
    {
        if (mIsShowNotice)
        {
            // Not enough gold: donating is disabled and the notice is sized and shown.
            btn_donate.Enable(false);

            // adaptive calculation message_bk  x axis length
            float nLabelLength = 0.0f;
            Vector3 pos = new Vector3();

            // The background width is the label's scaled text width plus 60. Example: scale.x 1
            // and relativeSize.x 200 give 260. With the background at x 0, the icon goes to -130 +
            // 10 = -120 and the label to -120 + 30 = -90.
            nLabelLength = (lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x) + 60.0f;
            pos = message_bk.gameObject.transform.localScale;
            pos = new Vector3(nLabelLength, pos.y, pos.z);
            message_bk.gameObject.transform.localScale = pos;

            // The icon sits at the background's left edge with a 10 unit inset, and the label 30
            // units right of the icon.
            nLabelLength = (-nLabelLength / 2.0f) + message_bk.gameObject.transform.localPosition.x + 10.0f;
            pos = message_notice.gameObject.transform.localPosition;
            pos = new Vector3(nLabelLength, pos.y, pos.z);
            message_notice.gameObject.transform.localPosition = pos;

            nLabelLength = message_notice.gameObject.transform.localPosition.x + 30.0f;
            pos = lbl_tex_message.gameObject.transform.localPosition;
            pos = new Vector3(nLabelLength, pos.y, pos.z);
            lbl_tex_message.gameObject.transform.localPosition = pos;

            messagePanel.gameObject.SetActiveRecursively(true);
        }
        else
        {
            btn_donate.Enable(true);
            messagePanel.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Update the current level  plus the next level get the benefits.
    /// </summary>
    private void UpdateBenefits()
    {
        // Percentage-point gain from this level to the next. Both bonuses are first rounded to two
        // places, the same way Init_UI_Data rounds the shown bonus, and the result is floored to
        // an int; for example, 0.25 and 0.50 give 25.
        double nValue = 0.0f;
        if (mNextMoraleBonus != null && mCurrentMoraleBonus != null)
        {
            double roundness_next = System.Math.Round(mNextMoraleBonus.MoraleBonus, 2, MidpointRounding.AwayFromZero);
            double roundness_current = System.Math.Round(mCurrentMoraleBonus.MoraleBonus, 2, MidpointRounding.AwayFromZero);
            nValue = (roundness_next - roundness_current) * 100.0f;
        }
        else
        {
            nValue = 0.0f;
        }


        // No benefits text is set when there is no next row or when the bonus does not change
        // between levels.
        if (nValue != 0)
        {
            string str = string.Format("+{0}% {1}", Global_Func.FormatNumber((int)(Math.Floor(nValue))), GameData.Language["BUILDING_Temple_LimitMoraleBonus"]);
            SetBenefits(new string[] { str });
        }
    }

    /// <summary>
    ///  update UI. 
    /// </summary>
    protected override void UpdateUI()
    {

        base.UpdateUI();

        // update the time
        if (mIsDonate)
        {
            // Countdown: the stored remaining time minus the seconds elapsed since the begin time,
            // measured on realtimeSinceStartup. Example: remaining 3600, begin 100 and now 400
            // give 3300; once the bonus has run out it clamps to 0.
            float time_now = Time.realtimeSinceStartup;
            float time_begin = (float)GameData.GameLogic.CurrentTerritory.MoraleBouusBeginTime;
            int time_remaining = (int)(GameData.GameLogic.CurrentTerritory.MoraleBonusRemainingTime - (time_now - time_begin));
            if (time_remaining < 0)
            { time_remaining = 0; }
            lbl_gold_data.text = TTools.CalcLeftTime(time_remaining);
        }
    }

    /// <summary>
    /// the event of Donate.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    protected void OnDonate(object obj, UIMouseClick.ClickArgs args)
    {

        // Confirming sends the same BoostMorale request as the direct path below; the empty second
        // callback means cancelling changes nothing.
        if (mIsDonate)
        {
            // mIsDonate == true, it is indicated that allready donate before, showing pop-up to confirm again.
            UI_MessageBox2.ShowWindow(GameData.Language[string.Empty],
                                                          GameData.Language["BUILDING_Temple_RefreshDonate"],
                                                          (object context) =>
                                                          {
                                                              if (mCurrentMoraleBonus == null)
                                                              {
                                                                  Debug.LogWarning(" mCurrentMoraleBonus is NULL");
                                                                  return;
                                                              }
                                                              // The request carries the gold cost of the row for
                                                              // the current temple level.
                                                              GameData.GameLogic.CurrentTerritory.Session.BoostMorale(mCurrentMoraleBonus.GoldCost);

                                                          },
                                                          (object context) => { }
                                                          );
        }
        else
        {
            // mIsDonate == false, donate directly
            if (mCurrentMoraleBonus == null)
            {
                Debug.LogWarning(" mCurrentMoraleBonus is NULL");
                return;
            }
            GameData.GameLogic.CurrentTerritory.Session.BoostMorale(mCurrentMoraleBonus.GoldCost);

        }
    }
}

public class UI_TownCenter : UI_FormBase
{
    protected UILabel lbl_text_population;
    protected UILabel lbl_text_kingdombuilding;
    protected UILabel lbl_text_provincebuilding;

    protected UILabel lbl_name;

    protected UILabel lbl_text_name;

    protected UILabel lbl_taxrate;
    protected UILabel lbl_text_texrate;

    protected UIImageButton btn_changeName;

    public override void OnCreate()
    {
        CreateBenefits(-90f);
        base.OnCreate();

        Init_UI_Form();
    }

    protected override void UpdateUI()
    {
        base.UpdateUI();

        // Enabled exactly when BeUpgrading() returns true; this is checked again on every UpdateUI
        // call.
        btn_demolish.Enable(building.mUnion.BeUpgrading());
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        Init_UI_Data();
    }

    protected void Init_UI_Form()
    {
        lbl_text_population = GetChildComponent<UILabel>("lbl_text_population");
        lbl_text_kingdombuilding = GetChildComponent<UILabel>("lbl_text_kingdombuilding");
        lbl_text_provincebuilding = GetChildComponent<UILabel>("lbl_text_provincebuilding");
        lbl_name = GetChildComponent<UILabel>("lbl_name");
        lbl_text_name = GetChildComponent<UILabel>("lbl_text_name");
        lbl_taxrate = GetChildComponent<UILabel>("lbl_taxrate");
        lbl_text_texrate = GetChildComponent<UILabel>("lbl_text_texrate");
        btn_changeName = GetChildComponent<UIImageButton>("btn_changeName");

        // btn_changeName is bound but gets no click handler, and Init_UI_Data hides it; only the
        // rate and close buttons react here.
        AddChildComponentMouseClick("btn_changeRate", OnChangeRate);
        AddChildComponentMouseClick("close", OnClose);
    }

    protected void Init_UI_Data()
    {
        lbl_text_population.text = Global_Func.FormatNumber(GameData.Instance.mProtagonist.GetPopulation());
        lbl_text_kingdombuilding.text = Global_Func.FormatNumber(GameData.GameLogic.CurrentTerritory.CountBuilding(b => b.Scene == TerritoryMessage.Enum_Scene.Castle));
        // Province buildings are counted without barbarian villages, resource stashes and treasure
        // stashes.
        lbl_text_provincebuilding.text = Global_Func.FormatNumber(GameData.GameLogic.CurrentTerritory.CountBuilding(b => b.Scene == TerritoryMessage.Enum_Scene.Province && b.Type != BuildingType.BarbarianVillage && b.Type != BuildingType.ResourceStash && b.Type != BuildingType.TreasureStash));
        lbl_name.text = GameData.Language["Name"] + " : ";

        // In viewer mode the name is the building owner's; otherwise it comes from the logged-in
        // session.
        if (GameData.GameLogic.IsViewerMode)
        {
            lbl_text_name.text = GameData.GameLogic.mUser.GetPlayerName(building.mUnion.mData.Owner);
        }
        else
        {
            // User names that start with "U" and are 20 or more characters long are shown blank
            // instead of printed.
            if (GameData.GameLogic.mUser.mSession.mUserName.StartsWith("U") && GameData.GameLogic.mUser.mSession.mUserName.Length >= 20)
            {
                lbl_text_name.text = string.Empty;
            }
            else
            {
                lbl_text_name.text = GameData.GameLogic.mUser.mSession.mUserName;
            }
        }
        lbl_taxrate.text = GameData.Language["Tax Rate"] + " : ";
        // Adding 0.004 before flooring stops a rate stored just below a whole percent from losing
        // a point: 0.1499999 becomes 15.39..., which floors to 15%. It also lifts rates such as
        // 0.157 to 16%.
        lbl_text_texrate.text = String.Format("{0}%", (int)Math.Floor((GameData.Instance.mProtagonist.mData.TaxRate + (double)0.004) * 100));

        btn_changeName.gameObject.SetActiveRecursively(false);
    }

    protected void OnChangeRate(object obj, UIMouseClick.ClickArgs args)
    {
        UI_TaxRateSlider win = UIWindowManager.Singleton.CreateWindow<UI_TaxRateSlider>();

        AocTweenPosition pos = win.mUIObject.gameObject.GetComponent<AocTweenPosition>();

        // The slider window tweens in along x from 0 to 250 at depth -200.
        pos.from = new Vector3(0f, 0f, -200f);
        pos.to = new Vector3(250f, 0f, -200f);

        // The slider starts from the rate with the same +0.004 nudge used for the displayed
        // percentage.
        win.Value = GameData.Instance.mProtagonist.mData.TaxRate + (float)0.004;
        win.OK = (float value) =>
        {
            // A request is sent only when the chosen value differs from the stored rate.
            if (value != GameData.Instance.mProtagonist.mData.TaxRate)
            {
                var msg = new TerritoryMessage.RPC_C2GS_ResetTaxRate();
                msg.taxRate = value;
                GameData.GameLogic.CurrentTerritory.Session.Request(msg);
            }
        };

        win.ShowAsChildWindow(false, this);
    }

    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        // Also hides the rename window if one exists.
        HideWindow();
        var rename = UIWindowManager.Singleton.GetUIWindow<UI_Rename>();
        if (rename != null)
            rename.HideWindow();
    }
}
