/*
 * Runs a popup where the player picks how many units of one military type to assign, bounded by
 * both a caller-given maximum and the CP the player can still spend. Callers set MilitaryType and
 * RemainingCP and then call SetSliderValue, which works out the limit, clamps the starting count,
 * sizes the slider and fills in the labels. Each later slider change is clamped to the range 0 to
 * the limit and stored as Current. OK passes the type ID and Current to the Assigned callback and
 * hides the window, while close only hides it.
 */
using UnityEngine;

public class UI_KnightAssign : UIGameWindow
{
    public Data_MilitaryType MilitaryType { get; set; }

    private int nMax;
    public int Max
    {
        get
        {
            return this.nMax;
        }
    }

    /// <summary>
    /// Highest count the slider may keep: the smaller of Max and the number of units RemainingCP
    /// can pay for.
    /// </summary>
    private int nLimit;

    private int nCurrent;
    public int Current
    {
        get
        {
            return this.nCurrent;
        }
    }

    public int RemainingCP { get; set; }

    /// <summary>
    /// Receives the chosen type ID and count when OK is pressed.
    /// </summary>
    public System.Action<Enum_MilitaryType, int> Assigned;

    private UILabel cp;
    private UILabel cp_remaining;
    private UILabel assign;
    private UISprite pic;
    private UISlider Slider;

    public override void OnCreate()
    {
        UIToolkits.ChangePositionZ(this, -100);
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;
        this.Slider = this.GetChildComponent<UISlider>("Slider");

        this.Slider.sliderValue = -0.03125f;

        UIToolkits.AddChildSliderChange(Slider, this.OnSliderChange);

        this.cp = this.GetChildComponent<UILabel>("cp");
        this.cp_remaining = this.GetChildComponent<UILabel>("cp_remaining");
        this.assign = this.GetChildComponent<UILabel>("assign");
        this.pic = this.GetChildComponent<UISprite>("pic");


        this.AddChildComponentMouseClick("btn_close", new System.EventHandler<UIMouseClick.ClickArgs>(this.OnClose));
        this.AddChildComponentMouseClick("btn_ok", new System.EventHandler<UIMouseClick.ClickArgs>(this.OnOK));
        this.AddChildComponentMouseClick("btn_sub", new System.EventHandler<UIMouseClick.ClickArgs>(this.OnBtnSub));
        this.AddChildComponentMouseClick("btn_add", new System.EventHandler<UIMouseClick.ClickArgs>(this.OnBtnAdd));
    }

    public override void OnShow()
    {
        base.OnShow();

        this.mNGUIPanel.GetComponent<BoxCollider>().transform.localPosition = 
            new Vector3(Screen.width, Screen.height);// 屏掉碰撞盒
    }

    private void OnBtnSub(object obj, UIMouseClick.ClickArgs args)
    {
        // With numberOfSteps N above 1, one step is 1/(N-1) of the slider range, so N = 5 moves it
        // by 0.25; otherwise a fixed 0.125 is used.
        float subDel = this.Slider.numberOfSteps > 1 ? 1f / (this.Slider.numberOfSteps - 1) : 0.125f;
        this.Slider.sliderValue -= subDel; // 左
    }

    private void OnBtnAdd(object obj, UIMouseClick.ClickArgs args)
    {
        float addDel = this.Slider.numberOfSteps > 1 ? 1f / (this.Slider.numberOfSteps - 1) : 0.125f;
        this.Slider.sliderValue += addDel;
    }

    private void OnOK(object obj, UIMouseClick.ClickArgs args)
    {
        this.Assigned(this.MilitaryType.ID, this.Current);

        HideWindow();
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    private void OnSliderChange(object o, UISliderChange.ChangeEventArgs slider)
    {
        // Pulls the slider back inside 0 to nLimit, so steps above the affordable count snap back;
        // with a limit of 3 a reading of 5 becomes 3.
        if (this.Slider.Value() > this.nLimit)
        {
            this.Slider.Value(this.nLimit);
        }
        else if (this.Slider.Value() < 0)
        {
            this.Slider.Value(0);
        }

        this.nCurrent = this.Slider.Value();

        // Shows the CP left after paying for the current count: RemainingCP 100, CPCost 20 and 3
        // units give 40.
        this.cp_remaining.text = string.Format("CP Remaining:{0}", this.RemainingCP - this.nCurrent * this.MilitaryType.CPCost);
        this.assign.text = string.Format("Assigned : {0}", this.nCurrent);
    }

    public void SetSliderValue(int current, int max)
    {
        // Integer division gives the number of whole units affordable, e.g. 100 CP at cost 30
        // gives 3; that figure is then capped by max.
        int remaining = this.RemainingCP / this.MilitaryType.CPCost;
        // limit the max
        if (remaining > max)
        {
            remaining = max;
        }

        // limit current
        if (current > remaining)
        {
            current = remaining;
        }

        this.nMax = max;
        this.nLimit = remaining;
        this.nCurrent = current;

        // The slider is stepped by nMax, not by the limit, so positions beyond the limit stay
        // visible but are pulled back by OnSliderChange.
        this.Slider.MaxSteps(this.nMax);

        if (this.nMax > 0)
        {
            this.Slider.Value(this.nCurrent);
        }
        else
        {
            this.Slider.Value(0);
        }
        
        this.pic.spriteName = "military_" + this.MilitaryType.ID;
        this.cp.text = string.Format("{0} CP:{1}", GameData.Language[this.MilitaryType.ID.ToString()], this.MilitaryType.CPCost);
        // Called directly with null arguments, which it ignores, to re-clamp and refresh both
        // count labels for the new values.
        this.OnSliderChange(null, null);
    }

}
