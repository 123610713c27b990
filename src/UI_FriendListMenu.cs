/*
 * Pop-up menu of actions for one friend: visit their territory, send a message, invite to a
 * campaign, view the profile or remove them. UI_FriendList places it through Position and sets
 * SelectPlayer before showing it. Each button handler reads SelectPlayer, and OnHide resets it to
 * null, so an action with no player set only logs a warning. Visit and Remove also hide the friend
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;

public class UI_FriendListMenu : UIGameWindow
{
    public UI_FriendListMenu()
    {
    }
    private UIImageButton Visit;
    private UIImageButton SendMessage;
    private UIImageButton Invite;
    private UIImageButton ViewProfile;
    private UIImageButton Remove;
    private UILabel name;

    public override void OnCreate()
    {
        UIToolkits.ChangePositionZ(mNGUIPanel.transform, -10);
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Invite = mNGUIPanel.transform.FindChild("Invite").GetComponent<UIImageButton>();
        name = mNGUIPanel.transform.FindChild("name").GetComponent<UILabel>();
        Remove = mNGUIPanel.transform.FindChild("Remove").GetComponent<UIImageButton>();
        SendMessage = mNGUIPanel.transform.FindChild("SendMessage").GetComponent<UIImageButton>();
        ViewProfile = mNGUIPanel.transform.FindChild("ViewProfile").GetComponent<UIImageButton>();
        Visit = mNGUIPanel.transform.FindChild("Visit").GetComponent<UIImageButton>();

        Visit.MouseClick(OnVisit);
        SendMessage.MouseClick(OnSendMessage);
        Invite.MouseClick(OnInvite);
        ViewProfile.MouseClick(OnViewProfile);

        Remove.MouseClick(OnRemove);
    }


    public Vector3 Position
    {
        get
        {
            return mNGUIPanel.transform.localPosition;
        }
        set
        {
            mNGUIPanel.transform.localPosition = value;
        }
    }

    private WSRFriendItem friendItem;

    /// <summary>
    /// Setting null also blanks the name label.
    /// </summary>
    public WSRFriendItem SelectPlayer
    {
        set
        {
            friendItem = value;

            if (null != friendItem)
                name.text = friendItem.name;
            else
                name.text = string.Empty;

        }
        get
        {
            return friendItem;
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        SelectPlayer = null;
    }

    /// <summary>
    /// Shows the loading window with no backdrop and no text and locks UI input for a fixed 5
    /// seconds, then unlocks; it doesn't wait for the territory change itself.
    /// </summary>
    System.Collections.IEnumerator ShowVisitFriendLoading()
    {
        GameState.Instance.mLoading.ShowWindow();
        GameState.Instance.mLoading.ShowWindowBK = false;
        GameState.Instance.mLoading.Text = string.Empty;
        GameState.Instance.mUIHideController.LockUIInputs(true);
        yield return new WaitForSeconds(5);
        GameState.Instance.mLoading.HideWindow();
        GameState.Instance.mUIHideController.LockUIInputs(false);
    }

    private void OnVisit(object sender, UIMouseClick.ClickArgs args)
    {

        if (null != SelectPlayer)
        {
            GameData.GameLogic.mUser.mSession.EnterFriendTerritory(SelectPlayer.territoryID);
            GameState.Instance.mUIHideController.SetDialogMode(false);
            // The coroutine runs on GameData.GameLogic rather than this window.
            GameData.GameLogic.StartCoroutine(ShowVisitFriendLoading());
        }
        else
        {
            Debug.LogWarning("please select friend");
        }

        // The friend list is hidden whether or not a friend was selected.
        UIWindowManager.Singleton.TryToHideWindow<UI_FriendList>();
    }

    private void OnSendMessage(object sender, UIMouseClick.ClickArgs args)
    {

        if (null != SelectPlayer)
        {
            UI_MessageComposeForm composeForm = UIWindowManager.Singleton.CreateWindow<UI_MessageComposeForm>();
            composeForm.SetData(SelectPlayer.playerID, SelectPlayer.name, string.Empty);
            composeForm.ShowAsChildWindow();
        }
        else
        {
            Debug.LogWarning("please select friend");
        }
    }

    private void OnInvite(object sender, UIMouseClick.ClickArgs args)
    {
        int campignCount = 0;
        // Only campaign entries whose territory is found by GetTerritoryByID are counted.
        foreach (var item in GameData.GameLogic.mUser.mTerritoryDistributeList)
        {
            if (item.Type != DistributeType.Campaign)
                continue;

            Territory territory = GameData.GameLogic.GetTerritoryByID(item.ID);
            if (null == territory)
                continue;

            campignCount++;
        }
        //无活动
        if (campignCount <= 0)
        {
            // The callback given here shows this menu again.
            UI_MessageBox.ShowWindow(400, GameData.Language["TEXTID_LABEL_ProfileInvite"], () =>
            {
                ShowWindow();
            }, true, this);
            return;
        }

        if (null != SelectPlayer)
        {
            UI_InviteCampaignList inviteFriendsToCampaign = UIWindowManager.Singleton.CreateWindow<UI_InviteCampaignList>();
            inviteFriendsToCampaign.InvitePlayerID = SelectPlayer.playerID;
            inviteFriendsToCampaign.ShowAsChildWindow(true, this);
        }
        else
        {
            Debug.LogWarning("please select friend");
        }
    }

    private void OnViewProfile(object sender, UIMouseClick.ClickArgs args)
    {
        if (null != SelectPlayer)
        {
            UI_Profile profile = UIWindowManager.Singleton.CreateWindow<UI_Profile>();
            AocTweenPosition p = profile.mUIObject.gameObject.GetComponent<AocTweenPosition>();
            // from and to are the same point, so the profile appears at (0, 0, -1) with no slide.
            p.from = new Vector3(0, 0, -1);
            p.to = new Vector3(0, 0, -1);
            profile.ID = SelectPlayer.playerID;
            profile.ShowAsChildWindow(false, this);
        }
        else
        {
            Debug.LogWarning("please select friend");
        }
    }

    private void OnRemove(object sender, UIMouseClick.ClickArgs args)
    {
        if (null != SelectPlayer)
        {
            // The id is copied to a local so the callback doesn't depend on SelectPlayer, which
            // OnHide resets to null.
            int playerID = SelectPlayer.playerID;
            GameData.GameLogic.mUser.mSession.RemoveFriend(playerID, success =>
                {
                    // The friend is taken out of the local FriendList dictionary by the captured
                    // id.
                    GameData.GameLogic.mUser.FriendList.Remove(playerID);
                });
        }
        else
        {
            Debug.LogWarning("please select friend");
        }

        UIWindowManager.Singleton.TryToHideWindow<UI_FriendList>();
    }

}
