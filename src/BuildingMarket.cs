/*
 * Market whose click opens the trader window bound to it.
 */
using UnityEngine;
using Network;

public class BuildingMarket : BuildingSuper
{
    public BuildingMarket()
        : base()
    {
    }

    public override void ShowGUI()
    {
        UI_Trader window = UIWindowManager.Singleton.CreateWindow<UI_Trader>(UIWindowManager.Anchor.Left);
        window.RegisterSelf(this);
        window.ShowDialogWindow();
    }
};
