/*
 * Opens a left-anchored war institute window bound to this building when its GUI is shown.
 */
using System.Runtime.Remoting;
using UnityEngine;

public class BuildingWarInstitute : BuildingSuper
{
    public override void ShowGUI()
    {
        UI_WarInstitute uitown = UIWindowManager.Singleton.CreateWindow<UI_WarInstitute>(UIWindowManager.Anchor.Left);

        uitown.RegisterSelf(this);

        uitown.ShowDialogWindow();
    }
}
