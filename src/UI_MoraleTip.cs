/*
 * Shows a morale tip whose label is refilled from the language table on every show.
 */
using UnityEngine;


/// <summary>
/// 部队士气面板。 
/// </summary>
public class UI_MoraleTip : UIWindowNGUI
{

    #region Fields

    protected UILabel lbl_content;

    protected UISlicedSprite windows_bk;

    #endregion


    #region UI Method

    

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


    #endregion

    #region My Method

    
    protected void Init_UI_Form()
    {
        lbl_content = this.GetChildComponent<UILabel>("lbl_content");

        windows_bk = this.GetChildComponent<UISlicedSprite>("windows_bk");

        // A click anywhere on the panel closes the tip.
        mNGUIPanel.MouseClick((object sender,UIMouseClick.ClickArgs arg)=>
            {
                HideWindow();
            });
    }

    protected void Init_UI_Data()
    {
        // Reloaded on each show, so the current language is used.
        lbl_content.text = GameData.Language["TEXTID_MoraleContent"];
    }

   
    #endregion      
}
