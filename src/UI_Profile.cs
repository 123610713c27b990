/*
 * Shows the name, portrait, prestige and prestige rank of the player whose number is in ID. It
 * also picks which buttons appear, depending on whether ID is the user, a friend or neither.
 * OnShow sets the captions first; UpdateUIData then reads the user's own session for the user's
 * profile, or GameUser's per-player lookups for anyone else. Edit opens the profile editor over
 * this window. Message opens a compose form addressed to ID under the shown name. Add friend
 * passes ID to the session.
 */
using System;
using UnityEngine;

/// <summary>
/// A player's profile: portrait, name, prestige and prestige rank. Set ID before showing. Your own
/// profile offers the editor; another player's offers a message and, for a non-friend, a friend
/// request. Details not cached yet are fetched by GameUser and drawn by the next UpdateUIData.
/// </summary>
public class UI_Profile : UIGameWindow
{
    private UILabel lbl_title;
    private UILabel lbl_name;
    private UILabel lbl_prestige;
    private UILabel lbl_prestige_data;
    private UILabel lbl_rank;
    private UILabel lbl_rank_data;
    private UISprite avatar;
    private UIImageButton btn_edit;
    private UIImageButton btn_message;
    private UIImageButton btn_addfriend;

    /// <summary>
    /// This holds only until UpdateUIData runs, which sets it again on every call from ID and the
    /// friend list.
    /// </summary>
    private Enum_ProfileStatus mStatus = Enum_ProfileStatus.Public;

    /// <summary>
    /// The player shown.
    /// </summary>
    public int ID { get; set; }

    public UI_Profile() : base()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_name = GetChildComponent<UILabel>("lbl_name");
        lbl_prestige = GetChildComponent<UILabel>("lbl_prestige");
        lbl_prestige_data = GetChildComponent<UILabel>("lbl_prestige_data");
        lbl_rank = GetChildComponent<UILabel>("lbl_rank");
        lbl_rank_data = GetChildComponent<UILabel>("lbl_rank_data");
        avatar = GetChildComponent<UISprite>("avatar");
        btn_edit = GetChildComponent<UIImageButton>("btn_edit");
        btn_message = GetChildComponent<UIImageButton>("btn_message");
        btn_addfriend = GetChildComponent<UIImageButton>("btn_addfriend");

        AddChildComponentMouseClick("close", OnClose);
        AddChildComponentMouseClick("btn_edit", OnEdit);
        AddChildComponentMouseClick("btn_message", OnMessage);
        AddChildComponentMouseClick("btn_addfriend", OnAddFriend);
    }

    public override void OnShow()
    {
        base.OnShow();

        UpdateLanguage();
        UpdateUIData();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_title.text = GameData.Language["TEXTID_LABEL_Profile"];
        lbl_prestige.text = GameData.Language["TEXTID_LABEL_Prestige"];
        lbl_rank.text = GameData.Language["TEXTID_LABEL_Rank"];
        // Text writes into the label under each button, not into the button itself.
        btn_edit.Text(GameData.Language["TEXTID_BUTTON_Edit"]);
        btn_message.Text(GameData.Language["TEXTID_BUTTON_Message"]);
        btn_addfriend.Text(GameData.Language["TEXTID_BUTTON_AddFriend"]);
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        GameUser user = GameData.GameLogic.mUser;
        string image;

        // Your own name and portrait come from your session rather than the player lookups, so
        // they show your latest values.
        if (ID == user.mPlayer)
        {
            mStatus = Enum_ProfileStatus.Mine;
            lbl_name.text = user.mSession.mUserName;
            image = user.mSession.mUserImage;
        }
        else
        {
            // A player who is not yours is a Friends profile when isFriend says so, and Public
            // otherwise.
            mStatus = user.isFriend(ID) ? Enum_ProfileStatus.Friends : Enum_ProfileStatus.Public;
            lbl_name.text = user.GetPlayerName(ID);
            image = user.GetPlayerImage(ID);
        }

        // The prestige figures come from the cache; a miss shows 0 until the reply redraws.
        lbl_prestige_data.text = Global_Func.FormatNumber(user.GetPlayerPrestige(ID));
        lbl_rank_data.text = Global_Func.FormatNumber(user.GetPlayerPrestigeRank(ID));
        // An empty or missing image falls back to "Avatar_00"; an image "07" gives the sprite
        // "Avatar_07".
        avatar.spriteName = "Avatar_" + (string.IsNullOrEmpty(image) ? "00" : image);

        // Mine shows only Edit, Friends shows only Message, and Public shows both Message and Add
        // friend.
        btn_edit.gameObject.SetActiveRecursively(mStatus == Enum_ProfileStatus.Mine);
        btn_message.gameObject.SetActiveRecursively(mStatus != Enum_ProfileStatus.Mine);
        btn_addfriend.gameObject.SetActiveRecursively(mStatus == Enum_ProfileStatus.Public);
    }

    private void OnClose(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }

    private void OnEdit(object sender, UIMouseClick.ClickArgs args)
    {
        // An editor that already exists is reused; one is created only when none is found.
        UI_ProfileEditer editer = UIWindowManager.Singleton.GetUIWindow<UI_ProfileEditer>();
        if (editer == null)
        {
            editer = UIWindowManager.Singleton.CreateWindow<UI_ProfileEditer>();
        }
        editer.ShowAsChildWindow(false, this);
        editer.setbuttonstatus();
    }

    private void OnMessage(object sender, UIMouseClick.ClickArgs args)
    {
        // A new compose form is created on every click, unlike the editor.
        UI_MessageComposeForm composeForm = UIWindowManager.Singleton.CreateWindow<UI_MessageComposeForm>();
        composeForm.SetData(ID, lbl_name.text, string.Empty);
        composeForm.ShowAsChildWindow(false, this);
    }

    /// <summary>
    /// PlayerSession reports the answer in a message box over this window.
    /// </summary>
    private void OnAddFriend(object sender, UIMouseClick.ClickArgs args)
    {
        // The session takes the player number as text.
        GameData.GameLogic.mUser.mSession.AddFriend(ID.ToString());
    }
}
