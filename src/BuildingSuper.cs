/*
 * Turns one building's data into its scene presence: a pooled model, a level marker, an ownership
 * flag, an upgrade frame, effects and a head-up tip board. SetBuildingData binds a BuildingUnion,
 * whose mData supplies type, level, owner, position and status, and places the model. LoadRes
 * (re)creates the model and marker from that data, and RefreshBuilding chains LoadRes,
 * SetBuildingData and OnUpdateUIData to rebuild after a change. The one-second fade-in swaps
 * renderer shaders to an alpha-blend shader, keeps the originals in mMatShaderMap by traversal
 * index, raises alpha in Update and then restores them in the same traversal order. Separately,
 * STM records each material with its shader in matlist, so ResetAlpha can put shaders back when
 * Release returns the model to DynamicTerrain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingSuper
{
    /// <summary>
    /// Set only by LoadRes for barbarian villages whose EncounterRewardID falls in 1 to 3999; any
    /// other building keeps its earlier value.
    /// </summary>
    public Enum_BabarianVillageType babarianType;

    /// <summary>
    /// Most members dereference mUnion.mData and the constructor does not set it, so
    /// SetBuildingData must run before them.
    /// </summary>
    public BuildingUnion mUnion;

    private Color mColor = Color.white;
    /// <summary>
    /// Model instance from DynamicTerrain, created by LoadRes; until then it is null and several
    /// methods return early.
    /// </summary>
    public GameObject sceneObj;
    /// <summary>
    /// Level marker parented under sceneObj; LoadRes replaces it and Release returns it to
    /// DynamicTerrain.
    /// </summary>
    public GameObject mLevelObj;


    /// <summary>
    /// 中心X
    /// </summary>
    public int posX;
    /// <summary>
    /// 中心Z
    /// </summary>
    public int posY;
    /// <summary>
    /// 中心位置
    /// </summary>
    public Vector3 pos3D;

    /// <summary>
    /// Fade-in state: RefreshBuilding sets both fields and Update reads them, clearing the flag
    /// once a second has passed.
    /// </summary>
    public bool isShowingFadeIn = false;

    public float fadeInStartTime;

    public GameObject mFlag;
    public GameObject mUpgradingEffect;
    /// <summary>
    /// STM appends entries each time it runs; GetDiffuseShader takes the first match, so a material
    /// recorded twice yields its earliest shader.
    /// </summary>
    public List<TMaterial> matlist = new List<TMaterial>();

    /// <summary>
    /// Tip board built by DrawTips and turned toward the camera in Update; while it is non-null
    /// DrawTips builds no new one until ReleaseTip clears it.
    /// </summary>
    protected GameObject m_tipObj;

    /// <summary>
    /// Keys are the running material index from ChangeAlphaShader's depth-first walk, so restoring
    /// needs the same hierarchy in the same order.
    /// </summary>
    Dictionary<int, Shader> mMatShaderMap = new Dictionary<int, Shader>();

    public BuildingSuper() { HideForViewer = false; }

    /// <summary>
    /// Upgrade frame scale by building level, used by AddUpgradeFrame; the nine entries cover
    /// levels 0 to 8, for example level 4 gives 0.85.
    /// </summary>
    static float[] m_scale = { 0.5700002f,
        0.6210906f,
        0.6689751f,
        0.7634971f,
        0.85f,
        0.9f,
        0.94f,
        0.97f,
        0.9991001f,
    };
    /// <summary>
    /// These read straight through mUnion.mData, so they throw a NullReferenceException while no
    /// union is bound.
    /// </summary>
    public int Position { get { return mUnion.mData.Position; } }
    public int ID { get { return mUnion.mData.ID; } }
    public Data_Building Data_Building { get { return mUnion.mData; } }
    /// <summary>
    /// The base building offers no visitor action and returns false; subclasses may override.
    /// </summary>
    public virtual bool VisterOperate()
    {
        return false;
    }

    /// <summary>
    /// 更新世界数据后UI的显示逻辑
    /// </summary>
    public virtual void OnUpdateUIData()
    {
        // The base version only refreshes the bounty portraits in PlayerSprites.
        SetPlayer();
    }
    /// <summary>
    /// 建筑的中心位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetCenterPos() { return null == sceneObj ? pos3D : sceneObj.transform.position; }

    public int GetID() { return mUnion.mData.ID; }

    public BuildingState GetBuildingState() { return mUnion.mData.Status; }

    public virtual void DrawInteractTips()
    {

    }
    
    /// <summary>
    /// 绘制头顶Tips
    /// </summary>
    public virtual void DrawTips()
    {
        // Draws nothing when GetGridFogStatus returns true for this building's grid cell in the
        // current scene.
        if (GameData.GameLogic.CurrentTerritory.GetGridFogStatus((int)GameData.GameLogic.CurrentScene, posX, posY))
        {
            return;
        }
        Vector3 tipPos = Camera.main.WorldToScreenPoint(GetCenterPos());
        bool bUpgrading = mUnion.BeUpgrading();
        float x = tipPos.x + 138f;
        float y = Screen.height - tipPos.y;
        // The owner of an upgrading building gets the shared upgrade tip window, rebound only when
        // it is hidden or showing another building, and moved to the building centre on every
        // call.
        if (bUpgrading && GameData.GameLogic.mUser.mPlayer == Data_Building.Owner)
        {
            if (!GameState.Instance.mTipBuildingUpgrade.IsVisible || GameState.Instance.mTipBuildingUpgrade.Building != this)
            {
                GameState.Instance.mTipBuildingUpgrade.Show(this, GameData.Language[GetDisplayName()]);
                GameState.Instance.mTipBuildingUpgrade.ShowWindow();
            }
            GameState.Instance.mTipBuildingUpgrade.UpdatePosition(GetCenterPos());
        }
        else
        {
            // Outside that case the board is built once; later calls return here until ReleaseTip
            // clears m_tipObj.
            if (null != m_tipObj)
            {
                return;
            }
            string name = GameData.GameLogic.mUser.GetPlayerName(Data_Building.Owner);

            // The key is "idbuildingid" plus the ID, with the ID left out when TerritoryModel is
            // 1, so ID 57 gives "idbuildingid57". In the castle only the display name is shown; an
            // unowned building shows its name with coordinates, and an owned one puts the player
            // name and coordinates in the last argument.
            if (Global_Func.isCastle())
            {
                name = string.Empty;
                m_tipObj = BuildingTipsManager.Current.DrawTipBoard(sceneObj,
                    string.Format("idbuildingid{0}",
                        (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 1 ? string.Empty : mUnion.mData.ID.ToString())),
                    string.Format("{0}", GetDisplayName()), name);
            }
            else if (name == string.Empty)
            {
                m_tipObj = BuildingTipsManager.Current.DrawTipBoard(sceneObj, string.Format("idbuildingid{0}", (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 1 ? string.Empty : mUnion.mData.ID.ToString())), string.Format("{0} ({1},{2})", GetDisplayName(), posX, posY), name);
            }
            else
            {
                m_tipObj = BuildingTipsManager.Current.DrawTipBoard(sceneObj, string.Format("idbuildingid{0}", (GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel == 1 ? string.Empty : mUnion.mData.ID.ToString())), string.Empty, string.Format("{0}[c9c575] ({1},{2})", name, posX, posY));
            }
        }
    }
    string strLv;
    Rect windowRect;
    GUIContent tooltips_title;
    float upgrading_tips_current_time;
    bool mColorInit = false;

    /// <summary>
    /// 释放建筑上的Tips
    /// </summary>
    public void ReleaseTip()
    {
        // Detaching first stops the board following sceneObj's transform; clearing the reference
        // lets DrawTips build a new one.
        if (null != m_tipObj)
        {
            m_tipObj.transform.parent = null;
            DynamicTerrain.ReleaseObj(m_tipObj);
            m_tipObj = null;
        }
    }

    public void CreateEffect(Enum_BuildingEffect TypeID)
    {
        // No effect is played before a model exists, because each effect takes sceneObj's
        // rotation.
        if (null == sceneObj)
        {
            return;
        }
        switch (TypeID)
        {
            case Enum_BuildingEffect.BuildingProcess:
                Global_Func.PlayEffect("BuildProcessEffect_01", 5f, GetCenterPos(), sceneObj.transform.rotation);
                break;
            case Enum_BuildingEffect.UpgradingProcess:
                // The upgrading effect stands at ground height 0 under the centre, not at the
                // centre's height.
                Vector3 cpos = GetCenterPos();
                Global_Func.PlayEffect("BuildProcessEffect_02", 8f, new Vector3(cpos.x, 0f, cpos.z), sceneObj.transform.rotation);
                break;
            case Enum_BuildingEffect.BuildingComplete:
                Global_Func.PlayEffect("BuildCompleteEffect_01", 3f, GetCenterPos(), sceneObj.transform.rotation);
                break;
            case Enum_BuildingEffect.UpgradingComplete:
                // Town centres get their own completion effect; every other type shares the third
                // one.
                if (mUnion.mData.Type == BuildingType.TownCenter)
                {
                    Global_Func.PlayEffect("BuildCompleteEffect_02", 3f, GetCenterPos(), sceneObj.transform.rotation);
                }
                else
                {
                    Global_Func.PlayEffect("BuildCompleteEffect_03", 3f, GetCenterPos(), sceneObj.transform.rotation);
                }
                break;
            case Enum_BuildingEffect.UpgradingBegin:
                // Upgrade start attaches the persistent frame through AddUpgradeFrame rather than
                // calling PlayEffect.
                AddUpgradeFrame();
                break;
            default:
                break;
        }
    }

    public void PlayRewardEffect(Enum_EffectRewardType mine)
    {
        // The reward type picks the effect name; sceneObj must already exist because its rotation
        // is read below.
        string effectString = string.Empty;
        switch (mine)
        {
            case Enum_EffectRewardType.Food:
                effectString = "Help_Eachother_Food";
                break;
            case Enum_EffectRewardType.Gold:
                break;
            case Enum_EffectRewardType.Ore:
                effectString = "Help_Eachother_Ore";
                break;
            case Enum_EffectRewardType.PreciousStone:
                effectString = "Help_Eachother_Gems";
                break;
            case Enum_EffectRewardType.Wood:
                effectString = "Help_Eachother_Wood";
                break;
            default:
                break;
        }
        Global_Func.PlayEffect(effectString, 3f, GetCenterPos(), sceneObj.transform.rotation);
    }

    public void AddUpgradeFrame()
    {
        // The frame prefab name is the type-data name plus "_Upgrade", and the frame is parented
        // under sceneObj at the building centre, so sceneObj must be loaded.
        string frame = GetName() + "_Upgrade";
        mUpgradingEffect = DynamicTerrain.CreateObj(frame, ModelType.BuildUpgrading);
        mUpgradingEffect.transform.position = GetCenterPos();
        mUpgradingEffect.transform.parent = sceneObj.transform;
        // Crop fields use unit scale and shift by -2 on x and z along the frame's own axes; other
        // types scale by m_scale at the building level.
        if (GetBuildingType() == BuildingType.CropField)
        {
            mUpgradingEffect.transform.LocalScaleX(1f);
            mUpgradingEffect.transform.LocalScaleY(1f);
            mUpgradingEffect.transform.LocalScaleZ(1f);
            mUpgradingEffect.transform.Translate(-2f, 0f, -2f);
        }
        else
        {
            mUpgradingEffect.transform.LocalScaleX(m_scale[GetBuildingLevel()]);
            mUpgradingEffect.transform.LocalScaleY(m_scale[GetBuildingLevel()]);
            mUpgradingEffect.transform.LocalScaleZ(m_scale[GetBuildingLevel()]);
        }
        // STM runs after parenting, so the frame's materials are recorded in matlist with the
        // building's before animations start.
        STM();
        StartAnimation();
    }

    public void RemoveUpgradeFrame()
    {
        if (null != mUpgradingEffect)
        {
            DynamicTerrain.ReleaseObj(mUpgradingEffect);
            mUpgradingEffect = null;
        }
        // A building that is currently selected keeps animating; StopAnimation also returns on its
        // own while the union is still upgrading.
        if (NewBuildingMgr.Mgr.GetSelectBuilding() != this)
        {
            StopAnimation();
        }
    }
    /// <summary>
    /// Pool name the current sceneObj was created under; LoadRes and Release pass it back when
    /// releasing that object.
    /// </summary>
    protected string m_buildName;

    public void LoadRes(Data_Building buildingData)
    {
        // Without type info LoadRes returns and leaves any existing model untouched.
        Data_BuildingType buildingInfo = GameData.Instance.FindBuildingTypeInfoInList(buildingData.Type);
        if (null == buildingInfo)
        {
            return;
        }
        string modelName = buildingInfo.Name;

        // For barbarian villages the reward ID range picks the variant and model, for example 1500
        // gives Archer; IDs of 0 or below, or 4000 and above, keep the type name.
        if (buildingInfo.ID == BuildingType.BarbarianVillage)
        {
            if (buildingData.EncounterRewardID > 0 && buildingData.EncounterRewardID < 1000)
            {
                babarianType = Enum_BabarianVillageType.FootMan;
                modelName = "BarbarianVillage";
            }
            else if (buildingData.EncounterRewardID >= 1000 && buildingData.EncounterRewardID < 2000)
            {
                babarianType = Enum_BabarianVillageType.Archer;
                modelName = "Archery _Range_rebel";
            }
            else if (buildingData.EncounterRewardID >= 2000 && buildingData.EncounterRewardID < 3000)
            {
                babarianType = Enum_BabarianVillageType.Horse;
                modelName = "Barbarian_stable";
            }
            else if (buildingData.EncounterRewardID >= 3000 && buildingData.EncounterRewardID < 4000)
            {
                babarianType = Enum_BabarianVillageType.Special;
                modelName = "Rebel_barracks";
            }
        }

        if (sceneObj != null)
        {
            // The old model is released under its old name before m_buildName is overwritten
            // below.
            DynamicTerrain.ReleaseObj(sceneObj, m_buildName);
            sceneObj = null;
        }

        // Resource stashes use one model for every level; other buildings append the level, so
        // level 3 gives the model name plus "_3".
        m_buildName = isResourceStash() ? modelName : modelName + "_" + buildingData.Level;
        sceneObj = DynamicTerrain.CreateObj(m_buildName, ModelType.Build);
        if (!isResourceStash())
        {
            GameObject levelShow = DynamicTerrain.CreateObj("BuildLevel_" + buildingData.Level, ModelType.GameObject);
            // Both scales are set to one before parenting, so the marker's offset below is
            // measured with sceneObj unscaled.
            sceneObj.transform.localScale = levelShow.transform.localScale = Vector3.one;
            levelShow.transform.parent = sceneObj.transform;

            float levelScale;
            //城堡按照图片大小摆放
            if (buildingData.Type == BuildingType.TownCenter)
            {
                // The marker offset factor depends on type and level: town centres use 1.3 up to
                // level 3, 1.5 up to 7 and 1.7 above; the four listed types use 1; all others use
                // 0.8, 0.95 and 1.1.
                levelScale = buildingData.Level <= 3 ? 1.3f : (buildingData.Level <= 7 ? 1.5f : 1.7f);
            }
            else if (buildingData.Type == BuildingType.TownCenter_pro ||
                buildingData.Type == BuildingType.FortressKnightsHall ||
                buildingData.Type == BuildingType.BarbarianVillage ||
                buildingData.Type == BuildingType.CropField)
            {
                levelScale = 1f;
            }
            else
            {
                levelScale = buildingData.Level <= 3 ? 0.8f : (buildingData.Level <= 7 ? 0.95f : 1.1f);
            }

            float mouseScale = NewBuildingMgr.mMouseIconScale;
            float sideLength = FACESELECT.grdwid / 2f;
            // The marker sits below and back from the model on both x and z; with mouse scale 1,
            // grdwid 4 and levelScale 1.5 the offset is 3 on x and z and 1 down.
            Vector3 offset = new Vector3(mouseScale * sideLength * levelScale, 1f, mouseScale * sideLength * levelScale);
            levelShow.transform.position = sceneObj.transform.position - offset;
            // The previous marker is released only after the new one exists, and the field then
            // holds the new one.
            if (mLevelObj != null)
            {
                DynamicTerrain.ReleaseObj(mLevelObj);
                mLevelObj = null;
            }
            mLevelObj = levelShow;
        }
        // The marker was placed while sceneObj's scale was one, so this scale also multiplies the
        // marker's offset from the building by mBuildingLocalScale.
        sceneObj.transform.localScale = new Vector3(NewBuildingMgr.mBuildingLocalScale, NewBuildingMgr.mBuildingLocalScale, NewBuildingMgr.mBuildingLocalScale);


    }
    public virtual void RefreshBuilding()
    {
        // Only an already loaded building is rebuilt; otherwise nothing happens.
        if (sceneObj != null)
        {
            isShowingFadeIn = true;
            fadeInStartTime = Time.timeSinceLevelLoad;
            LoadRes(mUnion.mData);
            // This must follow LoadRes because the fresh model starts unplaced; SetBuildingData
            // positions it, adds the flag and components and records materials.
            SetBuildingData(mUnion);
            OnUpdateUIData();//建造或升级完成后 设置坐标
            // The map is cleared because ContainsKey would otherwise keep shaders recorded from
            // the replaced model under the same indices.
            mMatShaderMap.Clear();
            int i = 0;
            ChangeAlphaShader(sceneObj.transform, true, ref i);
        }
    }

    public virtual void StopAnimation()
    {
        // Animation control is skipped on the web player platforms and while no model is loaded.
        if (GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer
            || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
        {
            return;
        }
        if (null == sceneObj)
        {
            return;
        }
        // Animations keep running while the union reports an upgrade in progress.
        if (mUnion.BeUpgrading())
        {
            return;
        }
        // Legacy Animation, particle emitter and particle system are stopped on the root here, and
        // on every descendant by the recursive overload.
        if (null != sceneObj.GetComponent<Animation>())
        {
            sceneObj.GetComponent<Animation>().Stop();
        }
        if (null != sceneObj.particleEmitter)
        {
            sceneObj.particleEmitter.emit = false;
        }
        if (null != sceneObj.transform.particleSystem)
        {
            sceneObj.transform.particleSystem.Stop();
        }
        StopAnimation(sceneObj.transform);
    }
    private void StopAnimation(Transform trans)
    {
        // Depth-first over all descendants, handling each child before its own children.
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform childTrans = trans.GetChild(i);
            if (null != childTrans.animation)
            {
                childTrans.animation.Stop();
            }
            if (null != childTrans.particleEmitter)
            {
                childTrans.particleEmitter.emit = false;
            }
            if (null != childTrans.transform.particleSystem)
            {
                childTrans.transform.particleSystem.Stop();
            }
            StopAnimation(childTrans);
        }
    }

    /// <summary>
    /// Mirrors StopAnimation but has no upgrading check, so it starts even during an upgrade.
    /// </summary>
    public virtual void StartAnimation()
    {
        if (GameData.gamePlatform == RuntimePlatform.WindowsWebPlayer
            || GameData.gamePlatform == RuntimePlatform.OSXWebPlayer)
        {
            return;
        }
        if (null == sceneObj)
        {
            return;
        }
        if (null != sceneObj.GetComponent<Animation>())
        {
            sceneObj.GetComponent<Animation>().Play();
        }
        if (null != sceneObj.particleEmitter)
        {
            sceneObj.particleEmitter.emit = true;
        }
        if (null != sceneObj.transform.particleSystem)
        {
            sceneObj.transform.particleSystem.Play();
        }
        StartAnimation(sceneObj.transform);
    }
    private void StartAnimation(Transform trans)
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform childTrans = trans.GetChild(i);
            if (null != childTrans.animation)
            {
                childTrans.animation.Play();
            }
            if (null != childTrans.particleEmitter)
            {
                childTrans.particleEmitter.emit = true;
            }
            if (null != childTrans.transform.particleSystem)
            {
                childTrans.transform.particleSystem.Play();
            }
            StartAnimation(childTrans);
        }
    }
    /// <summary>
    /// Type-data name, used as the prefix of the upgrade frame prefab; subclasses may override.
    /// </summary>
    public virtual string GetName()
    {
        return mUnion.GetTypeData().Name;
    }
    /// <summary>
    /// 获取建筑显示名称
    /// </summary>
    /// <returns></returns>
    public string GetDisplayName() { return Global_Func.GetBuildingName(GetBuildingType()); }
    /// <summary>
    /// 获取建造描述
    /// </summary>
    /// <returns></returns>
    public string GetDescription() { return Global_Func.GetBuildingDescription(GetBuildingType()); }
    /// <summary>
    /// 获取建造类型
    /// </summary>
    /// <returns></returns>
    public BuildingType GetBuildingType() { return mUnion.mData.Type; }
    /// <summary>
    /// 获取建造等级
    /// </summary>
    /// <returns></returns>
    public int GetBuildingLevel() { return mUnion.mData.Level; }

    /// <summary>
    /// Linear search by material reference through matlist; returns null for a material that was
    /// never recorded.
    /// </summary>
    public Shader GetDiffuseShader(Material mat)
    {
        for (int i = 0; i < matlist.Count; i++)
        {
            if (matlist[i].mat == mat)
            {
                return matlist[i].shader;
            }
        }
        return null;
    }
    /// <summary>
    /// 删除城池
    /// </summary>
    public virtual void Release()
    {
        // Shaders are restored from matlist before the model returns to the pool; this assumes
        // sceneObj is loaded.
        ResetAlpha(sceneObj.transform);
        ReleaseTip();
        DynamicTerrain.ReleaseObj(sceneObj, m_buildName);
        sceneObj = null;
        DynamicTerrain.ReleaseObj(mLevelObj);
        mLevelObj = null;
        DynamicTerrain.ReleaseObj(mFlag);
        mFlag = null;
        DynamicTerrain.ReleaseObj(mUpgradingEffect);
        mUpgradingEffect = null;
    }

    /// <summary>
    /// index is shared by reference so every material in the hierarchy gets its own sequential
    /// number. Switching to alpha records a shader only for an index not yet in the map; switching
    /// back reads the same index, so the hierarchy must not change in between or a lookup can miss.
    /// </summary>
    public void ChangeAlphaShader(Transform tf, bool bToAlpha, ref int index)
    {
        if (tf.gameObject.renderer != null)
        {
            // A transform with a particle emitter returns before recursing, so neither it nor its
            // children change shader or use up an index.
            if (null != tf.particleEmitter)//有粒子效果的建筑 
            {
                return;
            }
            foreach (Material item in tf.gameObject.renderer.materials)
            {
                if (bToAlpha)
                {
                    if (!mMatShaderMap.ContainsKey(index))
                    {
                        mMatShaderMap.Add(index, item.shader);
                    }
                    item.shader = GameData.GlobalData.AlphaBlend;
                }
                else
                {
                    item.shader = mMatShaderMap[index];
                }
                index++;
            }
        }
        foreach (Transform item in tf)
        {
            ChangeAlphaShader(item, bToAlpha, ref index);
        }
    }

    /// <summary>
    /// Keeps each material's RGB and replaces only alpha, with the same particle-emitter cut-off as
    /// ChangeAlphaShader.
    /// </summary>
    public void SetAlpha(Transform tf, float alpha)
    {
        if (tf.gameObject.renderer != null)
        {
            if (null != tf.particleEmitter)//有粒子效果的建筑 
            {
                return;
            }
            foreach (Material item in tf.gameObject.renderer.materials)
            {
                item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
            }
        }
        foreach (Transform item in tf)
        {
            SetAlpha(item, alpha);
        }
    }

    public virtual void Update(float elapseSecond)
    {
        if (isShowingFadeIn && sceneObj != null)
        {
            // Alpha equals the seconds since the fade started, for example 0.4 seconds gives 0.4;
            // past one second it clamps to 1, ends the fade and restores original shaders in the
            // same frame.
            float elapseTime = Time.timeSinceLevelLoad - fadeInStartTime;
            if (elapseTime > 1)
            {
                elapseTime = 1f;
                isShowingFadeIn = false;
            }
            SetAlpha(sceneObj.transform, elapseTime);
            if (!isShowingFadeIn)
            {
                int i = 0;
                ChangeAlphaShader(sceneObj.transform, false, ref i);
            }
        }
        if (null != m_tipObj)
        {
            // LookAt points the board's forward axis at the camera using the camera's up, and the
            // half turn about y then points it away from the camera.
            m_tipObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
            m_tipObj.transform.Rotate(0, 180f, 0);
        }
    }

    /// <summary>
    /// Deactivates the whole model hierarchy; sceneObj must exist.
    /// </summary>
    public void Hide() { sceneObj.SetActiveRecursively(false); }

    public bool HideForViewer { get; set; }
    /// <summary>
    /// 显示建筑UI（建造/升级）
    /// </summary>
    public virtual void ShowGUI()
    {
        // Opens a left-anchored form, registers this building with it and shows it as a dialog.
        UI_FormBase win_BuildingMenu = UIWindowManager.Singleton.CreateWindow<UI_FormBase>(UIWindowManager.Anchor.Left);
        win_BuildingMenu.RegisterSelf(this);
        win_BuildingMenu.ShowDialogWindow();
    }

    public void STM()
    {
        // Unity's object test also treats a destroyed sceneObj as false, so no materials are
        // recorded then.
        if (sceneObj)
            SMaterials(sceneObj.transform);
    }

    public void STM(GameObject obj)
    {
        if (null != obj)
            SMaterials(obj.transform);
    }

    /// <summary>
    /// Unlike ChangeAlphaShader this does not skip particle emitters; each material gets the shader
    /// GetDiffuseShader finds for it.
    /// </summary>
    public void ResetAlpha(Transform tf)
    {
        if (tf.gameObject.renderer != null)
        {
            foreach (Material item in tf.gameObject.renderer.materials)
            {
                item.shader = GetDiffuseShader(item);
            }
        }
        foreach (Transform item in tf)
        {
            ResetAlpha(item);
        }
    }

    /// <summary>
    /// Records every material in the hierarchy, depth-first, with its current shader so ResetAlpha
    /// can restore it later.
    /// </summary>
    public void SMaterials(Transform tf)
    {
        if (tf.gameObject.renderer)
        {
            foreach (Material item in tf.gameObject.renderer.materials)
            {
                TMaterial meterial = new TMaterial();
                meterial.shader = item.shader;
                meterial.mat = item;
                matlist.Add(meterial);
            }
        }
        foreach (Transform item in tf)
        {
            SMaterials(item);
        }
    }

    /// <summary>
    /// 请求升级
    /// </summary>
    public void RequestUpGrade()
    {
        // 0 is success; -1, -2 and -3 map to wood, gold and maximum-level messages; any other
        // value shows the generic error.
        int result = mUnion.RequestUpGrade();
        switch (result)
        {
            case 0: //请求升级成功
                break;
            case -1: //木头不足
                TUI.Msg("Not enough wood");
                break;
            case -2: //金币不足
                TUI.Msg("Not enough gold");
                break;
            case -3: //已经是最高级
                TUI.Msg("You already have the highest level!");
                break;
            default:
                TUI.Msg("Upgrade unkown error!!!");
                break;
        }
    }

    /// <summary>
    /// 请求拆除
    /// </summary>
    public void Demolish()
    {
        // Demolition and cancelling are handled entirely by the union.
        mUnion.Demolish();
    }

    public void CancelProgress()
    {
        mUnion.CancelProgress();
    }

    public void AddComponent()
    {
        if (null == sceneObj)
        {
            return;
        }
        // Barracks, archery ranges and stables get a ShowBarrackTrain component told their own
        // type; other types, Fortress included, get none.
        switch (mUnion.mData.Type)
        {
            case BuildingType.Barracks:
            case BuildingType.ArcheryRange:
            case BuildingType.Stables:
                sceneObj.AddComponent("ShowBarrackTrain");
                (sceneObj.GetComponent("ShowBarrackTrain") as ShowBarrackTrain).BarrackType = mUnion.mData.Type;
                break;
            case BuildingType.Fortress:
                break;
        }
    }

    public void AddFlagForBuilding()
    {
        string flagName = string.Empty;
        // Flags appear only in the world scene and never on resource stashes, treasure stashes or
        // barbarian villages.
        if (mUnion.mData.Scene != TerritoryMessage.Enum_Scene.World)
        {
            return;
        }

        if (mUnion.mData.Type == BuildingType.ResourceStash
            || mUnion.mData.Type == BuildingType.TreasureStash
            || mUnion.mData.Type == BuildingType.BarbarianVillage)
        {
            return;
        }

        // Own buildings get Flag_03; owners sharing a nonzero alliance with the protagonist get
        // Flag_02; anyone else, including an owner missing from mPlayerList, gets Flag_01.
        if (mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
        {
            flagName = "Flag_03";
        }
        else
        {
            Data_PlayerSimple player = GameData.Instance.mPlayerList.Find(i => i.PlayerID == mUnion.mData.Owner);
            if (player != null && 
                player.AllianceID != 0 && 
                player.AllianceID == GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID)
            {
                flagName = "Flag_02";
            }
            else
            {
                flagName = "Flag_01";
            }
        }
        // An existing flag is released before the new one is copied, so each building holds only
        // one.
        if (mFlag != null)
        {
            DynamicTerrain.ReleaseObj(mFlag);
            mFlag = null;
        }

        mFlag = NewBuildingMgr.Copy(GameData.GetSystemPrefabByName(flagName));


        mFlag.transform.parent = sceneObj.transform;
        // The flag sits half a grid cell forward on x and back on z, scaled like the building;
        // grdwid 4 at scale 1 gives (+2, 0, -2).
        mFlag.transform.position = sceneObj.transform.position + new Vector3(FACESELECT.grdwid * 0.5f * NewBuildingMgr.mBuildingLocalScale, 0f, FACESELECT.grdwid * -0.5f * NewBuildingMgr.mBuildingLocalScale);
    }

    /// <summary>
    /// 设置建造状态
    /// </summary>
    public virtual void SetBuildingData(BuildingUnion buildingUnion)
    {
        // The union is told about this building before it is stored here.
        buildingUnion.SetSurface(this);
        mUnion = buildingUnion;
        POSINFO pos = Global_Func.GetGridPosition(mUnion.mData.Position, true);
        pos3D = FACESELECT.GetUnGridedLocation(new Vector3(pos.posx, 0.02f, pos.posz));
        // A castle town centre is centred a full grid cell in from its corner, other buildings
        // half a cell; with grdwid 4 that adds 4 or 2 on x and z.
        if(mUnion.mData.Scene == TerritoryMessage.Enum_Scene.Castle && mUnion.mData.Type == BuildingType.TownCenter)
        {
            pos3D = pos3D + new Vector3(FACESELECT.grdwid, 0, FACESELECT.grdwid);
        }
        else
        {
            pos3D = pos3D + new Vector3(FACESELECT.grdwid * 0.5f, 0, FACESELECT.grdwid * 0.5f);
        }
        // The height always comes from the current game area, replacing whatever the grid
        // conversion produced.
        pos3D.y = GameState.Instance.mCurGameArea.currentGameAreaHeight;


        // posX and posY hold grid coordinates; DrawTips uses them for the fog check and the
        // coordinate labels.
        posX = pos.posx;
        posY = pos.posz;

        // Without a model only the data and positions are stored; placement, components, flag and
        // material recording wait for a later call.
        if (sceneObj == null)
            return;

        sceneObj.transform.position = pos3D;
        // Orientation is in radians, as in Data_MapBuilding, and turns the model about the vertical axis.
        sceneObj.transform.rotation = Quaternion.Euler(sceneObj.transform.eulerAngles.x, buildingUnion.mData.Orientation * Mathf.Rad2Deg, sceneObj.transform.eulerAngles.z);

        // Components and flag are added on every bind, so callers rebinding the same model get
        // them again.
        AddComponent();
        AddFlagForBuilding();
        STM();
    }

    /// <summary>
    /// Base buildings are not resource stashes; LoadRes reads this to pick the model name and skip
    /// the level marker.
    /// </summary>
    public virtual bool isResourceStash()
    {
        return false;
    }

    /// <summary>
    /// 设置建造者头像
    /// </summary>
    public void SetPlayer()
    {
        Data_Building bld = mUnion.mData;
        // No bounty list clears the portraits.
        if (string.IsNullOrEmpty(bld.BountyPlayer))
        {
            PlayerSprites = null;
            return;
        }
        // Each comma-separated entry is converted with Convert.ToInt32, which throws on a
        // non-numeric entry; entries with no image are dropped, so "12,7" yields up to two
        // portraits.
        string[] bountyPlayers = bld.BountyPlayer.Split(',');
        List<string> playerList = new List<string>();
        foreach (string player in bountyPlayers)
        {
            string image = GameData.GameLogic.mUser.GetPlayerImage( Convert.ToInt32(player));
            if (!string.IsNullOrEmpty(image))
            {
                playerList.Add(image);
            }
        }
        // Portraits are assigned only when at least one image was found; otherwise PlayerSprites
        // keeps its earlier value.
        if (playerList.Count > 0)
        {
            PlayerSprites = playerList.ToArray();
        }
    }

    /// <summary>
    /// Portrait image names of bounty players, set by SetPlayer and null when the building has no
    /// bounty list.
    /// </summary>
    public string[] PlayerSprites;
}
