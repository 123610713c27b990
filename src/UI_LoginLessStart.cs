/*
 * Start prompt with a play button and an account button. Each button runs a one-shot callback that
 * ShowMessageBox sets, then hides the window. The play button pulses in scale, and a memory
 * warning label shows only in small memory mode.
 */
using System;
using UnityEngine;

public class UI_LoginLessStart : UIGameWindow
{
    public System.Action<object> OK { get; set; }

    public System.Action<object> CANCEL { get; set; }
    GameObject mSmallMemoryWaringLabel;

    public UI_LoginLessStart() : base() { }

    public override void OnCreate()
    {
        mNGUIPanel.transform.ChangePositionZ(-100);
        base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
        Init_UI_Form();
    }
    public override void OnShow()
    {
        base.OnShow();

        if(AOCSettings.Singleton.IsSmallMemoryMode)
        {
            mSmallMemoryWaringLabel.active = true;
        }
        else
        {
            mSmallMemoryWaringLabel.active = false;
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Dialog mode is turned off on hide, guarded against a missing game state or controller.
        if (GameState.Instance != null && GameState.Instance.mUIHideController != null)
        {
            GameState.Instance.mUIHideController.SetDialogMode(false);
        }
    }

    protected void Init_UI_Form()
    {
        AddChildComponentMouseClick("btn_Play", OnOk);
        AddChildComponentMouseClick("btn_Account", OnCancel);

        GameObject playBtn = mUIObject.transform.FindChild("btn_Play").gameObject;
        mSmallMemoryWaringLabel = mUIObject.transform.Find("MemoryWarningLabel").gameObject;
        // The tween scales the play button back and forth between 1.0 and 1.1 every half second,
        // starting when the window is created.
        AocTweenScale tween = playBtn.AddComponent<AocTweenScale>();
        tween.duration = 0.5f;
        tween.from = new Vector3(1.0f, 1.0f, 1);
        tween.to = new Vector3(1.1f, 1.1f, 1);
        tween.style = AocTweenScale.Style.PingPong;
    }
    /// <summary>
    /// The callback is cleared after one call, so a second click only hides the window until
    /// ShowMessageBox sets a callback again.
    /// </summary>
    protected void OnOk(object obj, UIMouseClick.ClickArgs args)
    {
        if (null != OK)
        {
            OK(mUIObject);
            OK = null;
        }

        HideWindow();
    }

    protected void OnCancel(object obj, UIMouseClick.ClickArgs args)
    {
        if (null != CANCEL)
        {
            CANCEL(mUIObject);
            CANCEL = null;
        }

        HideWindow();
    }

    public void ShowMessageBox(System.Action<object> ok, System.Action<object> cancel)
    {
        OK = ok;
        CANCEL = cancel;
        ShowWindow();
    }
}
