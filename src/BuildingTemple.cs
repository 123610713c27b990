/*
 * Temple that requests morale and opens the temple window.
 */
using UnityEngine;

public class BuildingTemple : BuildingSuper
{
    public BuildingTemple()
        : base()
    {
    }

    /// <summary>
    /// Asks the session for morale before the temple window opens.
    /// </summary>
    public override void ShowGUI()
    {
        GameData.GameLogic.CurrentTerritory.Session.GetMorale();

        UI_Temple window = UIWindowManager.Singleton.CreateWindow<UI_Temple>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
};
