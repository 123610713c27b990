/*
 * Fortress knights hall that opens the knights-hall window and draws a small upgrade panel.
 */
using UnityEngine;

public class BuildingFortressKnightHall : BuildingSuper
{
	public BuildingFortressKnightHall()
        : base()
    {
    }

    /// <summary>
    /// IMGUI panel: while upgrading it shows progress, where 0.25 displays as "25%"; otherwise a
    /// "U" button requests an upgrade. The "x" button clears the selected building.
    /// </summary>
    public void WindowProc(int id)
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
    /// Opens the same knights-hall window as BuildingKnightsHall.
    /// </summary>
    public override void ShowGUI()
    {
        UI_KnightsHall window = UIWindowManager.Singleton.CreateWindow<UI_KnightsHall>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
};
