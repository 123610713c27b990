/*
 * Name-entry dialog. The text field backs Name, and the OK button is enabled only while Name is
 * non-empty; pressing it passes Name to the OK callback that the caller sets. Each update raises
 * the panel to y 200 while the text field reports an on-screen keyboard of non-zero height, and
 * lowers it back to 0 when the keyboard goes away. Hiding the dialog closes the keyboard and
 * releases the text field.
 */
using System;
using UnityEngine;

public class UI_Rename : UIGameWindow
{
    private bool isInputPos = false;
    protected UILabel lbl_name;
    protected UIImageButton ok;

    protected UnityEngine.Transform lbl_text_name_bk;

    protected AocGUIText mAocGUIText;
    
    public string Name
    {
        get
        {
            return mAocGUIText.mContent;
        }
        set
        {
            mAocGUIText.mContent = value;
        }
    }

    public System.Action<string> OK;

    public override void OnCreate()
    {
        UI_Extensions.LocalPositionZ(this.mNGUIPanel.transform, -200);
        this.DeleteAfterHideInSmallMemMode = true;
        base.OnCreate();

        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();
        Init_UI_Data();

        mAocGUIText.enabled = true;
    }

    /// <summary>
    /// Re-checked on every GUI pass, so the button follows the text as it is typed.
    /// </summary>
    public override void OnGUI()
    {
        base.OnGUI();
        if (Name == string.Empty)
        {
            UI_Extensions.Enable(ok, false);
        }
        else
        {
            UI_Extensions.Enable(ok, true);
        }
    }
  
    protected void Init_UI_Form()
    {
        lbl_name = GetChildComponent<UILabel>(@"lbl_name");
        ok = GetChildComponent<UIImageButton>(@"ok");

        mAocGUIText = GetChildComponent<AocGUIText>("lbl_text_name_bk");

        AddChildComponentMouseClick(@"close", OnClose);
        AddChildComponentMouseClick(@"ok", OnOk);
    }

    /// <summary>
    /// Records the new position so that OnUpdate moves the panel only when the keyboard state
    /// changes, then re-runs the text field's Setting.
    /// </summary>
    public void MoveToInputPos(bool bForward)
    {
        isInputPos = bForward;
        if (isInputPos)
        {
            UI_Extensions.LocalPositionY(mNGUIPanel.transform, 200);
        }
        else
        {
            UI_Extensions.LocalPositionY(this.mNGUIPanel.transform, 0);
        }

        this.mAocGUIText.Setting();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (mAocGUIText.GetKeyboardRect().height != 0)
        {
            if (!isInputPos)
            {
                MoveToInputPos(true);
            }
        }
        else
        {
            if (isInputPos)
            {
                MoveToInputPos(false);
            }
        }
    }


    protected void Init_UI_Data()
    {
        lbl_name.text = GameData.Language["Name"];
    }

    protected void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        this.HideWindow();
    }

    /// <summary>
    /// Does not hide the dialog; the OK callback decides what happens next.
    /// </summary>
    protected void OnOk(object obj, UIMouseClick.ClickArgs args)
    {
        if (OK != null)
        {
            OK(Name);
        }
    }

    public override void OnHide()
    {       
        mAocGUIText.HideKeyboard();
        mAocGUIText.Release();
    }
}
