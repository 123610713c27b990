/*
 * Knights hall whose click opens the knights-hall window bound to it.
 */
using UnityEngine;

public class BuildingKnightsHall : BuildingSuper
{
    public BuildingKnightsHall()
        : base()
    {
    }

    public override void ShowGUI()
    { 
        UI_KnightsHall window = UIWindowManager.Singleton.CreateWindow<UI_KnightsHall>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
};
