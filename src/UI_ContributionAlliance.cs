/*
 * Lets the player choose an amount of gold to donate to an alliance and sends that donation to the
 * server. The slider and the input label stay in step through two setters: OnUpdate copies the
 * slider into SliderValue, whose setter rewrites the label through Changed, while setting
 * InputGold clamps the text through TextChanged and moves the slider. Both use the same cap, the
 * smaller of the gold still needed (GetNextGold, set by SetDescript) and the gold the player holds
 * (maxgold, read in OnShow). The OK button checks the label's amount against that cap and calls
 * SendGold, whose success handler stores the returned record and hides the window.
 */
using System;

using UnityEngine;
using org.vxwo.csharp.json;

public class UI_ContributionAlliance : UIGameWindow
{
    #region components define
    private UISlider Slider;
    private UILabel Input;
    private UILabel Description;
    #endregion
    //创建
    public UI_ContributionAlliance() { }
    //事件
    public event EventHandler OnClose;
    //更新
    public override void OnUpdate()
    {
        base.OnUpdate();
        //Slider更新
        if(Slider!=null)
        {
           // The slider is polled on each update, so drags and button steps both reach the setter,
           // which only acts when the value differs.
           this.SliderValue= Slider.sliderValue;
        }
    }
    #region 响应函数
    //公共属性
    /// <summary>
    /// Input文本
    /// </summary>
    public string InputGold
    {
        get { return _InputGold; }
        set
        {
            if(value!=_InputGold)
            {
                // TextChanged may write the formatted, clamped text into _InputGold; once it
                // returns, the next line stores the raw value over it.
                this.TextChanged(value, _InputGold);
                _InputGold = value;
            }
        }
    }
    /// <summary>
    /// Slider
    /// </summary>
    public float SliderValue
    {
        get { return _SliderValue; }
        set
        {
            if(_SliderValue!=value)
            {
                // Changed reads the new fraction before _SliderValue is updated, so the label
                // follows the slider.
                this.Changed(value, _SliderValue);
                _SliderValue = value;
            }
        }
    }
    private void TextChanged(string newValue,string oldValue)
    {
        if (String.IsNullOrEmpty(newValue))
        {
            //为空，不改变
            return; 
        }
        else
        {
            // The cap is the smaller of GetNextGold and maxgold; needing 500 while holding 300
            // gives a cap of 300.
            int MaxInter = 0;
            //判断差值
            if (maxgold >= GetNextGold)
            {
                MaxInter = GetNextGold;
            }
            else
            {
                MaxInter = maxgold;
            }
            //判断是否超过最大值
            int currentInput = System.Convert.ToInt32(newValue);
            // With a cap of 300, an input of 1000 becomes 300 and the slider goes to 1.0.
            if (currentInput >= MaxInter)
            {
                
                currentInput=MaxInter;
            }
            // The lower bound is 1% of the cap, truncated; with a cap of 300, an input of 1
            // becomes 3.
            if (currentInput < MaxInter * 0.01)
            {
                currentInput = (int)(MaxInter * 0.01);
            }
            // A zero cap returns here, before the division below, leaving the label and slider
            // unchanged.
            if(MaxInter==0)
            {
                //被除数为空，直接返回
                return ;
            }
            //更新值
            Input.text = Global_Func.FormatNumber(currentInput);
            _InputGold = Input.text;
            _SliderValue = (float)currentInput / (float)MaxInter;
            //设置slider滑动条
            Slider.sliderValue = _SliderValue;
        }
    }
    private void Changed(float newValue,float oldValue)
    {
        int MaxInter = 0;
        //判断差值
        if (maxgold >= GetNextGold)
        {
            MaxInter = GetNextGold;
        }
        else
        {
            MaxInter = maxgold;
        }
        //直接更新
        if(Input!=null)
        {
            // Rounds the cap times the fraction; a cap of 300 at slider 0.5 shows 150, formatted.
            Input.text = Global_Func.FormatNumber((int)Math.Round(MaxInter * newValue));
            _InputGold = Input.text;
        }
    }
    #endregion
    public override void OnCreate()
    {
        base.OnCreate();
        //在小内存的情况下自动清理
        DeleteAfterHideInSmallMemMode = true;
        //获取组件
        Slider = GetChildComponent<UISlider>("Slider");
        Input = GetChildComponent<UILabel>("Input");
        Description=GetChildComponent<UILabel>("Description");

        //事件-关闭
        AddChildComponentMouseClick("Close", delegate(object s, UIMouseClick.ClickArgs e)
            {
                HideWindow();
            });
        //事件-确认,发送捐献消息
        AddChildComponentMouseClick("OK", (object s, UIMouseClick.ClickArgs e) =>
        {
            int InputGold = 0;
            // The label holds formatted text, so commas are stripped before parsing; "1,200"
            // parses as 1200.
            string GoldNum = Input.text.Replace(",", string.Empty);
            if (int.TryParse(GoldNum, out InputGold))
            {
                int MaxInter = 0;
                //判断差值
                if (maxgold >= GetNextGold)
                {
                    MaxInter = GetNextGold;
                }
                else
                {
                    MaxInter = maxgold;
                }
                //判断是否超过最大限制
                if (InputGold < 1 || InputGold > MaxInter)
                {
                    // Amounts below 1 or above the cap send nothing and leave the window open.
                    return;
                }
                else
                {
                    SendGold(InputGold);
                }
            }
            else
            {
                return;
            }
        });
        //事件-增加
        AddChildComponentMouseClick("btn_add", delegate(object s, UIMouseClick.ClickArgs e)
            {
                //判断满足条件
                int MaxInter = 0;
                //判断差值
                if (maxgold >= GetNextGold)
                {
                    MaxInter = GetNextGold;
                }
                else
                {
                    MaxInter = maxgold;
                }
                //判断滑动条滑动量
                if (Slider!=null)
                {
                    // Each click moves the slider by one gold, 1/cap; with a cap of 4 a step is
                    // 0.25. With a cap of 0 the float division gives infinity, so the sum fails
                    // the test and the slider is set to 1.
                    if (Slider.sliderValue + (1.0f / MaxInter) <= 1)
                    {
                        Slider.sliderValue += (1.0f / MaxInter);
                    }
                    else
                    {
                        Slider.sliderValue = 1;
                    }
                }
            });
        //事件-减少
        AddChildComponentMouseClick("btn_sub", delegate(object s, UIMouseClick.ClickArgs e)
        {
            //判断满足条件
            int MaxInter = 0;
            //判断差值
            if (maxgold >= GetNextGold)
            {
                MaxInter = GetNextGold;
            }
            else
            {
                MaxInter = maxgold;
            }
            //判断滑动条滑动量
            if (Slider != null)
            {
                // Mirror of the add step; with a cap of 0 the difference is negative infinity and
                // the slider is set to 0.
                if (Slider.sliderValue - (1.0f / MaxInter) >= 0)
                {
                    Slider.sliderValue -= (1.0f / MaxInter);
                }
                else
                {
                    Slider.sliderValue = 0;
                }
            }
        });
    }
    //捐献的联盟ID
    public int AllianceID
    { get; set; }
    //向服务器发送捐赠消息
    private void SendGold(int gold)
    {
        // Only gold carries the chosen amount; every other resource is sent as "0".
        SessionMessage.GSRequester the = new SessionMessage.GSRequester("DonateResourceToAlliance",GameData.GameLogic.CurrentTerritory.Session);
        the.Paramater.AddParam("AllianceID",this.AllianceID.ToString())
                    .AddParam("Wood","0")
                    .AddParam("Food","0")
                    .AddParam("Ore","0")
                    .AddParam("Gold", gold.ToString())
                    .AddParam("PreciousStone", "0")
                    .AddParam("Population","0");
        // The handler is attached before Request is called below, so the completion is handled.
        the.Completed+=delegate(object sender,SessionMessage.RequestCompletedArgs e)
        {
            if(e.Success)
            {
                // The contribution record is replaced only when both alliance data and its main
                // page result exist; the window hides on success either way.
                if (GameData.GameLogic.CurrentTerritory.AllianceData != null && GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult != null)
                    GameData.GameLogic.CurrentTerritory.AllianceData.MainPageResult.Record =
						JsonTool.Deserialize<JsonSyn.AllianceContribute>(e.JsonValue);
                HideWindow();
            }
            else
            {
                // On failure the server's message is shown and the window stays open.
                TUI.Msg(e.Message);
            }
        };
        the.Request();
    }
    //下一级需要的数量
    public int GetNextGold = 0;
    //主城最大拥有的财富量
    private int maxgold = 0;
    //用于显示的数值
    private string _InputGold;
    private float _SliderValue;

    //隐藏回调
    public override void OnHide()
    {
        base.OnHide();
        if (OnClose != null)
        {
            // Raised on every hide, including the Close button and a successful donation.
            OnClose(this, new EventArgs());
        }
    }
    //显示回调
    public override void OnShow()
    {
        base.OnShow();
        // Any exception while reading the gold or resetting the controls is discarded, and the
        // window still shows; otherwise each show starts from zero.
        try
        {
            maxgold = GameData.GameLogic.CurrentTerritory.mProtagonist.GetGold();
            _InputGold = "0"; Input.text = "0";
            _SliderValue = 0.0f; Slider.sliderValue = 0.0f;
        }
        catch
        {
        }
    }
    #region 设置对话框信息
    //设置对话框信息
    public void SetDescript(int p, int needRequire)
    {
        // Needing 1000 with 400 held in p gives 600, shown as "600 needed for next upgrade!"; a
        // result of 0 shows the localized upgrade text instead and makes the cap 0.
        GetNextGold = needRequire - p;
        if (GetNextGold == 0)
        {
            Description.text = GameData.Language["TEXTID_LABEL_Upgrade_TheAlliance"];
        }
        else
        {
            Description.text = string.Format("{0} needed for next upgrade!", Global_Func.FormatNumber(needRequire - p));
        }
    }
    #endregion
}
