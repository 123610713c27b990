/*
 * Fortress building that adds owner and alliance details to the town-centre behaviour.
 * SetBuildingData and OnUpdateUIData fill Name, HeadAvatar and Alliance through SetHead. SetHead
 * reads the local session for the player's own fortress and the friend or simple player lists for
 * any other owner. For the player's own fortress it also subscribes OnUpdateUserInfo, which Clear
 * removes. ShowGUI opens an info window for either kind of fortress, and DrawTips draws the
 * upgrade tip or a tip board built from these fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using TerritoryMessage;



public class BuildingFortress : BuildingTownCenter 
{
    Texture background;
    /// <summary>
    /// Owner display name, set by SetHead and renamed by OnUpdateUserInfo.
    /// </summary>
    public string Name;
    /// <summary>
    /// Holds a placeholder until SetAlliance replaces it with the alliance name or an empty string.
    /// </summary>
    public string Alliance;
    string HeadAvatar;//wsrFriendItem.image

    Rect WinRect = new Rect( 0, 0, 210, 68);
    readonly Rect BKRect = new Rect(50, 10, 160, 54);
    readonly Rect imageRect = new Rect(0, 0, 68, 73);
    readonly Rect AvatarGroupRect = new Rect(0, 0, 68, 63);
    readonly Rect AvatarRect = new Rect(2, 10, 64, 128);
    readonly Rect titleRect = new Rect(70, 15, 140, 22);
    readonly Rect allianceRect = new Rect(70, 35, 130, 18);

    float upgrading_tips_current_time = 0f;

    string playerName;
    public BuildingFortress()
    {
        Alliance = "alliance";
    }

    /// <summary>
    /// Drops the player-info subscription that SetHead adds for the player's own fortress.
    /// </summary>
    public void Clear()
    {
        GameData.GameLogic.mUser.PlayerInfoChangeEvent -= OnUpdateUserInfo;
    }

    public override void SetBuildingData(BuildingUnion buildingUnion)
    {
        base.SetBuildingData(buildingUnion);
        SetHead(buildingUnion, true);
    }

    /// <summary>
    /// Looks up the owner in this order: own player, friend list, then simple player list. The
    /// first match sets the fields and returns. When nothing matches and isFirst is true,
    /// GetPlayerImage is called for the owner and its result is discarded. OnUpdateUIData passes
    /// false, so later refreshes do not repeat that call.
    /// </summary>
    public void SetHead(BuildingUnion buildingUnion,bool isFirst)
    {
        if(buildingUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
        {
            // Removed first so repeated calls keep a single subscription for Clear to remove.
            GameData.GameLogic.mUser.PlayerInfoChangeEvent -= OnUpdateUserInfo;
            GameData.GameLogic.mUser.PlayerInfoChangeEvent += OnUpdateUserInfo;
            Name = GameData.GameLogic.mUser.mSession.mUserName;
            HeadAvatar = GameData.GameLogic.mUser.mSession.mUserImage;
            SetAlliance(GameData.GameLogic.mUser.mPlayer);
            return;
        }

        WSRFriendItem f;
        if (GameData.GameLogic.mUser.FriendList.TryGetValue(mUnion.mData.Owner, out f))
        {
            Name = f.name;
            string checkImage = "Avatar_" + f.image;
            HeadAvatar = f.image;

            SetAlliance(f.playerID);
            return;
        }

        WSRPlayerSampleList.PlayerItem player;

        if (GameData.GameLogic.mUser.SimplePlayerList.TryGetValue(mUnion.mData.Owner, out player))
        {
            Name = player.name;
            string checkImage = "Avatar_" + player.image;
            HeadAvatar = player.image;

            SetAlliance(player.playerID);
            return;
        }

        if (isFirst)
            GameData.GameLogic.mUser.GetPlayerImage(mUnion.mData.Owner);
    }

    //仅仅用于主动回调的时候更新界面中的数据，不需要任何表现逻辑
    public override void OnUpdateUIData()
    {
        base.OnUpdateUIData();
        if (mUnion != null)
        {
            SetHead(mUnion, false);
        }
    }

    /// <summary>
    /// Empty when the player is unknown in the territory or has no alliance there.
    /// </summary>
    public void SetAlliance(int playerID)
    {
        Territory territory = GameData.GameLogic.CurrentTerritory;
        Data_PlayerSimple data = territory.GetPlayerByID(playerID);
        Alliance = string.Empty;
        if (data != null)
        {
            Data_Alliance alliance = territory.GetAllianceByID(data.AllianceID);
            if (alliance != null)
            {
                Alliance = alliance.AllianceName;
            }
        }
    }

    /// <summary>
    /// Only the name is updated, and only when the changed player owns this fortress.
    /// </summary>
    void OnUpdateUserInfo(int playerID, string name, string image)
    {
        Debug.Log(string.Format("OnUpdateUserInfo id={0},name={1},image={2}", playerID, name, image));
        if (mUnion.mData.Owner == playerID)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The owner's view shows counts against capacity; any other player's view shows identity,
    /// prestige and alliance.
    /// </summary>
    public override void ShowGUI()
    {
        if (mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
        {
            Data_Building targetData = mUnion.mData;

            UI_MineFortressInfo forInfo = UIWindowManager.Singleton.CreateWindow<UI_MineFortressInfo>();
            forInfo.Building = this;

            // Capacity comes from the knights-hall limit row that matches both the fortress level
            // and the territory's numerical model.
            Data_KnightsHallLimit hallData = GameData.Instance.mKnightsHallLimit.Find(i => i.Level == targetData.Level && i.NumericalModel == GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel);
            List<Data_Knight> knightList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll(i => i.Master == targetData.Owner && i.BelongScene == (Enum_Scene)targetData.ID);
            if (hallData != null && knightList != null)
                forInfo.Knights = new Vector2(knightList.Count, hallData.EmptyBeds);

            List<Data_Building> buildingList = GameData.GameLogic.CurrentTerritory.FindAllBuilding(i => i.Scene == (Enum_Scene)targetData.ID && i.Owner == targetData.Owner);
            if (buildingList != null)
            {
                int nBuildCount = buildingList.Count;
                // The grid capacity is indexed by fortress level.
                int gridCount = GameData.Instance.mFortSceneGridNumber[targetData.Level];
                forInfo.Buildings = new Vector2(nBuildCount, gridCount);
            }

            Data_Military militaryData = GameData.GameLogic.CurrentTerritory.MilitaryList.Find(i => i.BuildingID == targetData.ID && i.Owner == targetData.Owner);
            if (militaryData != null)
            {
                // Used and total beds for each of the three troop kinds, taken from this
                // fortress's military record.
                forInfo.Barracks = new Vector2(militaryData.SwordsmenUsedBedNumber, militaryData.SwordsmenBedNumber);
                forInfo.Archeyranges = new Vector2(militaryData.ArchersUsedBedNumber, militaryData.ArchersBedNumber);
                forInfo.Stables = new Vector2(militaryData.CavalryUsedBedNumber, militaryData.CavalryBedNumber);
            }

            forInfo.ShowDialogWindow();
        }
        else
        {
            Data_Building targetData = mUnion.mData;

            if (targetData == null) return;
            UI_OtherFortressInfo winege = UIWindowManager.Singleton.CreateWindow<UI_OtherFortressInfo>();
            winege.Building = this;

            // Uses the default title, or, for a Fortress with a custom name, that name followed by
            // the level and position suffix.
            string fortressName = UIConditionManager.GetUITitleName(this as BuildingSuper);
            if (mUnion.mData.Type == BuildingType.Fortress && !string.IsNullOrEmpty(targetData.Name))
            {
                fortressName = targetData.Name + UIConditionManager.GetUITitleName(mUnion.mData.Level, mUnion.mData.Position);
            }
            winege.FortressName = fortressName;

            winege.Name = GameData.GameLogic.mUser.GetPlayerName(targetData.Owner);
            string image = GameData.GameLogic.mUser.GetPlayerImage(targetData.Owner);
            // An owner with no image falls back to head picture "00".
            image = image == string.Empty ? "00" : image;
            winege.Head_pic = "Avatar_Head_" + image;
            winege.Prestige = GameData.GameLogic.mUser.GetPlayerPrestige(targetData.Owner);

            Data_PlayerSimple player = GameData.GameLogic.CurrentTerritory.GetPlayerByID(targetData.Owner);
            Data_Alliance alliance = player != null ? GameData.GameLogic.CurrentTerritory.GetAllianceByID(player.AllianceID) : null;
            string no = string.Empty;
            if (alliance != null)
            {
                no = alliance.AllianceName;
            }
            winege.Allicance = no;
            
            winege.ShowDialogWindow();
        }
    }

    /// <summary>
    /// Draws nothing for fogged grids.
    /// </summary>
    public override void DrawTips()
    {
        if (GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, this.posX, this.posY))
        {
            // 迷雾区域
            return;
        }

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(GetCenterPos());
        bool upgrade = mUnion.BeUpgrading();
        float x = screenPoint.x;
        float y = Screen.height - screenPoint.y;

        // The player's own upgrading fortress re-shows the upgrade tip only when it is hidden or
        // bound to another building, then moves the tip on every call.
        if (upgrade && GameData.GameLogic.mUser.mPlayer == Data_Building.Owner)
        {
            if (false == GameState.Instance.mTipBuildingUpgrade.IsVisible ||
                GameState.Instance.mTipBuildingUpgrade.Building != this)
            {

                GameState.Instance.mTipBuildingUpgrade.Show(this, GameData.Language[GetDisplayName()]);
                GameState.Instance.mTipBuildingUpgrade.ShowWindow();
            }
            GameState.Instance.mTipBuildingUpgrade.UpdatePosition(GetCenterPos());
        }
        else
        {
            // The tip board is created once; later calls return while m_tipObj is set.
            if (null != m_tipObj)
                return;

            // An unnamed fortress with ID 12 at grid (3,4) is labelled "Fortress_12(3,4)".
            string city_name = string.IsNullOrEmpty(mUnion.mData.Name) ? "Fortress_" + mUnion.mData.ID.ToString() : mUnion.mData.Name;
            m_tipObj = BuildingTipsManager.Current.DrawTipBoard(sceneObj,
                mUnion.mData.Owner,
                string.Format("id{0}n", mUnion.mData.ID),
                Name,
                city_name + string.Format("({0},{1})", this.posX, this.posY),
                HeadAvatar,
                this.Alliance);
        }
    }
};
