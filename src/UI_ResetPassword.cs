using System;
using UnityEngine;

/// <summary>
/// Password reset from the login screen: the e-mail and verification code go to the web
/// service's user_resetpass. The window stays up with its field backgrounds off while the request
/// runs; LoginState.OnResetPasswordResult turns them back on and hides the window on success, or
/// sets ErrorMessage.
/// </summary>
public class UI_ResetPassword : UIGameWindow
{
    private AocGUIText mEmailTextInput;
    private AocGUIText mCodeTextInput;

    /// <summary>
    /// Background of the e-mail field.
    /// </summary>
    public UISprite sprite_resetemail;

    /// <summary>
    /// Background of the verification code field.
    /// </summary>
    public UISprite sprite_code;

    private UILabel lbl_title;
    private UILabel lbl_email;
    private UILabel lbl_code;
    private UILabel lbl_error;

    private string mErrorMessage = string.Empty;
    private string mCodeUuid = string.Empty;

    /// <summary>
    /// Called whenever the window hides, to go back to the window that opened it.
    /// </summary>
    public System.Action CloseEvent;

    public UI_ResetPassword() : base()
    {
    }

    /// <summary>
    /// The text under the fields; empty hides it.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            return mErrorMessage;
        }
        set
        {
            mErrorMessage = value ?? string.Empty;
            lbl_error.text = mErrorMessage;
            lbl_error.enabled = !string.IsNullOrEmpty(mErrorMessage);
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();

        mEmailTextInput = GetChildComponent<AocGUIText>("email");
        mCodeTextInput = GetChildComponent<AocGUIText>("code");
        sprite_resetemail = GetChildComponent<UISprite>("sprite_resetemail");
        sprite_code = GetChildComponent<UISprite>("sprite_code");

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_email = GetChildComponent<UILabel>("lbl_email");
        lbl_code = GetChildComponent<UILabel>("lbl_code");
        lbl_error = GetChildComponent<UILabel>("lbl_error");

        AddChildComponentMouseClick("btn_ok", OnOk);
        AddChildComponentMouseClick("close_btn", OnCloseBtn);

        ErrorMessage = string.Empty;
        UpdateLanguage();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_title.text = GameData.Language["TEXTID_LABEL_ResetPassword"];
        lbl_email.text = GameData.Language["TEXTID_LABEL_Email"];
        lbl_code.text = GameData.Language["TEXTID_LABEL_Code"];
    }

    public override void OnShow()
    {
        base.OnShow();

        // One id per showing of the window identifies the code typed in it.
        if (string.IsNullOrEmpty(mCodeUuid))
        {
            mCodeUuid = Guid.NewGuid().ToString();
        }

        mEmailTextInput.Setting();
        mCodeTextInput.Setting();
    }

    public override void OnHide()
    {
        base.OnHide();

        mEmailTextInput.HideKeyboard();
        mCodeTextInput.HideKeyboard();

        mEmailTextInput.Release();
        mCodeTextInput.Release();

        mCodeUuid = string.Empty;

        if (CloseEvent != null)
        {
            CloseEvent();
        }
    }

    void OnCloseBtn(object s, UIMouseClick.ClickArgs e)
    {
        ErrorMessage = string.Empty;
        HideWindow();
    }

    void OnOk(object s, UIMouseClick.ClickArgs e)
    {
        if (string.IsNullOrEmpty(mEmailTextInput.mContent) || string.IsNullOrEmpty(mCodeTextInput.mContent))
        {
            ErrorMessage = GameData.Language["TEXTID_LABEL_FieldRequired"];
            return;
        }

        string mail = mEmailTextInput.mContent;
        string code = mCodeTextInput.mContent;
        string codeuuid = mCodeUuid;

        ErrorMessage = string.Empty;
        sprite_resetemail.enabled = false;
        sprite_code.enabled = false;
        AOCApplication.Singleton.mLoadingUI.ShowWindow();

        GameData.GameLogic.Startup(AOCSettings.Singleton.urlWebService, result =>
        {
            // A failed ping is already reported by PlayerSession through LoginState.OnLoginFailed.
            if (result != AocCode.OK)
            {
                AOCApplication.Singleton.mLoadingUI.HideWindow();
                sprite_resetemail.enabled = true;
                sprite_code.enabled = true;
                return;
            }

            GameData.GameLogic.mUser.mSession.ResetPassword(mail, code, codeuuid);
        });
    }
}
