/*
 * Dialog for buying or selling an amount of one resource chosen with a slider. The caller sets Buy
 * and ExchangeNumber first, then ExchangePrice, whose setter reads both to cap the slider. OnShow
 * sets the resource icon, hooks the slider and resets it to zero. Each in-range slider change
 * rewrites the count and total-gold labels and lays them out again. OK sends a buy or sell request
 * with the slider amount and hides the window; Cancel only hides it.
 */
using UnityEngine;

//交易:买,卖
public class UI_TraderAssign : UIGameWindow
{
    public UI_TraderAssign()
        : base()
    { }

    public override void OnCreate()
    {
        this.ChangePositionZ(-50);
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;

        assign = mNGUIPanel.transform.FindChild<UILabel>("assign");                    // 中文的文本
        btn_ok = mNGUIPanel.transform.FindChild<UIImageButton>("btn_ok");              // 确认的按钮
        btn_cancel = mNGUIPanel.transform.FindChild<UIImageButton>("btn_cancel");      // 取消的按钮
        label0 = mNGUIPanel.transform.FindChild<UILabel>("label0");                    // 文本
        label1 = mNGUIPanel.transform.FindChild<UILabel>("label1");                    // 文本
        label2 = mNGUIPanel.transform.FindChild<UILabel>("label2");                    // 文本
        lbl_count = mNGUIPanel.transform.FindChild<UILabel>("lbl_count");              // 数量
        lbl_gold = mNGUIPanel.transform.FindChild<UILabel>("lbl_gold");                // 钱
        slider = new AocSlider(mNGUIPanel.transform.FindChild("slider"));       // 滑动条
        windows_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("windows_bk");
        pic = mNGUIPanel.transform.FindChild<UISprite>("pic");                          // 某某的图片

        btn_ok.TouchClick(OnOK);
        btn_cancel.TouchClick(OnClose);
    }

    public override void OnShow()
    {
        base.OnShow();
        pic.spriteName = Global_Func.GetBigResourceIcon(ExchangePrice.ResourceType);

        BoxCollider box = mNGUIPanel.GetComponent<BoxCollider>();
        box.transform.localPosition = new Vector3(Screen.width, Screen.height, 0);

        // The handler is attached only while shown and detached in OnHide, so a hidden dialog does
        // not rewrite its labels.
        slider.OnChange = OnChange;
        slider.Value = 0;
        UpdateLanguage();
    }

    public override void OnHide()
    {
        base.OnHide();
        slider.OnChange = null;
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        label0.Text(Buy ? GameData.Language["Buy"] : GameData.Language["Sell"]);
        btn_ok.Text(Buy ? GameData.Language["Buy"] : GameData.Language["Sell"]);
    }
    //滑动条值发生改变
    private void OnChange(int value)
    {
        lbl_count.Text(value.ToString());
        // The total is the unit price for the current direction times the count. For example, a
        // BuyPrice of 20 and a count of 3 shows 60.
        lbl_gold.Text((Buy ? ExchangePrice.BuyPrice : ExchangePrice.SellPrice) * value);

        // The labels are chained left to right with 5-unit gaps: label0, count, label1, gold,
        // label2. Each one is placed after the one before, because the text widths change with the
        // value.
        lbl_count.Left(label0.Right() + 5);
        label1.Left(lbl_count.Right() + 5);
        lbl_gold.Left(label1.Right() + 5);
        label2.Left(lbl_gold.Right() + 5);
    }

    //买或卖
    public bool Buy
    {
        get { return buy; }
        set { buy = value; }
    }
    //交易次数
    public int ExchangeNumber { get; set; }
    //交易的东西
    public Data_ExchangePrice ExchangePrice
    {
        get { return price; }
        set
        {
            price = value;
            // The branch reads Buy and ExchangeNumber, so both must already be set. Otherwise the
            // cap is computed for the wrong direction or count.
            if (Buy)
            {
                //首先计算可以购物的值
                int gold = GameData.Instance.mProtagonist.GetGold();
                int max = GameData.Instance.mProtagonist.mData.GetResourceMaxLimit(price.ResourceType);
                int room = max - GameData.Instance.mProtagonist.GetResource(price.ResourceType);
                // Buying is capped by the smallest of ExchangeNumber, the units the gold affords
                // (integer division, rounded down) and the free storage. For example, gold 250 at
                // price 20 gives 12, and a limit of 1000 with 995 held leaves room 5. With
                // ExchangeNumber 8, the cap is 5.
                slider.SetSliderValue(Mathf.Min(ExchangeNumber, Mathf.Min(gold / price.BuyPrice, room)), Mathf.Min(ExchangeNumber, Mathf.Min(gold / price.BuyPrice, room)));
            }
            else
            {
                // Selling is capped by the smaller of ExchangeNumber and the amount of the
                // resource held.
                slider.SetSliderValue(Mathf.Min(ExchangeNumber, GameData.Instance.mProtagonist.GetResource(price.ResourceType)), Mathf.Min(ExchangeNumber, GameData.Instance.mProtagonist.GetResource(price.ResourceType)));
            }
        }
    }

    //确认
    private void OnOK(object obj, UITouchClick.ClickArgs args)
    {
        if (Buy == true)
        {
            // The resource type goes out as an int, along with the slider amount. The window hides
            // right after sending, without waiting for any reply.
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_BuyResource((int)price.ResourceType, slider.Value);
        }
        else
        {
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_SellResource((int)price.ResourceType, slider.Value);
        }
        HideWindow();
    }
    //取消
    private void OnClose(object obj, UITouchClick.ClickArgs args)
    {
        HideWindow();
    }

    private UILabel assign;             // 交易.
    private UIImageButton btn_ok;       // 交易按钮.
    private UIImageButton btn_cancel;   // 取消按钮.
    private UILabel label0;             // 买或卖.
    private UILabel label1;             // 买或卖一共多少钱.
    private UILabel label2;             // 元.
    private UILabel lbl_count;          // 交易的次数.
    private UILabel lbl_gold;           // 一共多少钱.
    private AocSlider slider;           // 交易滑动条.
    private UISlicedSprite windows_bk;  // 窗口背景.
    private UISprite pic;               // 交易的东西.

    bool buy;
    Data_ExchangePrice price;
}
