/*
 * Collects a name and motto for a new alliance and sends FormAlliance with them and ItemID. An
 * empty name sends nothing, and a name rejected by Global_Func.IsPermitName shows a message
 * instead. On success the form hides, and the alliance main page is opened as a dialog (reused or
 * created) and asked to load from the server. Callers set ItemID right after showing the form.
 */
using System;

public class UI_AllianceForm : UIGameWindow
{
    private AocGUIText Moto, Name;
    private UILabel NameTitle, PageTitle, MotoTitle;

    public UI_AllianceForm()
    {
    }

    /// <summary>
    /// 0 stands for creating the alliance without an item; otherwise it is the ID of the item being
    /// used.
    /// </summary>
    public int ItemID { get; set; }

    public override void OnCreate()
    {
        // Reset only when the window is created; later showings keep whatever value a caller last
        // set.
        ItemID = 0;
        DeleteAfterHideInSmallMemMode = true;

        AddChildComponentMouseClick("Close", delegate(object s, UIMouseClick.ClickArgs e) { HideWindow(); });

        AddChildComponentMouseClick("Create", delegate(object s, UIMouseClick.ClickArgs e) { SendRequest(); });

        Moto = GetChildComponent<AocGUIText>("Moto");
        Name = GetChildComponent<AocGUIText>("Name");

        NameTitle = GetChildComponent<UILabel>("NameTitle");
        PageTitle = GetChildComponent<UILabel>("PageTitle");
        MotoTitle = GetChildComponent<UILabel>("MotoTitle");

        base.OnCreate();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    private void SendRequest()
    {
        // An empty name returns silently with no message.
        if (String.IsNullOrEmpty(Name.mContent))
        {
            return;
        }

        SessionMessage.GSRequester requester = new SessionMessage.GSRequester("FormAlliance",
            GameData.GameLogic.CurrentTerritory.Session);

        var name = Name.mContent;
        var mot = Moto.mContent;

        // A rejected name shows a tip, and the requester built above is dropped without being
        // sent.
        if (!Global_Func.IsPermitName(name))
        {
            TUI.Msg(GameData.Language["AllianceRenameTips"]);
            return;
        }

        requester.Paramater
            .AddParam("Name", name)
            .AddParam("Moto", mot)
            .AddParam("ItemID", ItemID.ToString());
        requester.Completed += delegate(object sender, SessionMessage.RequestCompletedArgs se)
        {
            if (se.Success)
            {
                HideWindow();
                var req = sender as SessionMessage.GSRequester;
                if (req == null) return;

                // Reuses an open main page if there is one, otherwise creates it, then shows it
                // and refreshes its data.
                var win = UIWindowManager.Singleton.GetUIWindow<UI_AllianceMainPage>() ?? UIWindowManager.Singleton.CreateWindow<UI_AllianceMainPage>();

                win.ShowDialogWindow();
                win.RequestServer();
            }
            else //失败
            {
            }
        };
        requester.Request();
    }
}
