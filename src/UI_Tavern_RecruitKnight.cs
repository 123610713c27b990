/*
 * Confirmation dialog for recruiting one knight. The Knight setter writes to the avatar and
 * content label, so it must be used after OnCreate. OK passes the selected knight to the OK
 * callback, Cancel runs the Cancel callback, and both then hide the window. Each callback is
 * cleared after one call, so callers assign it again before each showing. OnShow sizes the panel's
 * collider to the screen.
 */
using UnityEngine;
using System;

class UI_Tavern_RecruitKnight : UIGameWindow
{
    private UILabel content;
    private UIImageButton btn_ok;
    private UIImageButton btn_cancel;
    private Data_Knight mSelectKnight;
    private KnightAvatar avatar = new KnightAvatar();
    public Action<Data_Knight> OK;
    public Action Cancel;

    public override void OnCreate()
    {
        this.ChangePositionZ(-100);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        avatar.OnCreate(mNGUIPanel.transform.FindChild("knight_avatar"));
        btn_ok = mNGUIPanel.transform.FindChild("TavernBtn_OK").GetComponent<UIImageButton>();
        btn_cancel = mNGUIPanel.transform.FindChild("btn_cancel").GetComponent<UIImageButton>();
        content = mNGUIPanel.transform.FindChild("content").GetComponent<UILabel>();

        btn_ok.MouseClick(OnOK);
        btn_cancel.MouseClick(OnCancel);
    }

    public override void OnShow()
    {
        base.OnShow();
        BoxCollider bc = mNGUIPanel.GetComponent<BoxCollider>();
        // The collider is resized on each showing to the current screen width and height, so it
        // spans the full screen area.
        bc.size = new Vector3(Screen.width, Screen.height);
    }

    public Data_Knight Knight
    {
        get
        {
            return mSelectKnight;
        }
        set
        {
            mSelectKnight = value;
            avatar.Knight = value;
            // For example, a pay of 500 gives "Recruit <name> for [cbfafa]500[-] Gold", with NGUI
            // colour markup around the amount.
            content.text = string.Format("Recruit {0} for [cbfafa]{1}[-] Gold", mSelectKnight.Name, mSelectKnight.Pay);
        }
    }

    private void OnOK(object sender, UIMouseClick.ClickArgs args)
    {
        if (OK != null)
        {
            OK(Knight);
            OK = null;
        }
        HideWindow();
    }

    private void OnCancel(object sender, UIMouseClick.ClickArgs args)
    {
        if (Cancel != null)
        {
            Cancel();
            Cancel = null;
        }
        HideWindow();
    }
}
