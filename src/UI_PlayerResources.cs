/////////////////////////////////////////////////////////////////////
///	File:	UI_PlayerResources.cs
///Date:	2012年06月21日 16:25:09
///	Desc:	此UI窗口的派生类

/////////////////////////////////////////////////////////////////////
using System.IO;
using UnityEngine;

public class UI_PlayerResources : UIGameWindow
{
    /// <summary>
    /// The three icons and three labels are looked up by name in OnCreate, and OnUpdate and
    /// SetUILanguage use them without null checks, so the panel must contain children with exactly
    /// these names.
    /// </summary>
    UISprite Icon_Crown;
    UISprite icon_heart;
    UISprite icon_population;
    UILabel lbl_money;
    UILabel lbl_morale;
    UILabel lbl_population;

	public override void OnCreate()
    {
        base.OnCreate();


        Icon_Crown = mNGUIPanel.transform.FindChild<UISprite>("Icon_Crown");
        icon_heart = mNGUIPanel.transform.FindChild<UISprite>("icon_heart");
        icon_population = mNGUIPanel.transform.FindChild<UISprite>("icon_population");
        lbl_money = mNGUIPanel.transform.FindChild<UILabel>("lbl_money");
        lbl_morale = mNGUIPanel.transform.FindChild<UILabel>("lbl_morale");
        lbl_population = mNGUIPanel.transform.FindChild<UILabel>("lbl_population");

        // Each icon opens its own window when clicked: the crown opens the payment dialog, the
        // population icon toggles the population tip, and the heart toggles the morale tip.
        Icon_Crown.MouseClick(delegate
        {
            OnShowCrowBuy();
        });
        icon_population.MouseClick(delegate
        {
            OnShowPopulation();
        });
        icon_heart.MouseClick(delegate
        {
            OnShowMorale();
        });
    }

    /// <summary>
    /// 打开王冠购买界面
    /// </summary>
    void OnShowCrowBuy()
    {   
        // Other popups are closed first. The payment window is then reused if it already exists or
        // created if it does not, and both branches end by showing it as a dialog.
        GameState.Instance.CloseAllPopupWindow();
        var wnd = UIWindowManager.Singleton.GetUIWindow<UI_Payment>();
        if (wnd == null)
        {
            wnd = UIWindowManager.Singleton.CreateWindow<UI_Payment>();
            wnd.ShowDialogWindow();
        }
        else
        {
            wnd.ShowDialogWindow();
        }
    }

    /// <summary>
    /// 打开士气提示界面
    /// </summary>
    void OnShowMorale()
    {
        // The morale tip toggles: a click shows it if it is hidden and hides it if it is visible.
        var wnd = UIWindowManager.Singleton.CreateWindow<UI_MoraleTip>(UIWindowManager.Anchor.TopLeft);
        if (!wnd.IsVisible)
            wnd.ShowWindow();
        else
            wnd.HideWindow();
    }

    /// <summary>
    /// 打开人口提示界面
    /// </summary>
    void OnShowPopulation()
    {
        // The tip is 230 wide and 95 high and is anchored to the population icon. InitTips shows
        // the window itself, so only the hide branch calls a window method directly.
        var wnd = UIWindowManager.Singleton.CreateWindow<UI_PopupInformationTip>(UIWindowManager.Anchor.TopLeft);
        if (!wnd.IsVisible)
            wnd.InitTips(icon_population.transform, TipStatus.Populatuion, 230, 95);
        else
            wnd.HideWindow();
    }

    public Vector3 GetPopulationLocalPosition()
    {
        return icon_population.transform.localPosition;
    }

   /// <summary>
   /// Returns the scale tween on the population icon without starting it, so the caller must play
   /// it.
   /// </summary>
   public AocTweenScale  PlayIconAnime()
    {
        var Scale = icon_population.GetComponent<AocTweenScale>();
        return Scale;
    }

   /// <summary>
   /// Time.time of the last refresh, used to limit OnUpdate to about one refresh per second. For
   /// example, at Time.time 3.2 with LastUpTime 2.0, 3.2 &gt; 3.0, so the panel refreshes and
   /// stores 3.2, and the next refresh comes after 4.2.
   /// </summary>
   float LastUpTime= 0f;
   public override void OnUpdate()
   {
       if (Time.time > LastUpTime + 1)
       {
           LastUpTime = Time.time;
           // In viewer mode all six widgets are deactivated and the method returns before any text
           // is written. Otherwise they are reactivated on every refresh.
           if (GameData.GameLogic.IsViewerMode)
           {
                lbl_money.gameObject.SetActiveRecursively(false);
                lbl_morale.gameObject.SetActiveRecursively(false);
                lbl_population.gameObject.SetActiveRecursively(false);
                icon_population.gameObject.SetActiveRecursively(false);
                icon_heart.gameObject.SetActiveRecursively(false);
                Icon_Crown.gameObject.SetActiveRecursively(false);
               return;
           }
           else
           {
               lbl_money.gameObject.SetActiveRecursively(true);
               lbl_morale.gameObject.SetActiveRecursively(true);
               lbl_population.gameObject.SetActiveRecursively(true);
               icon_population.gameObject.SetActiveRecursively(true);
               icon_heart.gameObject.SetActiveRecursively(true);
               Icon_Crown.gameObject.SetActiveRecursively(true);
           }
           // Population and morale come from the protagonist and money from the user session, and
           // each is passed through Global_Func.FormatNumber.
           lbl_population.text = Global_Func.FormatNumber(GameData.Instance.mProtagonist.GetPopulation());
           lbl_morale.text = Global_Func.FormatNumber(GameData.Instance.mProtagonist.mData.Morale);
           lbl_money.text = Global_Func.FormatNumber(GameData.GameLogic.mUser.mSession.mMoney);
           // Layout is redone after the texts change, because each label's right edge, and so the
           // position of everything after it, depends on its text.
           SetUILanguage();
       }
   }

   /// <summary>
   /// Besides the per-second refresh, the layout is also redone when UI data is refreshed and when
   /// the window is shown.
   /// </summary>
   public override void UpdateUIData()
   {
       base.UpdateUIData();
       SetUILanguage();
   }

   /// <summary>
   /// 设置界面布局
   /// </summary>
   void SetUILanguage()
   {
       // Widgets are laid out left to right, each placed from the Right() of the one before it: a
       // gap of 5 after an icon and 15 after a label. For example, if the population icon's right
       // edge is at 40, the population label starts at 45. The lines must stay in this order,
       // because each one reads a position set by the line above it.
       lbl_population.Left(icon_population.Right() + 5);
       icon_heart.Left(lbl_population.Right() + 15);
       lbl_morale.Left(icon_heart.Right() + 5);
       Icon_Crown.Left(lbl_morale.Right() + 15);
       lbl_money.Left(Icon_Crown.Right() + 5);
   }

    public override void OnShow()
    {
        base.OnShow();
        SetUILanguage();
    }
}
