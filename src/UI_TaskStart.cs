/*
 * Shows the quest-start dialog and types out the NPC's text. SetWindowItem stores the translated
 * content and sets the NPC picture and name. OnShow hides the OK button, closes popups and enters
 * dialog mode. When the show effect ends, the typewriter plays the stored text and then calls
 * PlayButton to reveal the button with a scale tween. Clicking the background finishes the typing
 * at once. OK disables the button, hides the window and leaves dialog mode. The OK callback runs
 * once, after the hide effect ends.
 */
using UnityEngine;
using System;

public class UI_TaskStart : UIGameWindow
{
    private const int MoveDistance = 200;
    protected UILabel npc_name;
    protected UILabel task_content;
    protected UIFilledTexture npc_pic;
    protected UIImageButton btn_ok;
    /// <summary>
    /// Translated text kept until OnShowEffectPlayOver hands it to the typewriter.
    /// </summary>
    private string content;
    public Action OK;

    public override void OnCreate()
    {
        base.OnCreate();
        npc_name = GetChildComponent<UILabel>("npc_name");
        task_content = GetChildComponent<UILabel>("task_content");
        npc_pic = GetChildComponent<UIFilledTexture>("npc_pic");
        btn_ok = GetChildComponent<UIImageButton>("btn_ok");
        AddChildComponentMouseClick("btn_ok", OnOK);
        AddChildComponentMouseClick("background", OnClickBG);
    }

    public void SetWindowItem(string titleText, string contentText, string npcIcon, string npcName)
    {
        task_content.text = string.Empty;

        content = GameData.Language[contentText];
        npc_pic.spriteName = npcIcon;
        npc_pic.MakePixelPerfect();
        npc_name.text = GameData.Language[npcName];
    }

    public override void OnShow()
    {
        base.OnShow();

        // The button stays hidden until typing completes, and it is re-enabled so the guard set in
        // OnOK does not carry over from the last showing.
        btn_ok.Visible(false);
        btn_ok.Enable(true);
        GameState.Instance.CloseAllPopupWindow();
        GameState.Instance.mUIHideController.SetDialogMode(true);
        task_content.text = string.Empty;
    }

    private void PlayButton()
    {
        btn_ok.Visible(true);
        btn_ok.gameObject.GetComponentInChildren<AocTweenScale>().Play(true);
    }

    private void OnClickBG (object s, UIMouseClick.ClickArgs e)
    {
        AocTypewriterEffect switcher = task_content.GetComponent<AocTypewriterEffect>();
        switcher.ImmediatelyCompleteAnime();
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
        AocTypewriterEffect switcher = task_content.GetComponent<AocTypewriterEffect>();
        // PlayButton is passed as the typewriter's completion callback, so the button appears only
        // after the full text is shown, whether typed or skipped.
        switcher.Play(content, PlayButton);
    }

    public override void OnHideEffectPlayOver()
    {
        base.OnHideEffectPlayOver();
        if (OK != null)
        {
            OK();
            OK = null;
        }
    }

    private void OnOK(object s, UIMouseClick.ClickArgs e)
    {
        // Disabled at once so a second click cannot hide the window twice while it animates out.
        btn_ok.Enable(false);
        HideWindow();
        GameState.Instance.mUIHideController.SetDialogMode(false);
    }

}
