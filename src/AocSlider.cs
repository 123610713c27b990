/*
 * Wraps a child slider and its add and subtract buttons, holding the slider's value between zero
 * and a limit set by the caller. Only values already inside that range are reported through
 * OnChange.
 */
using System;
using UnityEngine;

//滑动条
public class AocSlider
{
    public AocSlider(Transform slider)
    {
        transform = slider;

        btn_add = transform.FindChild<UIImageButton>("btn_add");
        btn_sub = transform.FindChild<UIImageButton>("btn_sub");
        Slider = transform.FindChild<UISlider>("Slider");

        btn_sub.TouchClick((obj, args) => Slider.SubStep());
        btn_add.TouchClick((obj, args) => Slider.AddStep());
        Slider.OnChange(OnSliderChange);
    }

    //滑动条发生改变
    private void OnSliderChange(object sender, UISliderChange.ChangeEventArgs args)
    {
        // A value above limit is pulled back to limit, and a negative one to zero. OnChange is not
        // called for an event that needed clamping.
        if (Slider.Value() > limit)
        {
            Slider.Value(limit);
        }
        else if (Slider.Value() < 0)
        {
            Slider.Value(0);
        }
        else
        {
            if (OnChange != null) OnChange(Slider.Value());
        }
    }

    //设置Slider的最大值
    public void SetSliderValue(int limit,int max)
    {
        // limit caps the value the slider may keep, while max sets its step count, so the allowed
        // range can be narrower than the slider's travel.
        this.limit = limit;
        Slider.MaxSteps(max);
    }

    //值的发生改变
    public Action<int> OnChange;

    //获取或设置当前进度条的值
    public int Value
    {
        get { return Slider.Value(); }
        set { Slider.Value(value); }
    }

    private Transform transform;

    private UIImageButton btn_add;          // 增加按钮.
    private UIImageButton btn_sub;          // 减少按钮.
    private UISlider Slider;                // 滑动框.
    private UISlicedSprite windows_bk;      // 窗口背景.
    private UISprite pic;                   // 图受.
    private int limit;
}
