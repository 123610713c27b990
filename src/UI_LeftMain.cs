/*
 * Adds the left-side button that flips the main screen between the quest UI and the knight UI. The
 * state is kept in the shared UI hide controller, not in this window.
 */
using UnityEngine;

public class UI_LeftMain : UIGameWindow
{
    UIImageButton KnightListBtn;

	public UI_LeftMain() : base()
	{
	}

    public override void OnCreate()
    {
        base.OnCreate();

        KnightListBtn = mNGUIPanel.transform.FindChild<UIImageButton>("KnightListBtn");

        ShowQuest = true;

        KnightListBtn.TouchClick((s, e) =>
        {
            ShowQuest = ! ShowQuest;
        });
    }

    /// <summary>
    /// Setting it hides exactly one of the two panels and swaps the button to the matching sprites,
    /// using the _0 set while quests are shown.
    /// </summary>
    public bool ShowQuest
    {
        get
        {
            return ! GameState.Instance.mUIHideController.hideQuestUI;
        }

        set
        {
            GameState.Instance.mUIHideController.hideQuestUI = ! value;
            GameState.Instance.mUIHideController.hideKnightUI = value;

            KnightListBtn.pressedSprite = value ? "UI_Buttons_knight_click_0" : "UI_Buttons_knight_click";
            KnightListBtn.normalSprite = value ? "UI_Buttons_knight_normal_0" : "UI_Buttons_knight_normal";
            KnightListBtn.hoverSprite = value ? "UI_Buttons_knight_over_0" : "UI_Buttons_knight_over";
            KnightListBtn.target.spriteName = KnightListBtn.normalSprite;
        }
    }
}
