/*
 * A dialog for an incoming friend request. The caller fills Title, Image and Content and sets the
 * OK and CANCEL callbacks. Controls are looked up and click handlers wired once in OnCreate. Each
 * show turns on dialog mode and relabels the buttons, and each hide turns dialog mode off. Either
 * button hides the window, runs its callback at most once, and then destroys the window.
 */
using System;
using UnityEngine;

public class UI_AddFriendRequest : UIGameWindow
{
    protected UIImageButton btn_accept;
    protected UIImageButton btn_reject;

    protected UIFilledTexture prc_profile;
    protected UILabel lbl_content;
    protected UILabel lbl_title;

    protected int mID;

    /// <summary>
    /// Hides the base member of the same name and reads or writes the title label. The label is
    /// only assigned in OnCreate, so these properties need the window to be created first.
    /// </summary>
    public new string Title
    {
        get
        {
            return this.lbl_title.text;
        }
        set
        {
            this.lbl_title.text = value;
        }
    }
    public string Image
    {
        get
        {
            return this.prc_profile.spriteName;
        }
        set
        {
            this.prc_profile.spriteName = value;
        }
    }
    public string Content
    {
        get
        {
            return this.lbl_content.text;
        }
        set
        {
            this.lbl_content.text = value;
        }
    }

    /// <summary>
    /// Callbacks for accept and reject. Either may be null, in which case the button just closes
    /// the dialog.
    /// </summary>
    public System.Action OK;
    public System.Action CANCEL;

    public override void OnCreate()
    {
        base.OnCreate();

        this.DeleteAfterHideInSmallMemMode = true;

        Init_UI_Form();
    }

    public override void OnShow()
    {
        base.OnShow();
        // Paired with the SetDialogMode(false) in OnHide, so dialog mode lasts exactly as long as
        // the window is shown.
        GameState.Instance.mUIHideController.SetDialogMode(true);
        Init_UI_Data();
    }

    public override void OnHide()
    {
        base.OnHide();
        GameState.Instance.mUIHideController.SetDialogMode(false);
    }

    //初始化显示界面
    protected void Init_UI_Form()
    {
        lbl_content = GetChildComponent<UILabel>("lbl_content");
        lbl_title = GetChildComponent<UILabel>("lbl_title");
        prc_profile = GetChildComponent<UIFilledTexture>("prc_profile");
        btn_accept = GetChildComponent<UIImageButton>("btn_accept");
        btn_reject = GetChildComponent<UIImageButton>("btn_reject");

        this.AddChildComponentMouseClick("btn_accept", this.OnOK);
        this.AddChildComponentMouseClick("btn_reject", this.OnCancel);
    }

    protected void Init_UI_Data()
    {
        // Labels are set on every show, not in OnCreate, so they follow the current language.
        btn_accept.Text(string.Format("{0}", GameData.Language["TEXTID_BUTTON_Accept"]));
        btn_reject.Text(string.Format("{0}", GameData.Language["TEXTID_BUTTON_Reject"]));
    }
    //确定界面按钮-同意
    protected void OnOK(object obj, UIMouseClick.ClickArgs args)
    {
        // The window is hidden before the callback runs. The callback is cleared after it runs so
        // a second click cannot fire it again, and the window is destroyed last.
        HideWindow();
        if (OK != null)
        {
            OK();
            OK = null;
        }
        UIWindowManager.Singleton.DestroyWindow(this);
    }
    //取消界面按钮-拒绝
    protected void OnCancel(object obj, UIMouseClick.ClickArgs args)
    {
        // Mirrors OnOK for the reject button and leaves OK untouched.
        HideWindow();
        if (CANCEL != null)
        {
            CANCEL();
            CANCEL = null;
        }
        UIWindowManager.Singleton.DestroyWindow(this);
    }
}
