/*
 * Embassy whose click opens the embassy window bound to it.
 */
using UnityEngine;
using Network;

public class Building_Embassy : BuildingSuper
{
    public Building_Embassy()
        : base()
    {
    }

    public override void ShowGUI()
    {
        UI_Embassy window = UIWindowManager.Singleton.CreateWindow<UI_Embassy>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
}
