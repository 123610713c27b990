/*
 * Login window that checks the account and password fields, starts the game logic against the web
 * service, and authenticates once startup succeeds. On show it fills the fields from stored
 * preferences, and on hide it releases the text inputs. It hands off to the create account and
 * reset password windows, which show it again through their CloseEvent. A close button appears
 * only when bNeedReturn is set, and it then returns to the first time dialog.
 */
using System;
using UnityEngine;

public class UI_Login : UIGameWindow
{
    /// <summary>
    /// Controls both whether the close button is shown and whether OnCloseBtn does anything.
    /// </summary>
    public bool bNeedReturn = false;
    private UnityEngine.GameObject closeBtnObject;

    UICheckbox remember_password;

    private AocGUIText mAccountTextInput;

    private AocGUIText mPasswordTextInput;

    Transform error_tips;


    string tips;

    public UI_Login() : base()
    {
	}

    public override void OnCreate()
    {
        base.OnCreate();

		DeleteAfterHideInSmallMemMode = true;

        AddChildComponentMouseClick("btn_login", OnLogin);
        AddChildComponentMouseClick("btn_create_account", OnRegister);
        AddChildComponentMouseClick("btn_retrieve_account", OnResetPassword);
        AddChildComponentMouseClick("close_btn", OnCloseBtn);

        remember_password = this.GetChildComponent<UICheckbox>("remember_password");
        closeBtnObject = mUIObject.transform.FindChild("close_btn").gameObject;

        mAccountTextInput = this.GetChildComponent<AocGUIText>("account");
        mPasswordTextInput = this.GetChildComponent<AocGUIText>("password");

        error_tips = mUIObject.transform.FindChild("error_tips");

        // Starting with an empty key hides the tip background and label.
        ErrorTips = string.Empty;
    }

    /// <summary>
    /// Also destroys the create account and reset password windows if either exists.
    /// </summary>
    public override void OnDestory()
    {
        var create = UIWindowManager.Singleton.GetUIWindow<UI_CreateAccount>();
        if (null != create)
        {
            UIWindowManager.Singleton.DestroyWindow(create);
        }
        var reset = UIWindowManager.Singleton.GetUIWindow<UI_ResetPassword>();
        if (null != reset)
        {
            UIWindowManager.Singleton.DestroyWindow(reset);
        }
    }

    /// <summary>
    /// Holds a language key. A non-empty key shows the tip with its localized text, and an empty
    /// one hides the tip.
    /// </summary>
    string ErrorTips
    {
        get
        {
            return tips;
        }

        set
        {
            tips = value;
            var act = !string.IsNullOrEmpty(tips);
            UISlicedSprite sp = UIToolkits.GetChildComponent<UISlicedSprite>(error_tips, "Background");
            UILabel lab = UIToolkits.GetChildComponent<UILabel>(error_tips, "Label");
            if (null != sp && null != lab)
            {
                sp.enabled = act;
                lab.enabled = act;
                lab.text = GameData.Language[tips];
            }
            else
            {
                sp.enabled = false;
                lab.enabled = false;
            }
        }
    }

    /// <summary>
    /// Moves the tip to the given local position. OnLogin passes a y of 98 for an empty account and
    /// 58 for an empty password.
    /// </summary>
    void ShowTips(string str, int x, int y)
    {
        ErrorTips = str;
        var pos = error_tips.localPosition;
        pos.x = x;
        pos.y = y;
        error_tips.localPosition = pos;
    }

    void OnCloseBtn(object s, UIMouseClick.ClickArgs e)
    {
        if(!bNeedReturn)
        {
            return;
        }

        HideWindow();

        LoginState.Instance.ShowFirstTimeDialog();
    }

    /// <summary>
    /// The account is checked before the password, so only the first empty field gets a tip. acc
    /// and pwd are copied before Startup, so the callback authenticates with the values entered at
    /// click time, and only on AocCode.SUCCEED. The remember flag is saved and the window hidden at
    /// once, without waiting for the callback.
    /// </summary>
    void OnLogin(object s, UIMouseClick.ClickArgs e)
    {
        if (string.IsNullOrEmpty(mAccountTextInput.mContent))
        {
            ShowTips("TEXTID_LABEL_FieldRequired", 200, 98);
            return;
        }

        if (string.IsNullOrEmpty(mPasswordTextInput.mContent))
        {
            ShowTips("TEXTID_LABEL_FieldRequired", 200, 58);
            return;
        }

        String acc = mAccountTextInput.mContent;
        String pwd = mPasswordTextInput.mContent;
        GameData.GameLogic.Startup(AOCSettings.Singleton.urlWebService, code =>
        {
            if (code != AocCode.SUCCEED)
            {
                return;
            }

            GameData.GameLogic.mUser.mSession.Auth(acc, pwd);
        });

        PlayerPrefs.SetInt("RememberPassword", remember_password.isChecked ? 1 : 0);

        HideWindow();
    }

    public override void OnGUI()
    {
        UIDrawer.Singleton.DrawText("version", 900, 700, Version.Text);
    }

    public override void OnShow()
    {
        base.OnShow();

        // The fields are cleared first and then refilled from stored id and pwd values only when
        // those are non-empty.
        mAccountTextInput.mContent = string.Empty;
        mPasswordTextInput.mContent = string.Empty;

        // Any stored value other than 0 counts as checked.
        remember_password.startsChecked = (PlayerPrefs.GetInt("RememberPassword") == 0 ? false : true);
        if (!String.IsNullOrEmpty(PlayerPrefs.GetString("id")))
        {
            mAccountTextInput.mContent = PlayerPrefs.GetString("id");
        }
        if (!String.IsNullOrEmpty(PlayerPrefs.GetString("pwd")))
        {
            mPasswordTextInput.mContent = PlayerPrefs.GetString("pwd");
        }

        // Shown only when bNeedReturn is true, which matches the check in OnCloseBtn.
        closeBtnObject.SetActiveRecursively(bNeedReturn);

        mAccountTextInput.Setting();
        mPasswordTextInput.Setting();
    }

    public override void OnHide()
    {
        base.OnHide();

        // Keyboards are hidden before the inputs are released.
        mAccountTextInput.HideKeyboard();
        mPasswordTextInput.HideKeyboard();

        mAccountTextInput.Release();
        mPasswordTextInput.Release();
    }

    /// <summary>
    /// Reuses an open create account window or creates one, and sets its CloseEvent to show this
    /// window again. This window hides before the other one shows; OnResetPassword follows the same
    /// steps.
    /// </summary>
    void OnRegister(object s, UIMouseClick.ClickArgs e)
    {
        var inst = UIWindowManager.Singleton.GetUIWindow<UI_CreateAccount>();
        if (null == inst)
        {
            inst = UIWindowManager.Singleton.CreateWindow<UI_CreateAccount>();
        }

        inst.CloseEvent = delegate ()
        {
            ShowWindow();
        };

        HideWindow();
        inst.ShowWindow();
    }

    void OnResetPassword(object s, UIMouseClick.ClickArgs e)
    {
        var inst = UIWindowManager.Singleton.GetUIWindow<UI_ResetPassword>();
        if (null == inst)
        {
            inst = UIWindowManager.Singleton.CreateWindow<UI_ResetPassword>();
        }

        inst.CloseEvent = delegate ()
        {
            ShowWindow();
        };

        HideWindow();
        inst.ShowWindow();
    }
}
