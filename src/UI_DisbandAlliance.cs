using System;
using UnityEngine;
using SessionMessage;

/// <summary>
/// Asks the alliance's lord to confirm disbanding it, then sends DisbandAlliance for AllianceID.
/// OnClose is raised whenever the window hides; OnDisband after the server has disbanded the
/// alliance, so the alliance pages can close.
/// </summary>
public class UI_DisbandAlliance : UIGameWindow
{
    private UILabel lbl_title;
    private UILabel lbl_content;
    private UIImageButton OK;

    public event System.EventHandler OnClose;

    public event System.EventHandler OnDisband;

    public int AllianceID { get; set; }

    public UI_DisbandAlliance()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_content = GetChildComponent<UILabel>("lbl_content");
        OK = GetChildComponent<UIImageButton>("OK");

        AddChildComponentMouseClick("Close", (s, e) =>
        {
            HideWindow();
        });
        AddChildComponentMouseClick("Cancel", (s, e) =>
        {
            HideWindow();
        });
        AddChildComponentMouseClick("OK", (s, e) =>
        {
            SendRequest();
        });
    }

    public override void OnShow()
    {
        base.OnShow();
        UpdateLanguage();
        UI_Extensions.Enable(OK, true);
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_title.text = GameData.Language["UI_ALLIANCE_DisbandAllianceTitle"];
        lbl_content.text = GameData.Language["UI_ALLIANCE_DisbandMessage"];
    }

    public override void OnHide()
    {
        base.OnHide();
        if (OnClose != null)
        {
            OnClose(this, new EventArgs());
        }
    }

    private void SendRequest()
    {
        // OK stays off until the reply, so the request is sent once.
        UI_Extensions.Enable(OK, false);

        GSRequester GSR = new GSRequester("DisbandAlliance", GameData.GameLogic.CurrentTerritory.Session);
        GSR.Paramater.AddParam("AllianceID", AllianceID.ToString());
        GSR.Paramater.AddParam("TerritoryID", GameData.GameLogic.CurrentTerritory.ID.ToString());
        GSR.Completed += (sender, e) =>
        {
            UI_Extensions.Enable(OK, true);
            if (!e.Success)
            {
                return;
            }

            // Hidden first: hiding shows the parent page again, which OnDisband then closes.
            HideWindow();
            if (OnDisband != null)
            {
                OnDisband(this, new EventArgs());
            }
        };
        GSR.Request();
    }
}
