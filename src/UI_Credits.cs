/*
 * Shows the credits title and text from the language table and hides the window when its close
 * button is clicked; the labels are found once in OnCreate and filled again on every showing.
 */
using UnityEngine;

/// <summary>
/// The credits page opened from the settings window.
/// </summary>
public class UI_Credits : UIGameWindow
{
    private UILabel lbl_title;
    private UILabel lbl_content;

    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        lbl_title = GetChildComponent<UILabel>("lbl_title");
        lbl_content = GetChildComponent<UILabel>("lbl_content");

        AddChildComponentMouseClick("close", OnClose);
    }

    public override void OnShow()
    {
        base.OnShow();
        // Filling the labels on each showing, not only in OnCreate, keeps them in the current
        // language when the window is reopened.
        UpdateLanguage();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        lbl_title.text = GameData.Language["TEXTID_LABEL_Credits"];
        lbl_content.text = GameData.Language["TEXTID_LABEL_CreditsContent"];
    }

    private void OnClose(object obj, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
}
