using System;
using UnityEngine;

/// <summary>
/// Edits your own name and portrait. The arrows step through the portraits; OK sends the name
/// and the portrait that changed through GameUser, which redraws the player windows once the web
/// service accepts them.
/// </summary>
public class UI_ProfileEditer : UIGameWindow
{
    /// <summary>
    /// Portraits are numbered 1 to this, as the sprites Avatar_01, Avatar_02, ...
    /// </summary>
    private const int ImageCount = 12;

    private UILabel lbl_title;
    private UILabel lbl_name;
    private UISprite avatar;
    private UIImageButton ok;
    private AocGUIText mNameTextInput;

    private int mImage = 1;

    public UI_ProfileEditer() : base()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_name = GetChildComponent<UILabel>("lbl_name");
        avatar = GetChildComponent<UISprite>("avatar");
        ok = GetChildComponent<UIImageButton>("ok");
        mNameTextInput = GetChildComponent<AocGUIText>("lbl_text_name_bk");

        AddChildComponentMouseClick("close", OnClose);
        AddChildComponentMouseClick("ok", OnOk);
        AddChildComponentMouseClick("btn_left", OnLeft);
        AddChildComponentMouseClick("btn_right", OnRight);
    }

    public override void OnShow()
    {
        base.OnShow();

        lbl_title.text = GameData.Language["TEXTID_LABEL_EditProfile"];
        lbl_name.text = GameData.Language["Name"];

        mNameTextInput.mContent = GameData.GameLogic.mUser.mSession.mUserName;
        int image;
        mImage = int.TryParse(GameData.GameLogic.mUser.mSession.mUserImage, out image) && image > 0 ? image : 1;
        ShowImage();

        mNameTextInput.enabled = true;
        mNameTextInput.Setting();
    }

    public override void OnHide()
    {
        base.OnHide();

        mNameTextInput.HideKeyboard();
        mNameTextInput.Release();
    }

    public override void OnGUI()
    {
        base.OnGUI();
        // The typed name is read again on every GUI pass.
        setbuttonstatus();
    }

    /// <summary>
    /// OK is enabled while the name is not empty and the name or the portrait differs from the
    /// current one.
    /// </summary>
    public void setbuttonstatus()
    {
        PlayerSession session = GameData.GameLogic.mUser.mSession;
        string name = mNameTextInput.mContent;
        bool changed = name != session.mUserName || string.Format("{0:D2}", mImage) != session.mUserImage;
        UI_Extensions.Enable(ok, !string.IsNullOrEmpty(name) && changed);
    }

    private void ShowImage()
    {
        avatar.spriteName = string.Format("Avatar_{0:D2}", mImage);
        setbuttonstatus();
    }

    private void OnLeft(object sender, UIMouseClick.ClickArgs args)
    {
        mImage = mImage > 1 ? mImage - 1 : ImageCount;
        ShowImage();
    }

    private void OnRight(object sender, UIMouseClick.ClickArgs args)
    {
        mImage = mImage < ImageCount ? mImage + 1 : 1;
        ShowImage();
    }

    private void OnClose(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    private void OnOk(object sender, UIMouseClick.ClickArgs args)
    {
        GameUser user = GameData.GameLogic.mUser;
        string name = mNameTextInput.mContent;

        if (name != user.mSession.mUserName)
        {
            if (!Global_Func.IsPermitName(name))
            {
                TUI.MsgBottom(GameData.Language["RenameTips"]);
                return;
            }
            user.ModifyUserName(name);
        }

        if (string.Format("{0:D2}", mImage) != user.mSession.mUserImage)
        {
            user.ModifyUserImage(mImage);
        }

        HideWindow();
    }
}
