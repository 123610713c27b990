/*
 * Keeps the client-side building objects (BuildingSuper and its subclasses) for the current area
 * and routes game events to them. AsyncCreateBuilding picks a subclass through the area-specific
 * factories, binds its data and adds it to mBuildingSuperList. Lookups by ID or grid position,
 * removal, military production calls and selection all work on that list. Update runs each frame:
 * upgrade effects, level-flag facing, the tip flag, then FixedUpdate with the elapsed server time.
 * OnGUI draws the upgrade icon queue and the tips for each area, and Init must run before the
 * static Mgr is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NewBuildingMgr
{
    /// <summary>
    /// Live building objects for the current area. AsyncCreateBuilding adds to it, and
    /// RemoveBuilding, CancelConstructing and ClearAll take from it.
    /// </summary>
    public List<BuildingSuper> mBuildingSuperList = new List<BuildingSuper>();

    /// <summary>
    /// IDs of buildings whose upgrade icon appears in the bottom-right queue. Entries are added
    /// without duplicates and are dropped by ShowBuildingIconQueue once the building is no longer
    /// upgrading.
    /// </summary>
    private List<int> buildingConstructionIDList = new List<int>();

    private Vector3 lastProcessVisibilitiesPos;

    /// <summary>
    /// Building under the pointer whose tip is drawn outside the world view.
    /// UpdateBuildingOnMouseOver sets it, and selecting a building releases and clears it.
    /// </summary>
    private BuildingSuper tipBuilding;

    /// <summary>
    /// Assigned only in Init, so it stays null until Init has run.
    /// </summary>
    public static NewBuildingMgr Mgr { get; private set; }

    public static float mBuildingLocalScale = 0.9f;

    public static float mMouseIconScale = 0.8f;

    public NewBuildingMgr()
    {
        // Icon queue drawing starts enabled. Update reaches the tips manager only through
        // BuildingTipsManager.Current, and only when that is non-null.
        VisibleBuildingIconQuque = true;
        new BuildingTipsManager();
    }

    /// <summary>
    /// Reads the view manager's list when it exists and otherwise falls back to mBuildingSuperList.
    /// Any exception is caught and turned into 0, including the one thrown when Find returns null,
    /// so a missing embassy reads as level 0.
    /// </summary>
    public int EmbassyLevel()
    {
        try
        {
            if (GameState.Instance.ViewManager.m_buildingList != null)
            {
                BuildingUnion bu = GameState.Instance.ViewManager.m_buildingList.Find((BuildingUnion item) => BuildingType.Embassy == item.mData.Type);
                return bu.mData.Level;
            }
            else
            {
                var embassyBuildingSuper = mBuildingSuperList.Find(t => t.mUnion.mData.Type == BuildingType.Embassy);
                return embassyBuildingSuper.mUnion.mData.Level;
            }
        }
        catch { return 0; }
    }

    /// <summary>
    /// A negative value means FixedUpdate has not yet taken its first time sample.
    /// </summary>
    private float latestTime = -1.0f;

    public void Init()
    {
        Mgr = this;
        lastProcessVisibilitiesPos = default(Vector3);
    }

    public void HideAllBuilding()
    {
        ForEach(p =>
        {
            p.Hide();
        });
    }

    private BuildingSuper mBuildingSelected;

    public BuildingSuper GetSelectBuilding()
    {
        return mBuildingSelected;
    }

    public void OnBuildingUpdate()
    {
        foreach (var v in this.mBuildingSuperList) v.OnUpdateUIData();
    }

    /// <summary>
    /// Stops the old selection's animation, stores the new one (null deselects), reports the click
    /// to quest checks and then opens UI for the new building.
    /// </summary>
    public void SetSelectBuilding(BuildingSuper v)
    {
        if (mBuildingSelected != null) mBuildingSelected.StopAnimation();

        this.mBuildingSelected = v;

        if(null != v && GameData.GameLogic.IsQuestUsable)
        {
            QuestManager.Singleton.Check_Task_Click_Build(v.GetBuildingType());
        }

        // Any hover tip is released whenever a building is selected, so only the selection's UI
        // remains.
        if (mBuildingSelected != null)
        {
            if (tipBuilding != null) tipBuilding.ReleaseTip();
            tipBuilding = null;

            // In viewer mode an upgrading building is hidden and opens no GUI. A building that is
            // not upgrading shows its GUI only when VisterOperate returns true.
            if (GameData.GameLogic.IsViewerMode)
            {
                mBuildingSelected.HideForViewer = false;
                var beUpgrading = mBuildingSelected.mUnion.BeUpgrading();
                if (beUpgrading)
                {
                    mBuildingSelected.HideForViewer = true;
                    if (GameData.GameLogic.mUser.mSession.CanHelp()) //是联盟成员
                    {
                        // The request is sent only when the viewer CanHelp and the building's
                        // BountyCount is 0.
                        if (mBuildingSelected.mUnion.mData.BountyCount == 0) //这个建筑能够被帮助
                        {
                            GameData.GameLogic.CurrentTerritory.Session.Request<TerritoryMessage.RPC_C2GS_BountyEvent>(
                                new TerritoryMessage.RPC_C2GS_BountyEvent() { type = TerritoryMessage.RPC_C2GS_BountyEvent.BountyEventType.DEFAULT, buildingID = mBuildingSelected.mUnion.mData.ID });
                        }
                    }
                    else
                    {

                    }
                }
                else
                {
                    if (mBuildingSelected.VisterOperate())
                        mBuildingSelected.ShowGUI();
                }
            }
            else
            {
                mBuildingSelected.ShowGUI();
            }
            // The animation starts in every branch once a non-null building is selected.
            mBuildingSelected.StartAnimation();
        }

        if (v != null && mBuildingSelected.HideForViewer) return;
    }
    /// <summary>
    /// Switches the UI hide mode on when a building is given. The camera then stares at the
    /// building's centre; null cancels the stare instead.
    /// </summary>
    public void SetViewBuildMode(BuildingSuper v)
    {
        GameState.Instance.mUIHideController.SetViewBuildMode(null != v);
        if (v == null)
        {
            GameState.Instance.mCameraController.CancelStare();
        }
        else
        {
            Vector3 ori = v.GetCenterPos();
            GameState.Instance.SetCameraStareTarget(ori);
        }

        // Only the null case changes the selection here; a non-null building is not selected by
        // this method.
        if (v == null)
        {
            SetSelectBuilding(v); //尽量减少对此函数的使用!!! 
        }
    }

    /// <summary>
    /// True when any building in the current territory owned by the local player has a non-null
    /// mUpgrading. It uses the same choice of list as EmbassyLevel.
    /// </summary>
    public bool HasMyBuildlingUpgrading()
    {
        if (GameState.Instance.ViewManager.m_buildingList != null)
        {
            return null != GameState.Instance.ViewManager.m_buildingList.Find(i =>
            {
                if (i != null && i.mUpgrading != null &&
                    i.mData.Owner == GameData.GameLogic.mUser.mPlayer &&
                    i.mData.Territory == GameData.GameLogic.CurrentTerritory.ID) return true;
                return false;
            });
        }
        else
        {
            return null != mBuildingSuperList.Find(i =>
            {
                if (i != null && i.mUnion.mUpgrading != null &&
                    i.mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer &&
                    i.Data_Building.Territory == GameData.GameLogic.CurrentTerritory.ID) return true;
                return false;
            });
        }
    }

    /// <summary>
    /// 获取未完成的野蛮村落的数量
    /// </summary>
    /// <returns></returns>
    public int GetBountyTotal()
    {
        // Counts barbarian villages whose Bounty equals 1. For example, three villages with Bounty
        // 1, 0 and 1 give 2.
        int tt = 0;
        if (GameState.Instance.ViewManager.m_buildingList != null)
        {
            foreach (var v in GameState.Instance.ViewManager.m_buildingList)
            {
                if (v.mData.Type == BuildingType.BarbarianVillage)    //野蛮村落
                {
                    if (v.mData.Bounty == 1)
                        tt++;
                }
            }
        }
        else
        {
            foreach (var v in mBuildingSuperList)
            {
                if (v.mUnion.mData.Type == BuildingType.BarbarianVillage) //野蛮村落
                {
                    if (v.mUnion.mData.Bounty == 1)
                        tt++;
                }
            }
        }

        return tt;
    }

    public void ClearAll()
    {
        // Each building is released before the list is emptied. Deselecting afterwards stops the
        // animation of the previous selection.
        foreach (var v in this.mBuildingSuperList)
        {
            if (v == null) continue;
            v.Release();
        }
        mBuildingSuperList.Clear();
        this.SetSelectBuilding(null);

    }

    /// <summary>
    /// Shared loop for HideAllBuilding and FixedUpdate that skips null entries.
    /// </summary>
    private void ForEach(Action<BuildingSuper> action)
    {
        foreach (var v in this.mBuildingSuperList)
        {
            if (v == null) continue;
            action(v);
        }
    }

    //客户端__建筑物的父类
    public BuildingSuper CreateForClient(Data_Building buildingData)
    {
        // For fortress data, whatever the view manager holds at that position is released before
        // the new object is built.
        if (buildingData.Type == BuildingType.Fortress)
            GameState.Instance.ViewManager.ReleaseFortress(buildingData.Position);

        // The factory picks a subclass by current area. The protagonist ID is passed so the world
        // factory can compare it with the building's owner.
        BuildingSuper building = CreateBuildingSuper(buildingData, GameData.Instance.mProtagonist.mID); //创建建筑总管理者

        building.LoadRes(buildingData);

        return building;
    }

    /// <summary>
    /// 搜寻粒子发射器
    /// </summary>
    /// <param name="x"></param>
    public void SearchparticleEmitter(Transform x, bool IsShow)
    {
        // Walks all descendants depth first. A child with a legacy particle emitter has emission
        // and activity toggled; otherwise its legacy Animation is played or stopped. The recursion
        // goes into every child either way.
        if (x == null) return;
        foreach (Transform tor in x)
        {
            if (null != tor.particleEmitter)
            {
                tor.particleEmitter.emit = IsShow;
                tor.particleEmitter.gameObject.active = IsShow;
            }
            else if (null != tor.animation)
            {
                if (IsShow)
                    tor.animation.Play();
                else
                    tor.animation.Stop();
            }
            SearchparticleEmitter(tor, IsShow);
        }
    }
    /// <summary>
    /// 建筑动画播放与否
    /// </summary>
    public void BuildingAnimation(bool IsPlaying)
    {
        // Only buildings in the current territory map whose surface has a scene object are
        // touched.
        foreach (KeyValuePair<int, BuildingUnion> dic in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            if (dic.Value != null && dic.Value.mSurface != null && null != dic.Value.mSurface.sceneObj && null != dic.Value.mSurface.sceneObj.transform)
                SearchparticleEmitter(dic.Value.mSurface.sceneObj.transform, IsPlaying);
        }
    }

    //异步创建建筑
    public BuildingSuper AsyncCreateBuilding(BuildingUnion buildingUnion)      //在资源加载完成后再生成对象
    {
        // The object is set up fully before it joins mBuildingSuperList. Lookups by ID cannot find
        // it until this method has finished.
        BuildingSuper bs = CreateForClient(buildingUnion.mData);
        bs.SetBuildingData(buildingUnion);
        bs.OnUpdateUIData();

        BuildingBarracks barrack = bs as BuildingBarracks;
        if (barrack != null)
        {
            // Each military type this building type can train gets a production record in the
            // territory, and each record is handed to the barracks.
            List<Data_MilitaryType> listMilitaryType = GameData.Instance.FindAllMilitaryTypeByBuildingType(buildingUnion.mData.Type);

            foreach (Data_MilitaryType militaryType in listMilitaryType)
            {
                Data_MilitaryProduct militaryProduct = GameData.GameLogic.CurrentTerritory.AddMilitaryProduction(buildingUnion.mData.ID, militaryType.ID);
                barrack.SetMilitaryProduct(militaryProduct);
            }
        }

        // A building that is already levelling up when created goes straight into the icon queue.
        if (buildingUnion.mData.Status == BuildingState.LevelUp)    //如果建筑在升级
        {
            if (!buildingConstructionIDList.Exists(i => i == buildingUnion.mData.ID))
            {
                buildingConstructionIDList.Add(buildingUnion.mData.ID); //向头上上面队列里添加一个建造中的建筑物ID
            }
        }

        bs.StopAnimation();
        mBuildingSuperList.Add(bs);

        return bs;
    }

    //建筑物建造完成，问题是: 如果在客户端升级，已经建筑好了一次，然后完成建筑,资源和数据做的要一致
    public void BuildCompleted(int builtID, int level)      //完成建筑
    {
        // Refreshes the matching building. Nothing happens when no building has that ID.
        BuildingSuper bs = GetBuildingByBuildingID(builtID);
        if (bs != null && bs.ID == builtID) bs.RefreshBuilding();
    }

    /// <summary>
    /// 拆除建筑
    /// </summary>
    /// <param name="builtID"></param>
    public void RemoveBuilding(int builtID)
    {
        // The view manager entry is removed first, whether or not a client object exists.
        GameState.Instance.ViewManager.RemoveBuilding(builtID);
        BuildingSuper bSuper = GetBuildingByBuildingID(builtID);
        if (null != bSuper && bSuper.ID == builtID)
        {
            // The destruction effect plays only for a building of level 1 or higher that has a
            // scene object. A level-0 building is released without an effect.
            if (bSuper.mUnion.mData.Level >= 1)
            {
                if (bSuper.sceneObj != null)
                    Global_Func.PlayEffect("DestoryBuildEffect_01", 1f, bSuper.GetCenterPos(), bSuper.sceneObj.transform.rotation);
            }
            bSuper.Release();
            mBuildingSuperList.Remove(bSuper);
        }
    }

    public List<BuildingSuper> GetBuildingByType(BuildingType type)
    {
        List<BuildingSuper> lstBuilding = new List<BuildingSuper>();

        foreach (BuildingSuper bs in mBuildingSuperList)
        {
            if (bs == null) continue;
            // Buildings of level 0 are left out. The result is a new list, empty when nothing
            // matches.
            if (bs.GetBuildingType() == type && bs.GetBuildingLevel() > 0)
                lstBuilding.Add(bs);
        }

        return lstBuilding;
    }
    /// <summary>
    /// 获取土地信息是否可以建造
    /// </summary>
    /// <param name="pos"></param>
    /// <returns>。。。客户端显示的时候，建筑类型的不符合，在主城把迷雾给去除了，需要处理</returns>
    public int CheckGridPlaneValid(int typeid, Vector2 pos, bool checktype)
    {
        // Returns -3 when the cell has no grid info and -5 when the castle level is below the
        // cell's required level; otherwise it returns the cell's state. For example, castle level
        // 3 against buildShouldLevel 5 gives -5.
        GridInfo gi = Global_Func.GetGridInfoByPos((int)(pos.x), (int)(pos.y));
        if (gi == null) return -3;

        if (Global_Func.isCastle() && GetCastleLevel < gi.buildShouldLevel) return -5;
        if (Global_Func.isFortress() && GetCastleLevel < gi.buildShouldLevel) return -5;

        return gi.state;
    }

    /// <summary>
    /// 检查当前坐标是否符合要求
    /// 
    /// </summary>
    /// <param name="typeID"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public int CheckValid(BuildingType typeID, Vector2 pos, bool checktype)
    {
        // Checks run in a fixed order and the first failure wins. The codes are -1 for an unknown
        // type (only when checktype is set), -6 for fog, -2 for an occupied cell, -3 for no grid
        // info, -4 for a disallowed type, and -5 for too low a level; otherwise the cell state is
        // returned.
        Data_BuildingType bt = GameData.Instance.FindBuildingTypeInfoInList(typeID);
        if (bt == null && checktype) return -1;

        FogofWarRevealer fog = GameState.Instance.mCurGameArea.mFogOfWarRevealer;
        if (fog != null)
        {
            // The fog check uses the currently selected cell, not pos. It adds the map start
            // divided by the grid width, so m_x 4, startX 100 and grdwid 10 give gx 14.
            int gx = FACESELECT.m_x + Global_Func.GetMapConfig().startX / FACESELECT.grdwid;
            int gz = FACESELECT.m_z + Global_Func.GetMapConfig().startZ / FACESELECT.grdwid;
            int sceneid = (int)GameData.GameLogic.CurrentScene;
            // Yields -6 when the revealer allows sending an army there and the territory's fog
            // status for this scene is true.
            if (fog.IsAbleSendArmy(gx,gz) == true && GameData.GameLogic.CurrentTerritory.GetGridFogStatus(sceneid,gx,gz) ==true)
            {
                return -6;
            }
        }

        if (GetBuildingByBuildingPos(((int)pos.x), ((int)pos.y)) != null) return -2;  //坐标此位置已经被占用

        GridInfo gi = Global_Func.GetGridInfoByPos((int)(pos.x), (int)(pos.y));
        if (gi == null) return -3;                                                      //服务器的数据为空，数据错误

        if (checktype && !GameData.GameLogic.CheckGridType(typeID, gi.state)) return -4;     //不符合客户端和服务器建筑规定的规范 判断坐标符合

        if (Global_Func.isCastle() && GetCastleLevel < gi.buildShouldLevel) return -5;     //不符合城镇中心的等级

        if (Global_Func.isFortress() && GetCastleLevel < gi.buildShouldLevel) return -5;     //不符合要塞中心的等级

        return gi.state;
    }

    /// <summary>
    /// 建造建筑物的ID队列
    /// </summary>
    /// <param name="buildingid"></param>
    public void ConstructionBuildingIDQueue(int buildingid)
    {
        Debug.Log("ConstructionBuildingIDQueue buildingID = " + buildingid);
        // Duplicate IDs are ignored, so each building shows at most one icon.
        if (!buildingConstructionIDList.Exists(i => i == buildingid))
        {
            buildingConstructionIDList.Add(buildingid);
        }
    }

    /// <summary>
    /// 拷贝一个对象 在指定的位置和选择
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    /// <returns></returns>
    public static UnityEngine.Object Copy(UnityEngine.Object obj, Vector3 pos, Quaternion rot)
    {
        // The clone keeps the source object's name rather than Unity's default name with a
        // "(Clone)" suffix.
        UnityEngine.Object o = UnityEngine.Object.Instantiate(obj, pos, rot);
        o.name = obj.name;
        return o;
    }

    /// <summary>
    /// 拷贝一个对象
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static GameObject Copy(GameObject obj)
    {
        // A null source logs a message and returns null instead of calling Instantiate.
        if (null == obj)
        {
            Debug.Log("obj is null,check it !");
            return null;
        }
        UnityEngine.Object o = UnityEngine.Object.Instantiate(obj);
        o.name = obj.name;
        return o as GameObject;
    }

    /// <summary>
    /// 拷贝一个非game对象
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static UnityEngine.Object Copy(UnityEngine.Object obj)
    {
        if (null == obj)
        {
            Debug.Log("obj is null,check it !");
            return null;
        }
        UnityEngine.Object o = UnityEngine.Object.Instantiate(obj);
        o.name = obj.name;
        return o as UnityEngine.Object;
    }

    /// <summary>
    /// Called from Update, since this class is not a MonoBehaviour. The first call only records a
    /// baseline time. For example, a last time of 10.0 and now 10.25 pass 0.25 to every building's
    /// Update.
    /// </summary>
    void FixedUpdate()
    {
        float now = SafeTime.ServerElapseTime;
        if (latestTime < 0.0f)
        {
            latestTime = now;
            return;
        }
        float elapse = now - latestTime;
        // When no time has passed, or the clock went backwards, the baseline is reset and no
        // building is updated.
        if (elapse <= 0.0f)
        {
            latestTime = now;
            return;
        }
        latestTime = now;

        ForEach((p) =>
        {
            p.Update(elapse);
        });
    }

    private void UpdateBuildingFlagDirction()
    {
        // Crossing up with the camera's forward gives a horizontal vector at right angles to the
        // view. Every level flag gets this same rotation, so all of them face the same way.
        var path = Vector3.Cross(Vector3.up, Camera.main.transform.forward);
        var rot = Quaternion.LookRotation(path);
        foreach(var v in this.mBuildingSuperList)
        {
            if (v == null || v.mLevelObj == null) continue;
            v.mLevelObj.transform.rotation = rot;
        }
    }

    private float MoveLastTime;
    //显示所有过程tips的条件
    public bool ShowAllFrocessTips { get; set; }
    /// <summary>
    /// Effects and flag facing run first, then the tip flag is computed, then buildings advance
    /// through FixedUpdate, and finally the tips manager updates.
    /// </summary>
    public void Update()
    {
        CreateEffect();
        UpdateBuildingFlagDirction();
        if (GameState.Instance.mCameraController.IsMoving())
        {
            MoveLastTime = Time.time;
        }
        this.ShowAllFrocessTips = GameState.Instance.TouchCount == 1 && Time.time - this.MoveLastTime >= 0.5f;
        FixedUpdate();
        if (BuildingTipsManager.Current != null)
        {
            BuildingTipsManager.Current.Update();
        }
    }

    public BuildingSuper GetBuildingByBuildingPos(int posX, int posY)
    {
        // Returns the first building on that grid cell, or null when none is there.
        return this.mBuildingSuperList.Find(i => i != null && i.posX == posX && i.posY == posY);
    }

    public BuildingSuper GetBuildingByBuildingID(int buildingID)
    {
        return this.mBuildingSuperList.Find(i => i != null && i.ID == buildingID);
    }

    /// <summary>
    /// 军团生产中
    /// 时间到达的时候服务器通知客户端军队生产完成
    /// </summary>
    /// <param name="buildingID"></param>
    public void ProductMilitaryComplete(int buildingID, Enum_MilitaryType militaryType, int nProcessedNumber)
    {
        //根据建筑物ID查找建筑物
        BuildingBarracks build = (BuildingBarracks)GetBuildingByBuildingID(buildingID);
        // Only an unknown ID reaches this warning. The cast above requires any building found to
        // be a BuildingBarracks.
        if (build == null)
        {
            Debug.LogWarning("can't find building. buildingID: " + buildingID);
            return;
        }

        build.ProductMilitaryComplete(militaryType, nProcessedNumber);
    }

    /// <summary>
    /// 生产军队
    /// </summary>
    /// <param name="buildingID"></param>
    public void ProductMilitary(int buildingID, Enum_MilitaryType militaryType, int nMilitaryNumber)
    {
        // Looks up the barracks by ID and passes the order on. An unknown ID only logs a warning.
        BuildingBarracks build = (BuildingBarracks)GetBuildingByBuildingID(buildingID);
        if (build == null)
        {
            Debug.LogWarning("can't find building. buildingID: " + buildingID);
            return;
        }

        build.ProductMilitary(militaryType, nMilitaryNumber);
    }

    /// <summary>
    /// 解散士兵
    /// 取消生产
    /// </summary>
    /// <param name="buildingID"></param>
    /// <param name="nMilitaryType">军队类型</param>
    /// <param name="nMilitaryNumber">解散数量</param>
    public void DismissMilitary(int buildingID, Enum_MilitaryType nMilitaryType, int nMilitaryNumber)
    {
        // Cancels production or dismisses troops through the barracks. An unknown ID only logs a
        // warning.
        BuildingBarracks build = (BuildingBarracks)GetBuildingByBuildingID(buildingID);
        if (build == null)
        {
            Debug.LogWarning("can't find building. buildingID: " + buildingID);
            return;
        }

        build.DismissMilitary(nMilitaryType, nMilitaryNumber);
    }

    /// <summary>
    /// 直接设置建筑物
    /// </summary>
    /// <param name="militaryProduct"></param>
    public void SetMilitaryProduct(Data_MilitaryProduct militaryProduct)
    {
        BuildingSuper bs = GetBuildingByBuildingID(militaryProduct.Building);
        // Returns without a warning when the ID has no building or names one that is not a
        // barracks. The second lookup then finds the same object.
        if (!(bs is BuildingBarracks)) return;

        BuildingBarracks build = (BuildingBarracks)GetBuildingByBuildingID(militaryProduct.Building);
        if (build == null)
        {
            Debug.LogWarning("can't find building. buildingID: " + militaryProduct.Building);
            return;
        }

        build.SetMilitaryProduct(militaryProduct);
    }

    public void ResetAll()
    {
        Debug.Log("ResetAll");
    }

    /// <summary>
    /// 初始province的时候有这种类型的建筑 
    /// </summary>
    /// <param name="result"></param>
    /// <param name="buildingId"></param>
    public void CancelConstructing(int result, int buildingId)      //取消建造中建筑物
    {
        Debug.Log("CancelConstructing:" + buildingId + " " + this.mBuildingSuperList.Count);
        // Only the scene object is released through DynamicTerrain before the entry leaves the
        // list. Any queued icon ID for it is skipped later, because the lookup then returns null.
        BuildingSuper _building = GetBuildingByBuildingID(buildingId);
        if (_building != null)
        {
            DynamicTerrain.ReleaseObj(_building.sceneObj);
            mBuildingSuperList.Remove(_building);
        }
    }

    /// <summary>
    /// 得到城市级别
    /// </summary>
    public int GetCastleLevel
    {
        get
        {
            // Read from the current territory on every access; nothing is cached.
            return GameData.GameLogic.CurrentTerritory.mCastleLevel;
        }
    }

    /// <summary>
    /// 重置土地等级
    /// </summary>
    /// <returns></returns>
    public void ResetCastleLevel()
    {
        // Does nothing outside the castle area. Castle level 4, for example, sets ground level 3
        // and ground plane 4.
        CastleArea mCastleArea = GameState.Instance.mCastleArea;
        if (mCastleArea == null) return;
        Debug.Log("ResetCastleLevel");
        GameState.Instance.mCastleArea.grd_mgr.SetGroundLevel(GetCastleLevel - 1);
        GameState.Instance.mCastleArea.grd_mgr.SetGroundPlane(GetCastleLevel);
    }

    /// <summary>
    /// 重置特定区域关系积分等级
    /// </summary>
    public void ResetProvinceLevel()
    {
        // Does nothing when there is no province area; otherwise the province refreshes its own
        // level.
        ProvinceArea mProvinceArea = GameState.Instance.mProvinceArea;
        if (mProvinceArea == null) return;
        mProvinceArea.RefreshPrivinceLevel();
    }

    /// <summary>
    /// 重置要塞等级
    /// </summary>
    public void ResetFortressLevel()
    {
        // Same level rule as ResetCastleLevel, applied to the fortress ground.
        FortressArea mFortressArea = GameState.Instance.mFortressArea;
        if (mFortressArea == null) return;
        //初始化地表信息
        mFortressArea.grd_mgr.SetGroundLevel(GetCastleLevel - 1);
        mFortressArea.grd_mgr.SetGroundPlane(GetCastleLevel);
    }

    public void CreateEffect()
    {
        // Runs Process for each territory building with an active upgrade and a surface, but only
        // while GetLeftTime returns more than 3.
        if (GameData.GameLogic.CurrentTerritory == null) return;
        foreach (var v in GameData.GameLogic.CurrentTerritory.mBuildingMap)
        {
            var beUpgrading = v.Value.mUpgrading;
            if (beUpgrading == null) continue;

            if (beUpgrading.mUnion == null || beUpgrading.mUnion.mSurface == null) continue;

            if (beUpgrading.GetLeftTime() > 3)
                beUpgrading.Process();
        }
    }

    public bool VisibleBuildingIconQuque { get; set; }
    /// <summary>
    /// Province buildings draw interaction tips. The world view draws tips by touch count, and
    /// every other area, province included, draws the hover tip plus the tips of upgrading
    /// buildings.
    /// </summary>
    public void OnGUI()
    {
        if (VisibleBuildingIconQuque)
            ShowBuildingIconQueue();

        if (Global_Func.isProvince())
        {
            foreach (var v in mBuildingSuperList)
            {
                if (v != null) v.DrawInteractTips();
            }
        }
        if (Global_Func.isWorld())
        {
            // With one touch every building draws its tip. Otherwise only upgrading buildings keep
            // theirs and the rest are released.
            if (GameState.Instance.TouchCount == 1)
            {
                foreach (var v in mBuildingSuperList)
                {
                    if (v != null) v.DrawTips();
                }
            }
            else
            {
                foreach (var v in mBuildingSuperList)
                {
                    if (v == null) continue;
                    if (v.mUnion.BeUpgrading()) v.DrawTips();
                    else v.ReleaseTip();
                }
            }
        }
        else
        {
            //在城内,添加对鼠标所在建筑的tips绘制
            if (tipBuilding != null && null != tipBuilding.sceneObj &&
                !GameState.Instance.mCameraController.IsStareMode() && FACESELECT.valid && !tipBuilding.mUnion.BeUpgrading())
            {
                tipBuilding.DrawTips();
            }

            //单独绘制出升级中建筑的tips
            foreach (var v in this.mBuildingSuperList)
            {
                if (v != null && v.mUnion.BeUpgrading())
                {
                    v.DrawTips();
                }
            }
        }
    }

    /// <summary>
    /// 队列处理，实时比例进度条
    /// </summary>
    private void ShowBuildingIconQueue()
    {
        // Slot i stacks upward from the bottom-right corner, 90 pixels per slot above a 60-pixel
        // margin: slot 0's box starts at height minus 150 and slot 1's at height minus 240.
        for (int i = 0; i < buildingConstructionIDList.Count; i++)
        {
            BuildingSuper _building = GetBuildingByBuildingID(buildingConstructionIDList[i]);
            if (_building == null) continue;

            // Only the local protagonist's own buildings are shown. Others stay in the list but
            // are skipped.
            if (_building.mUnion.mData.Owner != GameData.GameLogic.CurrentTerritory.mProtagonist.mID) continue; //说明不是自己升级的建筑

            // Progress is truncated to an integer, so values from 0 up to just below 1 keep the
            // icon. The scrollbar maps progress to 0 to 100, so 0.37 shows as 37.
            if (_building.mUnion.BeUpgrading() && (int)(_building.mUnion.mUpgrading.GetProgress()) != 1)
            {
                Texture tex = GameData.GetIconByName(_building.GetBuildingSpriteName()); ;//获取图片名称

                GUI.Box(new Rect(Screen.width - 90, Screen.height - 90 * (i + 1) - 60, 85, 90), string.Empty);
                GUI.DrawTexture(new Rect(Screen.width - 85, Screen.height - 90 * (i + 1) - 60, 100, 100), tex);
                GUI.HorizontalScrollbar(new Rect(Screen.width - 85, Screen.height - 90 * (i + 1) + 70 - 60, 80, 10),
                    0.0f, _building.mUnion.mUpgrading.GetProgress() * 100, 0.0f, 100.0f);
            }
            else
            {
                // A building that is no longer upgrading leaves the queue during drawing.
                buildingConstructionIDList.RemoveAt(i);
            }
        }
    }

    public void UpdateBuildingOnMouseOver()
    {
        // Viewer mode clears the hover building without releasing its tip.
        if (GameData.GameLogic.IsViewerMode)
        {
            tipBuilding = null;
            return;
        }

        if (!FACESELECT.valid) { if (tipBuilding != null) tipBuilding.ReleaseTip(); tipBuilding = null; }
        BuildingSuper t = GetBuildingByBuildingPos(FACESELECT.m_x, FACESELECT.m_z);
        // When the pointer moves to a different building, or to none, the old tip is released
        // before the reference is replaced.
        if (t != tipBuilding)
        {
            if (tipBuilding != null) tipBuilding.ReleaseTip();
            this.tipBuilding = t;
        }
    }

    /// <summary>
    /// Maps castle and province building types to subclasses. Several types share a class, and any
    /// type not listed becomes a plain BuildingSuper.
    /// </summary>
    private BuildingSuper CreateBuildingSuperOnCastleAndProvince(Data_Building data)
    {
        switch (data.Type)
        {
            case BuildingType.Barracks:
            case BuildingType.ArcheryRange:
            case BuildingType.Stables:
                return new BuildingBarracks();
            case BuildingType.Market:
                return new BuildingMarket();
            case BuildingType.TownCenter:
                return new BuildingTownCenter();
            case BuildingType.House:
            case BuildingType.Food_Warehouse:
            case BuildingType.Wood_Warehouse:
            case BuildingType.Ore_Warehouse:
            case BuildingType.Preciousstone_Warehouse:
                return new BuildingWarehouse();
            case BuildingType.LumberMill:
            case BuildingType.Mine:
            case BuildingType.CropField:
            case BuildingType.PreciousstoneMine:
                return new BuildingMine();
            case BuildingType.Tavern:
                return new BuildingTavern();
            case BuildingType.Temple:
                return new BuildingTemple();
            case BuildingType.Blacksmith:
                return new BuildingBlackSmith();
            case BuildingType.Academy:
                return new BuildingAcademy();
            case BuildingType.WarInstitute:
                return new BuildingWarInstitute();
            case BuildingType.KnightsHall:
                return new BuildingKnightsHall();
            case BuildingType.BarbarianVillage:
                return new BuildingBarbarianVillage();
            case BuildingType.TownCenter_pro:
                return new BuildingTownCenter() { mBeProvince = true };
            case BuildingType.FortressKnightsHall:
                return new BuildingFortressKnightHall();
            case BuildingType.ResourceStash:
            case BuildingType.TreasureStash:
            case BuildingType.FallenKnight:
            case BuildingType.HiddenVillage:
            case BuildingType.DarkCave:
            case BuildingType.HiddenGlade:
            case BuildingType.TravellingMercenaries:
                return new BuildingStash(data.Type);
            case BuildingType.Embassy:
                return new Building_Embassy();
            default:
                return new BuildingSuper();
        }
    }

    private BuildingSuper CreateBuildingSuperOnWorld(Data_Building data, int playerID)
    {
        // In the world view any building with a nonzero owner other than playerID becomes a
        // BuildingFortress, whatever its type. Owner 0 or the player's own buildings go by type.
        if (data.Owner != 0 && playerID != data.Owner)
        {
            return new BuildingFortress();
        }

        switch (data.Type)
        {
            case BuildingType.LumberMill:
            case BuildingType.Mine:
            case BuildingType.CropField:
            case BuildingType.PreciousstoneMine:
                return new BuildingMine();
            case BuildingType.Fortress:
                return new BuildingFortress();
            case BuildingType.TownCenter_pro:
                return new BuildingTownCenter() { mBeProvince = true };
            case BuildingType.FortressKnightsHall:
                return new BuildingFortressKnightHall();
            case BuildingType.BarbarianVillage:
                return new BuildingBarbarianVillage();
            case BuildingType.ResourceStash:
            case BuildingType.TreasureStash:
            case BuildingType.FallenKnight:
            case BuildingType.HiddenVillage:
            case BuildingType.DarkCave:
            case BuildingType.HiddenGlade:
            case BuildingType.TravellingMercenaries:
                return new BuildingStash(data.Type);
            default:
                return new BuildingSuper();
        }
    }

    private BuildingSuper CreateBuildingSuperOnFortress(Data_Building data, int playerID)
    {
        // The fortress area uses the castle and province mapping unchanged.
        return CreateBuildingSuperOnCastleAndProvince(data);
    }

    /// <summary>
    /// The parameter is the full building data. Area checks run castle or province first, then
    /// world, then fortress, and a plain BuildingSuper is returned when no area matches.
    /// </summary>
    public BuildingSuper CreateBuildingSuper(Data_Building typeID, int playerID)
    {
        if (Global_Func.isCastle() || Global_Func.isProvince())
        {
            return CreateBuildingSuperOnCastleAndProvince(typeID);
        }
        else if (Global_Func.isWorld())
        {
            return CreateBuildingSuperOnWorld(typeID, playerID);
        }
        else if (Global_Func.isFortress())
        {
            return CreateBuildingSuperOnFortress(typeID, playerID);
        }
        return new BuildingSuper();
    }

    public void RefreshBuilding()
    {
        // Every entry in the list is asked to refresh, in list order.
        if (mBuildingSuperList == null) return;

        foreach (var v in mBuildingSuperList)
        {
            v.RefreshBuilding();
        }
    }
}
