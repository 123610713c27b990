/*
 * A tip popup positioned next to a given UI object that shows one of three sections: a population
 * breakdown, a peace text, or a special resource's name and description. Callers use InitTips to
 * pass the target transform, the section type, the size and an optional key; it stores these in
 * the m* properties, works out the anchor point, pins the position tween and shows the window.
 * Init_UI_Form runs once from OnCreate to look up the widgets and make a press hide the tip.
 * Init_UI_Data runs from OnShow and reads the stored properties to size the background, fill the
 * chosen section and place the collider.
 */
using UnityEngine;

public class UI_PopupInformationTip : UIWindowNGUI
{
    //人口属性
     protected UILabel lbl_CurrentPopulation;//当前人口
     protected UILabel lbl_Idle;//空闲人口
     protected UILabel lbl_Worker;//劳动力
     protected UILabel lbl_PLimit;//人口上限

     protected UILabel lbl_CNum;//当前人口Data
     protected UILabel lbl_INum;//空闲人口Data
     protected UILabel lbl_WNum;//劳动力Data
     protected UILabel lbl_PNum;//人口上限Data

     protected UILabel lbl_content;

     protected UILabel lbl_SpecialName;//特殊资源名
     protected UILabel lbl_SpecialDescribe;//特殊资源属性

     protected UISlicedSprite windows_bk;

     /// <summary>
     /// The roots of the three sections; each Show* method activates one of them and deactivates
     /// the other two.
     /// </summary>
     protected Transform mPeaceTipsTrans;
     protected Transform mPopulationTipsTrans;
     protected Transform mSpecialResourcesTipsTrans;
     /// <summary>
     /// The properties below are written by InitTips and read by Init_UI_Data, so their values
     /// carry over from one showing of the tip to the next.
     /// </summary>
     protected Transform mTargetUIObject
     {
         get;
         set;
     }
     protected TipStatus mStatus
     {
         get;
         set;
     }
     protected float mWidth
     {
         get;
         set;
     }
     protected float mHeight
     {
         get;
         set;
     }
     /// <summary>
     /// Suffix for the language keys; only ShowSpecialResources reads it.
     /// </summary>
     protected string mKey
     {
         get;
         set;
     }

     /// <summary>
     /// The target's screen position, shifted by half the tip's width, half its height plus 10, and
     /// -10 in z.
     /// </summary>
     protected Vector3 mCenter
     {
         get;
         set;

     }

     public override void OnCreate()
     {
         base.OnCreate();
         Init_UI_Form();
     }

     public override void OnShow()
     {
         base.OnShow();
         Init_UI_Data();
     }

     public void InitTips(Transform trans, TipStatus type, float width, float height)
     {
         // Overload for sections that never read mKey, such as the population and peace tips.
         InitTips(trans, type, width, height, string.Empty);

     }
     public void InitTips(Transform trans, TipStatus type, float width, float height,string key)
     {
         mTargetUIObject = trans;
         mStatus = type;
         mWidth = width;
         mHeight = height;
         mKey = key;
         // For example, with a target at screen (100, 40) and a 230 by 95 tip, mCenter becomes
         // (215, 97.5, z-10).
         mCenter = UIToolkits.GetUIObjectScreenPos(mTargetUIObject);
         mCenter += new Vector3(mWidth / 2, mHeight / 2 + 10, -10);
         //动画效果
         AocTweenPosition actionPosition = mUIObject.gameObject.GetComponent<AocTweenPosition>();
         actionPosition.from = new Vector3(mCenter.x, -mCenter.y, mCenter.z);
         actionPosition.to = new Vector3(mCenter.x, -mCenter.y, mCenter.z);  
         // All properties are assigned before the window is shown, because Init_UI_Data in OnShow
         // reads them.
         ShowWindow();
        
     }

     protected void Init_UI_Form()
     {

         //人口属性
         lbl_CurrentPopulation = GetChildComponent<UILabel>("lbl_CurrentPopulation");
         lbl_Idle = GetChildComponent<UILabel>("lbl_Idle");
         lbl_Worker = GetChildComponent<UILabel>("lbl_Worker");
         lbl_PLimit = GetChildComponent<UILabel>("lbl_PLimit");

         lbl_CNum = GetChildComponent<UILabel>("lbl_CNum");
         lbl_INum = GetChildComponent<UILabel>("lbl_INum");
         lbl_WNum = GetChildComponent<UILabel>("lbl_WNum");
         lbl_PNum = GetChildComponent<UILabel>("lbl_PNum");

         lbl_content = GetChildComponent<UILabel>("lbl_content");

         lbl_SpecialName = GetChildComponent<UILabel>("lbl_SpecialName");
         lbl_SpecialDescribe = GetChildComponent<UILabel>("lbl_SpecialDescribe");

         windows_bk = GetChildComponent<UISlicedSprite>("windows_bk");

         mPeaceTipsTrans = UIToolkits.FindChild(mUIObject.transform, "PeaceTips");
         mPopulationTipsTrans = UIToolkits.FindChild(mUIObject.transform, "PopulationTips");
         mSpecialResourcesTipsTrans = UIToolkits.FindChild(mUIObject.transform, "SpecialResourcesTips");

         // A press registered on the window's root object hides the tip.
         UIToolkits.AddChildComponentMousePress(mUIObject.gameObject, delegate(object o, UIMousePress.ClickArgs b)
         {
             HideWindow();
         });
         
     }

     protected void Init_UI_Data()
     {
         // The background is scaled to the requested width and height, with a z scale of 0.
         windows_bk.transform.localScale = new Vector3(mWidth, mHeight, 0);

         // There is no default case, so any other status leaves all three sections exactly as they
         // were.
         switch (mStatus)
         {
             case TipStatus.Populatuion:

                 ShowPopulationTip();

                 break;
             case TipStatus.Peace:
                 ShowPeaceTip();
                 break;
             case TipStatus.SpecialResources:
                 ShowSpecialResources();
                 break;
         }

         // The collider centre is the tip centre measured from the middle of the screen, with x
         // mirrored. For example, on a 960 by 640 screen with mCenter (400, 300), x = 480 − 400 =
         // 80, y = 300 − 320 = −20 and z = −4.
         var mCenter_new = new Vector3();
         mCenter_new.y =  mCenter.y - Screen.height / 2;
         mCenter_new.x =   Screen.width / 2 -mCenter.x ;
         mCenter_new.z = -4;
         BoxCollider mPopupCollider = mUIObject.gameObject.GetComponent<BoxCollider>();
         mPopupCollider.center = mCenter_new;
     }
     protected void ShowPopulationTip()
     {
         mPopulationTipsTrans.gameObject.SetActiveRecursively(true);
         mPeaceTipsTrans.gameObject.SetActiveRecursively(false);
         mSpecialResourcesTipsTrans.gameObject.SetActiveRecursively(false);

             var totalPopulation = GameData.Instance.mProtagonist.GetPopulation();
             var WorkPopulation = GameData.Instance.mProtagonist.mData.UsedPopulation;
             // The worker count is capped at the total so that the idle count cannot go below
             // zero. For example, with a total of 50 and 60 in use, workers become 50 and idle
             // becomes 0.
             if (WorkPopulation > totalPopulation)
             {
                 WorkPopulation = totalPopulation;
             }
             var IdlePopulation = totalPopulation - WorkPopulation;
             // Each caption is the localized text followed by a colon.
             lbl_CurrentPopulation.text = string.Format("{0}{1}", GameData.Language["TEXTID_CurrentPopulation"], ":");
             lbl_Idle.text = string.Format("{0}{1}", GameData.Language["TEXTID_IdlePopulation"], ":");
             lbl_Worker.text = string.Format("{0}{1}", GameData.Language["TEXTID_LaborForce"], ":");
             lbl_PLimit.text = string.Format("{0}{1}", GameData.Language["TEXTID_PopulationLimit"], ":");
             // The N0 format adds group separators and no decimals, so 12345 shows as "12,345" in
             // cultures that group with commas.
             lbl_CNum.text = string.Format("{0:N0}", totalPopulation);
             lbl_INum.text = string.Format("{0:N0}", IdlePopulation);
             lbl_WNum.text = string.Format("{0:N0}", WorkPopulation);
             lbl_PNum.text = string.Format("{0:N0}", GameData.Instance.mProtagonist.mData.MaxLimitPopulation);
        
     }

     protected void ShowPeaceTip()
     {
         mPopulationTipsTrans.gameObject.SetActiveRecursively(false);
         mPeaceTipsTrans.gameObject.SetActiveRecursively(true);
         mSpecialResourcesTipsTrans.gameObject.SetActiveRecursively(false);
         lbl_content.text = GameData.Language["UI_PeaceTips_Content"];
      
     }

     protected void ShowSpecialResources()
     {
         mPopulationTipsTrans.gameObject.SetActiveRecursively(false);
         mPeaceTipsTrans.gameObject.SetActiveRecursively(false);
         mSpecialResourcesTipsTrans.gameObject.SetActiveRecursively(true);

         // The language keys are built from mKey; for example, key "7" looks up
         // "ITEM_LANGUAGE_NAME_7" and "ITEM_LANGUAGE_DESCRIPTION_7".
         lbl_SpecialName.text = GameData.Language[string.Format("ITEM_LANGUAGE_NAME_{0}", mKey)];
         lbl_SpecialDescribe.text = GameData.Language[string.Format("ITEM_LANGUAGE_DESCRIPTION_{0}", mKey)];
     }
}
