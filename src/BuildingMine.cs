/*
 * Harvesting building whose click either collects its own bounty or helps another player's
 * harvester. In viewer mode, ShowGUI sends a help request when the bounty count is below the
 * embassy's harvester limit and the session allows help. Otherwise it collects a pending bounty or
 * opens the harvester window. DrawInteractTips rebuilds the help tip above the building on each
 * call.
 */
using UnityEngine;
using TerritoryMessage;

public class BuildingMine : BuildingSuper
{
    public BuildingMine()
        : base()
    {
    }

    public override bool VisterOperate()
    {
        return true;
    }

    /// <summary>
    /// HideForViewer is false while the click is handled and set to true once a request has been
    /// sent or a viewer-mode click ends.
    /// </summary>
    public override void ShowGUI()
    {
        HideForViewer = false;
        int embassyLevel = GameData.GameLogic.mUser.mSession.mOwnerEmbassyCode;
        Data_EmbassyLimit embassyLimit = GameData.Instance.GetEmbassyLimit(embassyLevel);

        if(GameData.GameLogic.IsViewerMode)
        {
            // Missing embassy limit data is treated as the limit being reached, as in DrawInteractTips.
            if (embassyLimit != null && mUnion.mData.BountyCount < embassyLimit.Harvesters)
            {
                if (GameData.GameLogic.mUser.mSession.CanHelp())
                {
                    GameData.GameLogic.CurrentTerritory.Session.Request(new RPC_C2GS_BountyEvent()
                        {
                            type = 2,
                            buildingID = mUnion.mData.ID
                        });

                    // Building types other than these four send the request without a reward
                    // effect.
                    switch (mUnion.mData.Type)
                    {
                        case BuildingType.CropField:
                            PlayRewardEffect(Enum_EffectRewardType.Food); break;
                        case BuildingType.Mine:
                            PlayRewardEffect(Enum_EffectRewardType.Ore); break;
                        case BuildingType.PreciousstoneMine:
                            PlayRewardEffect(Enum_EffectRewardType.PreciousStone); break;
                        case BuildingType.LumberMill:
                            PlayRewardEffect(Enum_EffectRewardType.Wood); break;
                    }
                }
                else
                {
                    TUI.Msg(GameData.Language["UI_Diplomacy_limit"]);
                }
            }
            else
            {
                TUI.Msg(GameData.Language["UI_Harverster_bountylimit"]);
            }

            HideForViewer = true;
        }
        else
        {
            // A pending bounty is collected by request and set to zero locally at once, so a
            // second click before any server update opens the window instead.
            if (mUnion.mData.BountyCount > 0)
            {
            	GameData.GameLogic.CurrentTerritory.Session.Request(new RPC_C2GS_BountyEvent()
                    {
                        type = 2,
                        buildingID = mUnion.mData.ID
                    });

                HideForViewer = true;

                mUnion.mData.BountyCount = 0;

                switch (mUnion.mData.Type)
                {
                    case BuildingType.CropField:
                        PlayRewardEffect(Enum_EffectRewardType.Food); break;
                    case BuildingType.Mine:
                        PlayRewardEffect(Enum_EffectRewardType.Ore); break;
                    case BuildingType.PreciousstoneMine:
                        PlayRewardEffect(Enum_EffectRewardType.PreciousStone); break;
                    case BuildingType.LumberMill:
                        PlayRewardEffect(Enum_EffectRewardType.Wood); break;
                }
            }
            else
            {
                UI_Harvester window = UIWindowManager.Singleton.CreateWindow<UI_Harvester>();
                window.RegisterSelf(this);
                window.ShowDialogWindow();
            }
        }
    }

    /// <summary>
    /// Unlike the fortress tip, this tip is released and redrawn on every call that passes the
    /// checks.
    /// </summary>
    public override void DrawInteractTips()
    {
        if (GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, this.posX, this.posY))
        {
            return;
        }
        if (mUnion == null)
        {
            return;
        }

        string[] PlayerSprites = this.PlayerSprites;
        
        Vector3 screenPos = Camera.main.WorldToScreenPoint(GetCenterPos());
        // Converts to top-left GUI coordinates and raises the tip by 40 pixels: with a screen
        // height of 768 and a screen y of 500, the result is 268 - 40 = 228.
        screenPos = new Vector3(screenPos.x, -(screenPos.y - Screen.height) - 40, 0);
        Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
        if (screenRect.Contains(screenPos) == false)
            return;
        // The flag is set when more than one harvester sprite is listed; the avatar shown is the
        // last one.
        bool flag = PlayerSprites != null ? PlayerSprites.Length > 1 : false;
        string sprite = PlayerSprites != null && PlayerSprites.Length > 0 ? "Avatar_" + PlayerSprites[PlayerSprites.Length - 1] : string.Empty;
        // 采集人物头像是空的时候
        if (false == GameData.GameLogic.IsViewerMode && string.IsNullOrEmpty(sprite))
        {
            return;
        }

        int embassyLevel = GameData.GameLogic.mUser.mSession.mOwnerEmbassyCode;
        Data_EmbassyLimit embassyLimit = GameData.Instance.GetEmbassyLimit(embassyLevel);
        // Helping is allowed while the bounty count is below the embassy limit; missing limit data
        // counts as no help allowed.
        bool m = embassyLimit != null ? mUnion.mData.BountyCount < embassyLimit.Harvesters : false;

        if (null != m_tipObj)
            ReleaseTip();

        m_tipObj = BuildingTipsManager.Current.DrawTipBoard(sceneObj,
            string.Format("harverster{0}-help", mUnion.mData.ID),
            sprite, flag,
            mUnion.mData.Type ,m);
    }

    public override void OnUpdateUIData()
    {
        base.OnUpdateUIData();
    }
};
