/*
 * Tavern that asks for candidate knights and opens the tavern window.
 */
using UnityEngine;

public class BuildingTavern : BuildingSuper
{
    public BuildingTavern()
        : base()
    {
    }

    /// <summary>
    /// IMGUI panel that shows upgrade progress as a percentage or offers a "U" upgrade button, plus
    /// an "x" button that clears the selected building.
    /// </summary>
    public void windowProc(int id)
    {
        if (mUnion.BeUpgrading())
        {
            float fProgress = mUnion.mUpgrading.GetProgress() * 100.0f;
            GUI.Label(new Rect(20, 20, 100, 30), fProgress.ToString() + "%");
        }

        else if (GUI.Button(new Rect(20, 55, 30, 30), "U"))
        {
            RequestUpGrade();
        }

        if (GUI.Button(new Rect(120, 5, 15, 15), "x"))
        {
            NewBuildingMgr.Mgr.SetSelectBuilding(null);
        }
    }

    /// <summary>
    /// Requests the candidate knight list before opening the window.
    /// </summary>
    public override void ShowGUI()
    {
        GameData.GameLogic.CurrentTerritory.Session.GetPlayerCandidateKnight(1);
        UI_Tavern window = UIWindowManager.Singleton.CreateWindow<UI_Tavern>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
};
