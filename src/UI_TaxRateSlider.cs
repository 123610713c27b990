/*
 * Dialog for picking a tax rate between 0 and 1, shown as a whole percent. Callers set Value
 * before showing, and OnShow clamps it to 0 to mMaxValue and puts it on the slider and label.
 * Slider moves and the 0.01 step buttons update the label; values outside the range are pushed
 * back to the bound. OK passes the slider's current value to the OK delegate and hides the window,
 * and close hides it without a callback. Value itself is not updated by the slider.
 */
using UnityEngine;
using System;

public class UI_TaxRateSlider : UIGameWindow
{
    /// <summary>
    /// Receives the chosen rate as a fraction between 0 and 1.
    /// </summary>
    public delegate void OKHandle(float number);

    protected UILabel lbl_texrate;
    protected UILabel lbl_text_texrate;
    protected UISlider Slider;

    protected float mCurrentValue;

    /// <summary>
    /// Upper bound of the rate; 1 is shown as 100%.
    /// </summary>
    protected readonly float mMaxValue = 1f;

    public OKHandle OK;

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();
        Init_UI_Data();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public float Value
    {
        get
        {
            return mCurrentValue;
        }
        set
        {
            mCurrentValue = value;
        }
    }

    private void Init_UI_Form()
    {
        lbl_texrate = GetChildComponent<UILabel>("lbl_texrate");
        lbl_text_texrate = GetChildComponent<UILabel>("lbl_text_texrate");
        Slider = GetChildComponent<UISlider>("Slider");
        UIToolkits.AddChildSliderChange(Slider, OnSliderChange);

        AddChildComponentMouseClick("btn_sub", OnBtnSub);
        AddChildComponentMouseClick("btn_add", OnBtnAdd);
        AddChildComponentMouseClick("ok", OnOk);
        AddChildComponentMouseClick("close", OnClose);
    }

    private void Init_UI_Data()
    {
        lbl_texrate.text = GameData.Language["Tax Rate"];

        // Clamps the stored value, for example 1.3 becomes 1 and -0.2 becomes 0.
        if (mCurrentValue > mMaxValue)
            mCurrentValue = mMaxValue;
        else if (mCurrentValue < 0)
            mCurrentValue = 0f;

        Slider.sliderValue = mCurrentValue;
        // The percent is floored, for example 0.257 shows "25%".
        lbl_text_texrate.text = string.Format("{0}%", (int)(Math.Floor(mCurrentValue * 100)));
    }

    private void OnBtnSub(object obj, UIMouseClick.ClickArgs args)
    {
        // Steps by one percent; the range is enforced in OnSliderChange when the slider reports
        // the change.
        Slider.sliderValue -= 0.01f;
    }

    private void OnBtnAdd(object obj, UIMouseClick.ClickArgs args)
    {

        Slider.sliderValue += 0.01f;
    }

    private void OnSliderChange(object o, UISliderChange.ChangeEventArgs slider)
    {
        if (slider.Value > mMaxValue)
        {
            // An out-of-range value is reset to the bound and the label is left unchanged here.
            Slider.sliderValue = mMaxValue;
            return;
        }

        if (slider.Value < 0)
        {
            Slider.sliderValue=0f;
            return;
        }

        // Adding 0.004 before flooring absorbs float error from the steps; for example, 0.29
        // stored as 0.28999 would floor to 28 without it, while 29.299 floors to 29.
        lbl_text_texrate.text = string.Format("{0}%", (int)(Math.Floor((slider.Value + 0.004f) * 100)));
    }

    private void OnOk(object obj, UIMouseClick.ClickArgs args)
    {
        if (OK != null)
        {
            // The slider's value is passed directly; Value is left as it was set before showing.
            OK((float)(Slider.sliderValue));
        }

        HideWindow();
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

}
