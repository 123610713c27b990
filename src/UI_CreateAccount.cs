using System;
using UnityEngine;

/// <summary>
/// Account registration from the login screen: e-mail, player name, password and verification
/// code go to the web service's user_reg; LoginState.OnRegisterResult shows the window again with
/// ErrorMessage when the registration fails.
/// </summary>
public class UI_CreateAccount : UIGameWindow
{
    private AocGUIText mEmailTextInput;
    private AocGUIText mAccountTextInput;
    private AocGUIText mPasswordTextInput;
    private AocGUIText mCodeTextInput;

    private UILabel lbl_title;
    private UILabel lbl_email;
    private UILabel lbl_account;
    private UILabel lbl_password;
    private UILabel lbl_code;
    private UILabel lbl_error;

    private string mErrorMessage = string.Empty;

    /// <summary>
    /// Called when the player closes the window, to go back to the window that opened it.
    /// </summary>
    public System.Action CloseEvent;

    public UI_CreateAccount() : base()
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
        mAccountTextInput = GetChildComponent<AocGUIText>("account");
        mPasswordTextInput = GetChildComponent<AocGUIText>("password");
        mCodeTextInput = GetChildComponent<AocGUIText>("code");

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_email = GetChildComponent<UILabel>("lbl_email");
        lbl_account = GetChildComponent<UILabel>("lbl_account");
        lbl_password = GetChildComponent<UILabel>("lbl_password");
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

        lbl_title.text = GameData.Language["TEXTID_LABEL_CreateAccount"];
        lbl_email.text = GameData.Language["TEXTID_LABEL_Email"];
        lbl_account.text = GameData.Language["Name"];
        lbl_password.text = GameData.Language["TEXTID_LABEL_Password"];
        lbl_code.text = GameData.Language["TEXTID_LABEL_Code"];
    }

    public override void OnShow()
    {
        base.OnShow();

        // The typed values stay, so a failed registration can be corrected and sent again.
        mEmailTextInput.Setting();
        mAccountTextInput.Setting();
        mPasswordTextInput.Setting();
        mCodeTextInput.Setting();
    }

    public override void OnHide()
    {
        base.OnHide();

        mEmailTextInput.HideKeyboard();
        mAccountTextInput.HideKeyboard();
        mPasswordTextInput.HideKeyboard();
        mCodeTextInput.HideKeyboard();

        mEmailTextInput.Release();
        mAccountTextInput.Release();
        mPasswordTextInput.Release();
        mCodeTextInput.Release();
    }

    void OnCloseBtn(object s, UIMouseClick.ClickArgs e)
    {
        ErrorMessage = string.Empty;
        HideWindow();

        if (CloseEvent != null)
        {
            CloseEvent();
        }
    }

    void OnOk(object s, UIMouseClick.ClickArgs e)
    {
        if (string.IsNullOrEmpty(mEmailTextInput.mContent)
            || string.IsNullOrEmpty(mAccountTextInput.mContent)
            || string.IsNullOrEmpty(mPasswordTextInput.mContent)
            || string.IsNullOrEmpty(mCodeTextInput.mContent))
        {
            ErrorMessage = GameData.Language["TEXTID_LABEL_FieldRequired"];
            return;
        }

        if (!Global_Func.IsPermitName(mAccountTextInput.mContent))
        {
            ErrorMessage = GameData.Language["RenameTips"];
            return;
        }

        SignUpAccountData data = new SignUpAccountData();
        data.email = mEmailTextInput.mContent;
        data.account = mAccountTextInput.mContent;
        data.password = mPasswordTextInput.mContent;
        data.code = mCodeTextInput.mContent;
        data.codeuuid = Guid.NewGuid().ToString();

        ErrorMessage = string.Empty;
        // Hidden while the request runs; LoginState shows it again when the registration fails.
        HideWindow();

        // PlayerSession.OnRegisterResult ends this loading tip.
        GameData.Loading.StartLoad("Please be patient while loading...");
        GameData.GameLogic.Startup(AOCSettings.Singleton.urlWebService, code =>
        {
            // A failed ping is already reported by PlayerSession through LoginState.OnLoginFailed.
            if (code != AocCode.OK)
            {
                GameData.Loading.EndLoad();
                return;
            }

            GameData.GameLogic.mUser.mSession.Register(data);
        });
    }
}
