/*
 * Entry page for forming an alliance that shows the gold cost and offers two routes. Form opens
 * UI_AllianceForm with ItemID 0. Buy opens UI_UseItem filtered to form-alliance items, and using
 * one opens the same form with that item's ID. On create it requests AllianceFormPage and stores
 * the reply's message as CostGold. UpdateLanguage runs on show, after the show effect and when the
 * cost arrives: it shows the cost, enables Form only when the player's gold covers it, and shows
 * or hides a not-enough-gold note. The handlers attached to UI_UseItem are removed again when that
 * window closes.
 */
using System;
using UnityEngine;


/// <summary>
/// 创建联盟费用和道具购买
/// </summary>
public class UI_AllianceFormFirst : UIGameWindow
{

	private UILabel PageTitle, Description;
	private UIImageButton Buy, Form;
    private UILabel RequirementTitle,Requirement;
    protected UILabel lbl_tex_message;
    protected UISprite message_notice;
    protected UISlicedSprite message_bk;
    /// <summary>
    /// Parent of the not-enough-gold note; Message turns it on or off as a whole.
    /// </summary>
    Transform messagePanel;
   
    
    

	public UI_AllianceFormFirst()
	{
		
	}

	public override void OnCreate()
	{
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;

		AddChildComponentMouseClick("Close", delegate(object s, UIMouseClick.ClickArgs e)
		{
			HideWindow();
		});

		AddChildComponentMouseClick("Buy", delegate(object s, UIMouseClick.ClickArgs e)
		{
			UseItem();
		});

		AddChildComponentMouseClick("Form", delegate(object s, UIMouseClick.ClickArgs e)
		{
			HideWindow();
			var win = UIWindowManager.Singleton.GetUIWindow<UI_AllianceForm>() ?? UIWindowManager.Singleton.CreateWindow<UI_AllianceForm>();

			win.ShowDialogWindow();
			// Set after the form is shown; 0 tells UI_AllianceForm to create the alliance with
			// gold rather than with an item.
			win.ItemID = 0;// 表示创建联盟
		});

        

        //联盟标题
        PageTitle = GetChildComponent<UILabel>("PageTitle");
		//描述
		Description = GetChildComponent<UILabel>("Description");

		RequirementTitle=GetChildComponent<UILabel>("RequirementTitle");
		Requirement=GetChildComponent<UILabel>("Requirement");

		Buy = GetChildComponent<UIImageButton>("Buy");
		
		Form = GetChildComponent<UIImageButton>("Form");

        lbl_tex_message = GetChildComponent<UILabel>("lbl_tex_message");
        message_notice = GetChildComponent<UISprite>("message_notice");
        message_bk = GetChildComponent<UISlicedSprite>("message_bk");
        messagePanel = UIToolkits.FindChild(mUIObject.transform, "messagePanel");
        // Until the reply arrives the cost reads as 0, so an early UpdateLanguage shows a cost of
        // 0.
        CostGold = "0";

		SessionMessage.GSRequester requester = new SessionMessage.GSRequester("AllianceFormPage",
			GameData.GameLogic.CurrentTerritory.Session);
		requester.Completed += delegate(object sender, SessionMessage.RequestCompletedArgs e)
		{
			if (e.Success)
			{
				// The reply's message is taken as the gold cost and is later parsed with
				// Convert.ToInt32.
				CostGold = e.Message;
				UpdateLanguage();
			}
			else//失败
			{
				// On failure CostGold stays "0".
				TUI.Msg("Not config can be found,Can't creation!");
			}
		};
		requester.Request();
	}

	public void UseItem()
	{
		var win = UIWindowManager.Singleton.GetUIWindow<UI_UseItem>() ??
				   UIWindowManager.Singleton.CreateWindow<UI_UseItem>();

        // Removing before adding keeps one subscription per handler when a reused UI_UseItem is
        // opened again.
        win.OnClose -= useItem_OnClose;
        win.OnClose += useItem_OnClose;

        win.OnItemBuyClick -= useItem_OnItemBuyClick;
        win.OnItemBuyClick += useItem_OnItemBuyClick;

        win.OnItemUseClick -= useItem_OnItemUseClick;
        win.OnItemUseClick += useItem_OnItemUseClick;

        win.ShowAsChildWindow(false);
        win.Init(ItemCategory.Misc, ItemEffectType.FormAlliance, this);


        // Sets the item window's local z to -100 after Init.
        win.mUIObject.gameObject.transform.LocalPositionZ(-100f);
        win.Title.text = "War";
    }



    #region Buy event
    /// <summary>
    /// true hides the note; false fills in its text and resizes the background to fit the label
    /// before showing the panel.
    /// </summary>
    void Message(bool isVisable)
    {
        if (isVisable)
        {
            messagePanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lbl_tex_message.text = GameData.Language["Text_AllianceNotGold"];
            
            float x = 0.0f;
            Vector3 scale = new Vector3();
            // Background width is the label's width plus 60; for example, label scale x 200 with
            // relative size 1 gives 260.
            x = lbl_tex_message.gameObject.transform.localScale.x * lbl_tex_message.relativeSize.x + 60;
            scale = message_bk.gameObject.transform.localScale;
            scale = new Vector3(x, scale.y, scale.z);
            message_bk.gameObject.transform.localScale = scale;
            // The notice icon goes to the background's left edge plus 10; with width 260 at x 0
            // that is -120, and the label then goes to -90.
            x = -x / 2+message_bk.gameObject.transform.localPosition.x+10;
            scale = message_notice.gameObject.transform.localPosition;
            scale = new Vector3(x, scale.y, scale.z);
            message_notice.gameObject.transform.localPosition = scale;
            x = message_notice.gameObject.transform.localPosition.x + 30;//10 is messages box left-bottom is 0,0, and gold box center is 0,0; so move 10 for equalization, plus 20 is space.
            scale = lbl_tex_message.gameObject.transform.localPosition;
            scale = new Vector3(x, scale.y, scale.z);
            lbl_tex_message.gameObject.transform.localPosition = scale;
            messagePanel.gameObject.SetActiveRecursively(true);
        }
    }

    private void useItem_OnItemUseClick(object sender, UI_UseItem.ItemClickArgs e)
    {
        var win = sender as UI_UseItem;
        win.HideWindow();
        // Both the item window and this page close before the form opens.
        HideWindow();


        var uicreateAlliance = UIWindowManager.Singleton.GetUIWindow<UI_AllianceForm>() ??
                   UIWindowManager.Singleton.CreateWindow<UI_AllianceForm>();

        uicreateAlliance.ShowDialogWindow();
        // The form sends the used item's ID, so the alliance is created with that item.
        uicreateAlliance.ItemID = e.Data.Data.ItemID;
    }

    private void useItem_OnItemBuyClick(object sender, UI_UseItem.ItemClickArgs e)
    {
        // Buying goes through the session's market call; the item window stays open so the bought
        // item can then be used.
        GameData.GameLogic.mUser.mSession.BuyMarketItem(e.Data.Data.ItemID, e.Data);
    }

    private void useItem_OnClose(object sender, EventArgs e)
    {
        var win = sender as UI_UseItem;
        if (win == null) return;
        // All three handlers are removed so a closed, possibly reused item window no longer calls
        // into this page.
        win.OnClose -= useItem_OnClose;

        win.OnItemBuyClick -= useItem_OnItemBuyClick;

        win.OnItemUseClick -= useItem_OnItemUseClick;
    }

    #endregion


    #region Show and Hide event

    /// <summary>
    /// 隐藏窗口
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnShow()
    {
        base.OnShow();
        UpdateLanguage();
    }

    #endregion

    private string CostGold { get; set; }

    #region Language Update
    public override void UpdateLanguage()
	{
		base.UpdateLanguage();
		Description.text = GameData.Language["UI_ALLIANCE_FormAllianceDescription"];
		PageTitle.text = GameData.Language["UI_ALLIANCE_AllianceTitle"];
		
		RequirementTitle.text=GameData.Language["UI_ALLIANCE_Formation_requirement"];

		if(!string.IsNullOrEmpty(CostGold))
		{
			// CostGold must be an integer string; Convert.ToInt32 throws a FormatException
			// otherwise.
			int value = Convert.ToInt32(CostGold);
			Requirement.text=String.Format(Global_Func.FormatNumber(value));
			// Form is enabled only when gold is at least the cost; for example, cost 500 with 300
			// gold disables it and shows the note.
			var enabled = GameData.GameLogic.CurrentTerritory.mProtagonist.GetGold() >= value;
			Form.Enable(enabled);
            Message(enabled);
		}
		else
		{
			// An empty cost shows no requirement and leaves Form and the note as they were.
			Requirement.text=String.Empty;
		}
	}
	#endregion

   public override void OnShowEffectPlayOver()
   {
       base.OnShowEffectPlayOver();
       UpdateLanguage();
   }
}
