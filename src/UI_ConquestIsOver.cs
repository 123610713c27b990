/*
 * End-of-conquest results window. SetData fills the statistic labels from Data_MapVictoryData
 * through localized formats, and picks the background and heading from the rank. OnShow triggers
 * message execution and hides the casualties, enemies and Report widgets. Close and Ok both hide
 * the window. Report closes windows with flag 4 and every popup, then opens the reports dialog.
 */
using System;

public class UI_ConquestIsOver : UIGameWindow
{

    private UIImageButton Close;
    private UILabel lb_rank;
    private UILabel lb_prestige;
    private UILabel lb_victoryPoint;
    private UILabel lb_allianceVp;
    private UILabel lb_casualtiessuffered;
    private UILabel lb_enemiesvanqusihed;
    private UILabel lb_harvestersheld;
    private UILabel lb_fortressesheld;
    private UILabel lb_elapsedTime;
    private UILabel lb_title;
    private UILabel Title;
    private UIImageButton Ok;
    private UIImageButton Report;
    private UIFilledTexture bk2;
    public override void OnCreate()
    {
        base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
        Close = FindChild<UIImageButton>(mNGUIPanel.transform, "Close");
        lb_rank = FindChild<UILabel>(mNGUIPanel.transform, "lb_rank");
        lb_prestige = FindChild<UILabel>(mNGUIPanel.transform, "lb_prestige");
        lb_victoryPoint = FindChild<UILabel>(mNGUIPanel.transform, "lb_victoryPoint");
        lb_allianceVp = FindChild<UILabel>(mNGUIPanel.transform, "lb_allianceVp");
        lb_casualtiessuffered = FindChild<UILabel>(mNGUIPanel.transform, "lb_casualtiessuffered");
        lb_enemiesvanqusihed = FindChild<UILabel>(mNGUIPanel.transform, "lb_enemiesvanqusihed");
        lb_harvestersheld = FindChild<UILabel>(mNGUIPanel.transform, "lb_harvestersheld");
        lb_fortressesheld = FindChild<UILabel>(mNGUIPanel.transform, "lb_fortressesheld");
        lb_elapsedTime = FindChild<UILabel>(mNGUIPanel.transform, "lb_elapsedTime");
        Ok = FindChild<UIImageButton>(mNGUIPanel.transform, "Ok");
        Report = FindChild<UIImageButton>(mNGUIPanel.transform, "Report");
        bk2 = FindChild<UIFilledTexture>(mNGUIPanel.transform, "bk2");
        Title = FindChild<UILabel>(mNGUIPanel.transform, "Title");
        lb_title = FindChild<UILabel>(mNGUIPanel.transform, "lb_title");

        UIToolkits.AddChildComponentMouseClick(Close.gameObject, (sender, e) => { this.HideWindow(); });
        UIToolkits.AddChildComponentMouseClick(Ok.gameObject, (sender, e) => { this.HideWindow(); });
        UIToolkits.AddChildComponentMouseClick(Report.gameObject, (sender, e) => 
        {
            // Other windows are closed before the reports dialog opens on top.
            UIWindowManager.Singleton.CloseWindowsWithFlag(4);
            GameState.Instance.CloseAllPopupWindow();
            var reports = UIWindowManager.Singleton.CreateWindow<UI_Reports>();
            reports.ShowDialogWindow();
        });

    }

    public void SetData(Data_MapVictoryData data)
    {
        lb_allianceVp.text = string.Format(GameData.Language["TEXT_ConquestIsOver_AllianceVP"], Global_Func.FormatNumber((int)data.AllianceVp));
        // Casualties and enemies are always written as 0; OnShow also hides both labels.
        lb_casualtiessuffered.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Casualties"], 0);
        // Elapsed seconds become days, hours and minutes, and the seconds are dropped. For
        // example, 93784 gives 1d:2h:3m.
        var end = System.TimeSpan.FromSeconds(data.ElapsedTime);
        lb_elapsedTime.text = string.Format(GameData.Language["TEXT_ConquestIsOver_ElapsedTime"], string.Format("{0}d:{1}h:{2}m",end.Days,end.Hours,end.Minutes));
        lb_enemiesvanqusihed.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Enemies"],0);
        lb_fortressesheld.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Fortresses"], data.FortressesHeld);
        lb_harvestersheld.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Harvesters"], data.HarvestersHeld);
        lb_prestige.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Prestige"], data.Prestige);
        lb_rank.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Rank"], data.Rank);
        lb_victoryPoint.text = string.Format(GameData.Language["TEXT_ConquestIsOver_Victory"], data.VictoryPoint);
        // Rank 1 gets the winner heading, and ranks 2 to 5 get the second background and the
        // well-done heading. Any other rank, including 0 or a negative value, gets the loser
        // heading on the same background as rank 1.
        switch (data.Rank)
        {
            case 1:
                bk2.spriteName = "PVPResults_BaseMap_3";
                lb_title.text = GameData.Language["TEXT_ConquestIsOver_WinerTitle"];
                break;
            case 2:
            case 3:
            case 4:
            case 5:
                bk2.spriteName = "PVPResults_BaseMap_2";
                lb_title.text = GameData.Language["TEXT_ConquestIsOver_WellTitle"];
                break;
            default:
                bk2.spriteName = "PVPResults_BaseMap_3";
                lb_title.text = GameData.Language["TEXT_ConquestIsOver_LosserTitle"];
                break;
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        // Message execution is launched on each show, before the unused statistic rows and the
        // Report button are deactivated.
        GameData.GameLogic.LaunchExecuteMessage();
        lb_casualtiessuffered.gameObject.SetActiveRecursively(false);
        lb_enemiesvanqusihed.gameObject.SetActiveRecursively(false);
		Report.gameObject.SetActiveRecursively(false);
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        // Only the fixed title is localized here; the other labels are filled by SetData.
        Title.text = GameData.Language["TEXT_ConquestIsOver_Title"];
    }
}
