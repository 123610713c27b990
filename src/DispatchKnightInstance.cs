/*
 * Models one dispatched knight as a timeline of up to three phases: marching to a target, acting
 * there, and returning to the castle. The constructor works out the phase boundaries once, from
 * the expedition's begin time, duration and delay. Update moves to the next phase when server time
 * passes a boundary, sends arrival and return messages for the local player's own knights, and
 * starts troop visuals through the scene's TroopTrackManager when the expedition is viewable.
 * ResumeTroop picks the phase that fits a given time and replays its visual, and DestroyObject
 * releases a visual only if a play method created one.
 */
using System;
using UnityEngine;
//! 派出武将战斗状态

class DispatchKnightInstance
{
    /// <summary>
    /// Declared in timeline order; ResumeTroop compares states with &lt;= and relies on that order.
    /// </summary>
    public enum KnightState
    {
        ToTarget = 0,
        Action = 1,
        ToCastle = 2,
    }

    /// <summary>
    /// An expedition with this status is already past its outward march, so the constructor builds
    /// a timeline with only the action and return phases.
    /// </summary>
    const int STATUS_CONTINUE = 2;

    /// <summary>
    /// Looked up once in the constructor from the expedition's territory ID, then used for knights,
    /// positions, fog and session calls.
    /// </summary>
    public Territory mTerritory;
    /// <summary>
    ///     武将行动参数
    /// </summary>
    float mBattleActionTime;
    /// <summary>
    ///     武将行动开始时间
    /// </summary>
    //武将行动开始时间
    float mToCastleBeginTime;
    /// <summary>
    ///     武将行动结束时间
    /// </summary>
    //武将行动结束时间
    float mToCastleEndTime;

    /// <summary>
    ///     武将状态标志
    /// </summary>
    //武将状态标志
    KnightState mState;

    /// <summary>
    ///     武将行动半途退回城池的标志
    /// </summary>
    //武将行动半途退回城池的标志
    bool mHalfway;

    /// <summary>
    /// Set by the play methods once a troop has been handed to the manager, so DestroyObject
    /// releases only a troop that was created.
    /// </summary>
    volatile bool mTroopCreated;

    Data_Expedition mExpedition;
    /// <summary>
    /// Shared by all instances and incremented for each fight created, so fights handed to the
    /// troop manager get IDs counting up from 200000.
    /// </summary>
    private static int mFightBattleID = 200000;

    public DispatchKnightInstance(Data_Expedition expedition)
    {
        mExpedition = expedition;
        mTerritory = GameData.GameLogic.GetTerritoryByID(mExpedition.Territory);
        Debug.Log(string.Format("DispatchKnightInstance Status={0} , Knight={1}", Status, KnightID));
        if (Status == STATUS_CONTINUE)
        {
            mHalfway = false;
            // For a continuing expedition BeginTime marks the start of the return: with BeginTime
            // 100, Delay 20 and Duration 30, the action starts at 80 and the return runs from 100
            // to 130.
            mBattleActionTime = BeginTime - Delay;
            mToCastleBeginTime = BeginTime;
            mToCastleEndTime = BeginTime + Duration;
            // A zero Delay leaves no action window, so the knight starts straight in the return
            // phase.
            if (mToCastleBeginTime == mBattleActionTime)
            {
                mState = KnightState.ToCastle;
            }
            else
            {
                mState = KnightState.Action;
            }
        }
        else
        {
            mState = KnightState.ToTarget;
            // A defense expedition stays at its target: mHalfway stops the update methods from
            // playing action or return troops and from sending the returned message.
            mHalfway = (mExpedition.SchemaAction == ExpeditionSchemaAction.DeDefense);
            // Outward timeline: with BeginTime 100, Duration 30 and Delay 20, the march ends and
            // the action starts at 130, and the return runs from 150 to 180.
            mBattleActionTime = BeginTime + Duration;
            mToCastleBeginTime = BeginTime + Duration + Delay;

            if (mHalfway)
            {
                // With no return leg the return ends where it starts, so UpdateToCastle finishes
                // as soon as the action window closes.
                mToCastleEndTime = mToCastleBeginTime;
            }
            else
            {
                mToCastleEndTime = mToCastleBeginTime + Duration;
            }
        }
    }
    public int TerritoryID
    {
        get
        {
            return mExpedition.Territory;
        }
    }
    public int KnightID
    {
        get
        {
            return mExpedition.Knight;
        }
    }
    float Duration
    {
        get
        {
            return mExpedition.Duration;
        }
    }
    int SrcPositionID
    {
        get
        {
            return mExpedition.OriginPosition;
        }
    }
    int DestPositionID
    {
        get
        {
            return mExpedition.TargetPosition;
        }
    }
    /// <summary>
    ///     武将派出地点场景
    /// </summary>
    //武将派出地点场景
    public TerritoryMessage.Enum_Scene Scene
    {
        get
        {
            return (TerritoryMessage.Enum_Scene)mExpedition.Scene;
        }
    }
    int Status
    {
        get
        {
            return mExpedition.Status;
        }
    }
    float Delay
    {
        get
        {
            return mExpedition.Delay;
        }
    }
    float BeginTime
    {
        get
        {
            return mExpedition.floatBeginTime;
        }
    }

    /// <summary>
    /// True only when the expedition's territory and scene are the ones shown, which decides
    /// whether troop visuals are created.
    /// </summary>
    public bool IsViewable()
    {
        return (GameData.GameLogic.CurrentTerritory != null
             && GameData.GameLogic.CurrentTerritory.ID == TerritoryID
             && GameData.GameLogic.CurrentScene == Scene);
    }

    void playToTargetField(TroopTrackManager troopManager, Vector3 originalPos, Vector3 targetPos, Enum_TroopState state,float currentTime)
    {
        if (null == troopManager)
        {
            Debug.Log("( null == troopManager )");
            return;
        }

        // Once the march should already be over, no marching troop is created.
        if (mBattleActionTime < currentTime)
        {
            return;
        }

        Debug.Log(string.Format("CreateTroop originalPos={0} , targetPos={1}", originalPos, targetPos));
        mTroopCreated = true;
        Data_Knight knight = mTerritory.FindKnight(KnightID);
        troopManager.CreateTroop(KnightID, knight, targetPos, originalPos, BeginTime, Duration, state);
    }

    void playAction(TroopTrackManager troopManager,float currentTime)
    {
        if (null == troopManager)
        {
            Debug.LogError("( null == troopManager )");
            return;
        }
        Data_Knight knight = mTerritory.FindKnight(KnightID);
        switch (mExpedition.SchemaAction)
        {
            case ExpeditionSchemaAction.Battle:
                {
                    if (knight != null)
                    {
                        knight.Status = Enum_KnightStatus.PVP;
                    }
                    // A continuing expedition acts at its origin position and an outward one at
                    // its destination; the same choice picks the fog position below.
                    int pos = (Status == STATUS_CONTINUE ? SrcPositionID : DestPositionID);
                    Vector3 targetPos = mTerritory.GetPosByPosition(pos);
                    // With no building at that position in the current territory, the return start
                    // is pulled back by Delay and no fight is shown; the fog step below is skipped
                    // as well.
                    if (GameData.GameLogic.CurrentTerritory.GetBuildingByPosition(pos) == null)
                    {
                        mToCastleBeginTime -= Delay;
                        return;
                    }

                    // A fight is created only while the action window is still open.
                    if (mToCastleBeginTime > currentTime)
                    {
                        Debug.Log(string.Format("CreateTroopFight mFightBattleID={0} , targetPos={1}", mFightBattleID, targetPos));
                        mTroopCreated = true;
                        troopManager.CreateTroopFight(mBattleActionTime, KnightID, targetPos, Delay, mFightBattleID++);
                    }
                }
                break;
            case ExpeditionSchemaAction.Build:
                {
                    if (knight != null)
                    {
                        knight.Status = Enum_KnightStatus.Construct;
                    }
                }
                break;
            case ExpeditionSchemaAction.Expedition:
                {
                    if (knight != null)
                    {
                        knight.Status = Enum_KnightStatus.Expedition;
                    }
                }
                break;
            case ExpeditionSchemaAction.DeDefense:
                {
                    if (knight != null)
                    {
                        knight.Status = Enum_KnightStatus.Defense;
                    }
                }
                break;
            default:
                break;
        }
        // Only the local player's own expeditions reveal fog, with radius 3 in the province scene
        // and 1 elsewhere.
        if (mExpedition.PlayerID == GameData.Instance.mProtagonist.mID)
        {
            mTerritory.OpenFog(Scene == TerritoryMessage.Enum_Scene.Province ? 3 : 1
                , Status == STATUS_CONTINUE ? SrcPositionID : DestPositionID);
        }
    }

    void playToCastle(TroopTrackManager troopManager, Vector3 originalPos, Vector3 targetPos,float currentTime)
    {
        if (null == troopManager)
        {
            Debug.LogError("( null == troopManager )");
            return;
        }

        if (mToCastleEndTime < currentTime)
        {
            return;
        }

        Debug.Log(string.Format("CreateTroopReturn originalPos={0} , targetPos={1}", originalPos, targetPos));
        mTroopCreated = true;
        Data_Knight knight = mTerritory.FindKnight(KnightID);
        troopManager.CreateTroop(KnightID, knight, targetPos, originalPos, mToCastleBeginTime, Duration, Enum_TroopState.Default);
    }

    /// <summary>
    /// 对应武将位置，获取要求地点据点三维座标点
    /// </summary>
    /// <returns></returns>
    bool PositionToVector3(ref Vector3 vec, int positionId)
    {
        POSINFO posInfo;
        if (Scene == TerritoryMessage.Enum_Scene.Province)
        {
            posInfo = Global_Func.GetGridPosition(positionId, true, GAMESTATE.PROVINCE);
        }
        else
        {
            posInfo = Global_Func.GetGridPosition(positionId, true, GAMESTATE.WORLD);   
        }
        if (posInfo != null)
        {

            // Converts the grid cell to a world location, then shifts it by 10 on x and z.
            vec = FACESELECT.GetUnGridedLocation(new Vector3(posInfo.posx, 0f, posInfo.posz)) + new Vector3(10f, 0f, 10f);

        }
        return null != posInfo;
    }

    TroopTrackManager GetTroopManager(bool isForce)
    {
        // isForce lets DestroyObject reach the manager even after the expedition has stopped being
        // viewable.
        if (isForce || IsViewable())
        {
            if (Scene == TerritoryMessage.Enum_Scene.Province)
            {
                return GameState.Instance.mProvinceArea.TroopManager;
            }
            else
            {
                return GameState.Instance.mWorldArea.TroopManager;


            }
        }
        return null;
    }

    public void ResumeTroop(float currentTime, Enum_TroopState state)
    {
        TroopTrackManager troopManager = GetTroopManager(false);
        Vector3 originalPos = new Vector3(), targetPos = new Vector3();
        // Nothing is replayed unless the expedition is viewable and both positions resolve; in
        // that case mState is left unchanged.
        if (null == troopManager || !PositionToVector3(ref targetPos, SrcPositionID) || !PositionToVector3(ref originalPos, DestPositionID))
        {
            return;
        }


        if (Status == STATUS_CONTINUE)
        {
            // Continuing expeditions have no march, so only the action and return phases are
            // checked.
            if (mToCastleBeginTime <= currentTime)
            {
                mState = KnightState.ToCastle;
                playToCastle(troopManager, targetPos, originalPos, currentTime);
            }
            else
            {
                mState = KnightState.Action;
                playAction(troopManager, currentTime);
            }
        }
        else
        {
            // Branches are tried in phase order, and the first two apply only while mState has not
            // passed that phase. Example: a knight still in ToTarget at time 140, with its action
            // at 130, takes the first branch, and playToTargetField then creates nothing because
            // the march is over.
            if (BeginTime <= currentTime && mState <= KnightState.ToTarget)
            {
                mState = KnightState.ToTarget;
                playToTargetField(troopManager, targetPos, originalPos, state, currentTime);
            }
            else if (mBattleActionTime <= currentTime && mState <= KnightState.Action)
            {
                mState = KnightState.Action;
                playAction(troopManager, currentTime);

            }
            else if (mToCastleBeginTime <= currentTime)
            {
                mState = KnightState.ToCastle;
                playToCastle(troopManager, originalPos, targetPos, currentTime);
            }
            else if (mBattleActionTime <= currentTime)
            {
                mState = KnightState.Action;
                playAction(troopManager, currentTime);

            }
            else
            {
                mState = KnightState.ToTarget;
                playToTargetField(troopManager, targetPos, originalPos, state, currentTime);
            }
        }

    }

    bool UpdateToTarget(float currentTime)
    {
        if (mBattleActionTime < currentTime)
        {
            // The owning player reports non-battle arrivals here; battle arrivals are reported
            // when the action ends instead.
            if (mExpedition.PlayerID == mTerritory.mProtagonist.mID && mExpedition.SchemaAction != ExpeditionSchemaAction.Battle)
            {
                mTerritory.Session.RPC_C2GS_KnightArrivedTarget(KnightID, DestPositionID,(int)mExpedition.Scene);
            }
            mState = KnightState.Action;
            // A halfway (defense) knight enters Action with no troop, fog or quest update.
            if (mHalfway)
            {
                return false;
            }
            TroopTrackManager troopManager = GetTroopManager(false);
            if (null != troopManager)
            {
                playAction(troopManager, currentTime);
            }
            else
            {
                // Even with no visible troop manager, the owning player's fog is still opened at
                // the destination.
                if (mExpedition.PlayerID == mTerritory.mProtagonist.mID)
                {
                    mTerritory.OpenFog(Scene == TerritoryMessage.Enum_Scene.Province ? 3 : 1, DestPositionID);
                }

            }
            if (mTerritory.IsQuestUsable && mExpedition.SchemaAction == ExpeditionSchemaAction.Expedition)
            {
                QuestManager.Singleton.AddTask_ExploreFog();
            }
        }
        // Never reports finished; only the return phase can end an instance.
        return false;
    }

    bool UpdateAction(float currentTime)
    {
        if (mToCastleBeginTime < currentTime)
        {
            if (mExpedition.PlayerID == mTerritory.mProtagonist.mID && mExpedition.SchemaAction == ExpeditionSchemaAction.Battle)
            {
                mTerritory.Session.RPC_C2GS_KnightArrivedTarget(KnightID, DestPositionID, (int)mExpedition.Scene);
            }
            mState = KnightState.ToCastle;

            Data_Knight knight2 = mTerritory.FindKnight(KnightID);
            if (knight2 != null)
            {
                // A halfway knight is marked as defending, not returning.
                if (mHalfway)
                {
                    knight2.Status = Enum_KnightStatus.Defense;
                }
                else
                {
                    knight2.Status = Enum_KnightStatus.Return;
                }
            }

            // A halfway knight gets no return troop; its return window is empty, so UpdateToCastle
            // ends it on a later tick.
            if (mHalfway)
            {
                return false;
            }
            TroopTrackManager troopManager = GetTroopManager(false);
            Vector3 originalPos = new Vector3(), targetPos = new Vector3();
            if (null != troopManager && PositionToVector3(ref originalPos, SrcPositionID) && PositionToVector3(ref targetPos, DestPositionID))
            {
                // Continuing expeditions pass the source position first and outward ones pass the
                // destination first, the same order ResumeTroop uses for each case.
                if (Status == STATUS_CONTINUE)
                {
                    playToCastle(troopManager, originalPos, targetPos,currentTime);
                }
                else
                {
                    playToCastle(troopManager, targetPos, originalPos,currentTime);
                }
            }
        }
        return false;
    }

    private bool UpdateToCastle(float currentTime)
    {
        if (mToCastleEndTime < currentTime)
        {
            if (!mHalfway)
            {
                // The returned message is sent only for the local player's own knights that were
                // not halfway.
                if (mExpedition.PlayerID == mTerritory.mProtagonist.mID)
                {
                    //!此处必须发送一次行动地点信息
                    mTerritory.Session.RPC_C2GS_KnightReturned(KnightID, DestPositionID);
                }
            }
            // The visual is released and the expedition removed from the territory before true is
            // returned, which tells DispatchKnightControl.Update to drop this instance.
            DestroyObject();
            // 删除行动信息 && 行军信息
            mTerritory.RemoveExpedition(KnightID);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands the call to the current phase's handler; each handler moves mState forward when its
    /// boundary passes, and only the return handler can return true.
    /// </summary>
    public bool Update(float currentTime)
    {
        switch (mState)
        {
            case KnightState.ToTarget:
                return UpdateToTarget(currentTime);
            case KnightState.Action:
                return UpdateAction(currentTime);
            case KnightState.ToCastle:
                return UpdateToCastle(currentTime);
        }
        return false;
    }

    public void DestroyObject()
    {
        if (mTroopCreated)
        {
            TroopTrackManager troopManager = GetTroopManager(true);
            if (null != troopManager)
            {
                troopManager.ReleaseLogic(KnightID);
            }
            // Reset so that a later call, for example removal after RemoveAllTroopMesh, does not
            // release the troop a second time.
            mTroopCreated = false;
        }
    }
}
