/*
 * Displays one campaign row in the war institute list and reports clicks on its declare button.
 * OnCreate must run first: it finds the child labels, button, progress bar and slider, hooks the
 * button's click to the Convoy callback and loads the fixed caption text. The owner then sets
 * name, icon, rank and player counts, and uses JoinConquest to choose between the joined layout
 * and a description-only layout. Last it fills mStart, mStatus, mIsConvoy and the send times and
 * calls UpdataConquest, which writes the time text or the progress bar and realigns the value
 * labels.
 */
using System;
using UnityEngine;

//征战
public class Conquest : UITableItem
{
    protected UISprite sprite_icon;     //征战类型
    protected UILabel lbl_name;         //征战名字
    protected UILabel lbl_rank;         //排名
    protected UILabel lbl_rank_data;    //排名数据
    protected UILabel lbl_player;       //参战
    protected UILabel lbl_player_data;  //参战玩家/上线
    protected UILabel lbl_time;         //用时
    protected UILabel lbl_time_data;    //用时数据
    protected UILabel lbl_describe;     //战役描述
    protected UIImageButton btn_convoy; //宣战
    protected Transform process;        //进度条
    protected UILabel process_label; //进度条时间
    protected UISlider slider;
    protected UISlicedSprite Background;
    protected UIFilledSprite Foreground;
    /// <summary>
    /// Set by the window to a territory ID for joined rows or to the slot index for empty rows;
    /// UI_WarInstitute matches outgoing convoy records against it.
    /// </summary>
    public int mID { get; set; }
    public string mConquestName//战役名称
    { 
        get 
        { 
            return lbl_name.text;
        }
        set
        { 
            lbl_name.text = value;
        }
    }
    public string mConquestPic//战役类型
    { 
        get 
        { 
            return sprite_icon.spriteName;
        }
        set
        { 
            sprite_icon.spriteName = value;
        }
    }
    public string mConquestDescribe//战役描述
    { 
        get 
        { 
            return lbl_describe.text;
        }
        set
        { 
            lbl_describe.text = value;
        }
    }
    /// <summary>
    /// Write-only; the window passes the number of players with more victory points plus one.
    /// </summary>
    public int mRank//排名
    {  
        set 
        { 
            lbl_rank_data.text = value.ToString();
        }
    }
    /// <summary>
    /// x is shown before the slash and y after it, so (12, 30) displays as 12/30.
    /// </summary>
    public Vector2 mPlayerNumber //参战/上限
    { 
        set 
        { 
            lbl_player_data.text = string.Format("{0}/{1}", value.x, value.y);
        }
    }
    public DateTime mStart { get; set; }//开始时间
    public int mStatus { get; set; }//状态
    /// <summary>
    /// Together with mSendTime this drives the progress bar: mSendTime is the seconds still
    /// remaining and this is the whole span, both filled by the window before UpdataConquest runs.
    /// </summary>
    public float mAllSendTime { get; set; }//过程总时间
    public float mSendTime { get; set; }//过程时间

    /// <summary>
    /// True gives the idle layout, with the button enabled and the time label shown; false switches
    /// a joined row to the progress bar for a convoy under way.
    /// </summary>
    public bool mIsConvoy { get; set; }//当前占领状态

    public bool mUnlocked { get; set; }//是否占领

    /// <summary>
    /// Read by the window when no convoy record matches this row: while set, the row stays in the
    /// progress layout; it is cleared once a matching record appears.
    /// </summary>
    public bool mIsConvoyRecordMessageToClient { get; set; }

    /// <summary>
    /// Invoked with this row when the declare button is clicked; while it is null, clicks do
    /// nothing.
    /// </summary>
    public Action<Conquest> Convoy;//宣战的回调

    /// <summary>
    /// Must run before any display property is used, because every setter writes to a widget looked
    /// up here.
    /// </summary>
    public override void OnCreate(Transform trans)
    {
        base.OnCreate(trans);
        sprite_icon = transform.FindChild("sprite_icon").GetComponent<UISprite>();
        lbl_name = transform.FindChild("lbl_name").GetComponent<UILabel>();
        lbl_rank = transform.FindChild("lbl_rank").GetComponent<UILabel>();
        lbl_rank_data = transform.FindChild("lbl_rank_data").GetComponent<UILabel>();
        lbl_player = transform.FindChild("lbl_player").GetComponent<UILabel>();
        lbl_player_data = transform.FindChild("lbl_player_data").GetComponent<UILabel>();
        lbl_time = transform.FindChild("lbl_time").GetComponent<UILabel>();
        lbl_time_data = transform.FindChild("lbl_time_data").GetComponent<UILabel>();
        lbl_describe = transform.FindChild("lbl_describe").GetComponent<UILabel>();
        btn_convoy = transform.FindChild("btn_convoy").GetComponent<UIImageButton>();
        process = transform.FindChild("process");
        process_label = process.FindChild("process_label").GetComponent<UILabel>();
        slider = process.FindChild("slider").GetComponent<UISlider>();
        Background = slider.transform.FindChild<UISlicedSprite>("Background");
        Foreground = slider.transform.FindChild<UIFilledSprite>("Foreground");

        // Reuses the click component if the button already has one, so each button carries only
        // one.
        var touch = btn_convoy.gameObject.GetComponent<UITouchClick>();
        if (null == touch)
        {
            touch = btn_convoy.gameObject.AddComponent<UITouchClick>();
        }
        //移除触发方法
        touch.Click -= OnConvoy;

        // Removing first keeps a repeated OnCreate from subscribing OnConvoy twice; removing a
        // handler that was never added does nothing.
        touch.Click += OnConvoy;
        InitLanguage();
    }
    protected void InitLanguage()
    {
        lbl_rank.text = GameData.Language["TEXTID_LABEL_WARIN_Ranks"];
        lbl_player.text = GameData.Language["TEXTID_LABEL_Players"];
        btn_convoy.Text(GameData.Language["TEXTID_LABEL_SendConvery"]);
    }
    //加入是否可以加入战役
    public bool JoinConquest
    {
        // True shows the joined-campaign labels and button, false shows only the description; the
        // progress bar is hidden either way and only UpdataConquest brings it back.
        set
        {
            mUnlocked = value;
            lbl_name.gameObject.SetActiveRecursively(value);
            lbl_rank.gameObject.SetActiveRecursively(value);
            lbl_rank_data.gameObject.SetActiveRecursively(value);
            lbl_player.gameObject.SetActiveRecursively(value);
            lbl_player_data.gameObject.SetActiveRecursively(value);
            lbl_time.gameObject.SetActiveRecursively(value);
            lbl_time_data.gameObject.SetActiveRecursively(value);
            btn_convoy.gameObject.SetActiveRecursively(value);
            process.gameObject.SetActiveRecursively(false);
            lbl_describe.gameObject.SetActiveRecursively(!value);
        }
    }
    //更新战役

    public void UpdataConquest()
    {
        // Only joined rows switch between the time label and the progress bar; open or locked rows
        // keep the layout JoinConquest set.
        if (mUnlocked)
        {
            lbl_time_data.gameObject.SetActiveRecursively(mIsConvoy);
            lbl_time_data.Enable(mIsConvoy);

            process.gameObject.SetActiveRecursively(!mIsConvoy);
            process_label.Enable(!mIsConvoy);
            Background.Enable(!mIsConvoy);
            Foreground.Enable(!mIsConvoy);
        }

        sprite_icon.Enable(mUnlocked);//战役图标显示

        // Status 0 takes the running branches; any other value shows the finished text and
        // disables the button.
        if (mStatus == 0)//未结束
        {
            btn_convoy.Enable(mIsConvoy);
            // Before the start time an idle row counts down to the start, and after it the row
            // counts up the elapsed time; a convoy under way shows its remaining travel time in
            // both cases.
            if (mStart > DateTime.UtcNow)
            {
                //如果没有到开始时间但已经派出过船则是派出的战役否则展示开始时间
                if (mIsConvoy)
                {
                    lbl_time.text = GameData.Language["TEXTID_LABEL_TimeToStart"];

                    TimeSpan sp = mStart - DateTime.UtcNow;

                    // A span of 1 day, 2 hours and 5 minutes reads 01d:02h:05m.
                    lbl_time_data.text =
                        string.Format("{0:00}d:{1:00}h:{2:00}m", sp.Days, sp.Hours, sp.Minutes);
                }
                else
                {
                    lbl_time.text = GameData.Language["TEXTID_LABEL_ConvoyArrival"];

                    TimeSpan sp = TimeSpan.FromSeconds(mSendTime);

                    // 3725 remaining seconds read 01:02:05.
                    process_label.text =
                        string.Format("{0:00}:{1:00}:{2:00}",sp.Hours,sp.Minutes,sp.Seconds);

                    // This is the fraction already travelled: with 130 s in total and 30 s left,
                    // the bar sits at 100/130, about 0.77.
                    slider.sliderValue = (mAllSendTime - mSendTime) / mAllSendTime;

                }
            }
            else
            {
                //如果已经开始战役，没有派出则展示开始战役时间，否则展示
                if (mIsConvoy)
                {
                    //展示战役开始时间
                    lbl_time.text = GameData.Language["TEXTID_LABEL_WARIN_ElapsedTime"];

                    TimeSpan sp = DateTime.UtcNow - mStart;

                    lbl_time_data.text =
                        string.Format("{0:00}d:{1:00}h:{2:00}m",sp.Days,sp.Hours,sp.Minutes);
                }
                else
                {
                    lbl_time.text = GameData.Language["TEXTID_LABEL_ConvoyArrival"];

                    TimeSpan sp = TimeSpan.FromSeconds(mSendTime);

                    process_label.text =
                        string.Format("{0:00}:{1:00}:{2:00}", sp.Hours, sp.Minutes, sp.Seconds);

                    slider.sliderValue = (mAllSendTime - mSendTime) / mAllSendTime;

                }
            }
        }
        else
        {
            //过期则隐藏派兵，显示已完成
            btn_convoy.Enable(false);
            lbl_time.text = string.Format("{0}:",GameData.Language["Status"]);
            lbl_time_data.text = GameData.Language["TEXTID_LABEL_Finished"];
        }
        // Runs after all text changes, so each value label sits 5 units right of its caption's new
        // right edge.
        lbl_rank_data.Left(lbl_rank.Right() + 5);
        lbl_player_data.Left(lbl_player.Right() + 5);
        lbl_time_data.Left(lbl_time.Right() + 5);
    }
    /// <summary>
    /// Passes the touch event on to the Convoy callback, giving it the row instead of the event
    /// arguments.
    /// </summary>
    private void OnConvoy(object sender, UITouchClick.ClickArgs args)
    {
        if (null != Convoy)
            Convoy(this);
    }

}
