/*
 * Runs the client side of a quest system. It keeps the static quest definitions, the live quest
 * list from the server, and a queue of blocking UI steps (start dialogs, reward windows and click
 * guides) that it shows one at a time. Server updates enter through UpdateQuestList,
 * UpdateQuestTask, AcceptQuestCompleted and OnQuestFinish, which move a quest through states 1
 * (offered), 2 (accepted) and 3 (awaiting reward), run the actions set for that state and queue
 * the matching block action. Update is polled: every 0.3 seconds it tries to start a queued block
 * action, and on calls in between it advances the current click guide through camera move, delay,
 * tip display and click detection. Game events call the AddTask_ and Check_ methods, which find
 * current task records by task type in mCurTaskInfoMap and report progress to the server, so that
 * map is rebuilt whenever mCurQuest changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

#region QuestManger
public class QuestManager
{
    //单键实例,确保唯一
    public static QuestManager Singleton { get; private set; }

    /// <summary>
    /// The first instance becomes Singleton and any later construction throws, so one manager
    /// exists per run. The setter is private and only this constructor assigns it.
    /// </summary>
    public QuestManager()
    {
        if (Singleton == null)
            Singleton = this;
        else
            throw new Exception();
    }

    //主要的对象
    public Dictionary<Type, List<TaskRecord>> mCurTaskInfoMap = new Dictionary<Type, List<TaskRecord>>(); //当前任务信息循环数组(用来优化查找效率)
    /// <summary>
    /// Methods here index this with a quest key without checking, so the key must be present.
    /// UpdateQuestList drops server quests whose key is absent, so later lookups find their key.
    /// </summary>
    public Dictionary<string, Quest> mQuestsInfo = new Dictionary<string, Quest>(); //当前任务信息
    /// <summary>
    /// Replaced as a whole by UpdateQuestList and extended by AddCurQuest. Each entry's
    /// taskRecordList lines up by position with the taskList of the mQuestsInfo entry that has the
    /// same nameKey.
    /// </summary>
    public List<Data_Quest> mCurQuest = new List<Data_Quest>();  //完整的任务信息
    /// <summary>
    /// Holds distinct trigger keys only. TriggerQuest compares their count with the quest's
    /// triggerList length, and DeleteQuest removes the entry.
    /// </summary>
    public Dictionary<string, List<string>> mQuestTriggerRecord = new Dictionary<string, List<string>>();  //某个任务  已触发的任务前置条件
    /// <summary>
    /// Read here only by GetNextQuestOnThread. Within one thread the IDs are dictionary keys, so
    /// each ID maps to one quest.
    /// </summary>
    public Dictionary<string, Dictionary<int, string>> questThreadMap = new Dictionary<string, Dictionary<int, string>>();    //任务线组索引 <threadNameKey,<threadID,questKey>>

    //用于统计
    private Dictionary<string, int> mQuestIdMap = new Dictionary<string, int>();
    /// <summary>
    /// Finds the quest that follows questKey on its thread: the entry with the smallest threadID
    /// above the current one. For example, with thread entries {1:A, 3:B, 5:C} and the current
    /// quest at 1, B is chosen. An empty string is returned when the quest has no thread, is last,
    /// or its follower is not a local quest. questKey and the follower must both be in mQuestsInfo.
    /// </summary>
    public string GetNextQuestOnThread(string questKey)
    {
        Quest quest = mQuestsInfo[questKey];
        if(quest.threadID == 0) return string.Empty;
        if(quest.threadNameKey == string.Empty) return string.Empty;

        Dictionary<int,string> threadQuests;
        if(!questThreadMap.TryGetValue(quest.threadNameKey, out threadQuests))
        {
            return string.Empty;
        }

        // 9999 marks "none found", so only thread IDs below 9999 can ever be chosen as the next
        // step.
        int nextThreadID = 9999;
        foreach(KeyValuePair<int,string> kvp in threadQuests)
        {
            if(kvp.Key > quest.threadID && kvp.Key < nextThreadID)
                nextThreadID = kvp.Key;
        }
        if(nextThreadID == 9999) return string.Empty;
        string nextQuestkey = threadQuests[nextThreadID];
        // Only local quests are returned; OnQuestFinish opens a non-empty result through
        // OpenNewQuest.
        if(mQuestsInfo[nextQuestkey].isLocalQuest)
            return nextQuestkey;

        return string.Empty;
    }

    //每一次服务器传过的来的数据
    public void UpdateQuestList(List<Data_Quest> questList, List<string> finishedQuest, List<string> currentTriggers)
    {
        // lastQuest keeps the previous list. Comparing each quest against it by nameKey is what
        // stops guides, dialogs and rewards from being queued again on every update.
        List<Data_Quest> lastQuest = mCurQuest;
        mCurQuest = questList;
        mFinishedQuest = finishedQuest;
        // Removes quests with no local definition from the caller's list itself, so every later
        // mQuestsInfo[nameKey] lookup in this class finds its key.
        mCurQuest.RemoveAll(item => !mQuestsInfo.ContainsKey(item.nameKey));

        //添加本地触发器
        if(currentTriggers != null)
            currentTriggers.ForEach(p=>{
                // Each entry needs at least one comma, or trigger[1] throws; text after a second
                // comma is ignored. Unlike AddTrigger, no duplicate check is made.
                string[] trigger = p.Split(','); //<TaskKey,TriggerKey>
                mListTrigger.Add(new QuestTrigger(){questKey = trigger[0],triggerKey = trigger[1]});
            });

        foreach (Data_Quest questInfo in mCurQuest)
        {
            // index pairs each server TaskRecord with the local Task at the same position, so a
            // record list longer than the definition's taskList throws
            // ArgumentOutOfRangeException.
            int index = 0;
            foreach (TaskRecord info in questInfo.taskRecordList)
            {
                //处理有进度条的任务
                Task curTask = mQuestsInfo[questInfo.nameKey].taskList[index];
                // State 1 is offered, 2 is accepted and 3 is completed and awaiting reward. Click
                // guides are queued once, when a quest is first seen accepted in an update.
                if(questInfo.state == 2 /*必须是已经接取的任务 */ && !lastQuest.Exists(q => q.nameKey == questInfo.nameKey && q.state > 1)){
                    AddTaskProcess(info.QuestKey, curTask);
                }

                // Records arrive without their Task, so TaskInfo is filled in here.
                // RefreshCurTaskInfoMap and GetQuestFinished read it.
                info.TaskInfo = curTask;
                index++;
            }

            // A quest opens its dialog or reward only when the previous list did not have it in
            // this state, since the server sends new objects each time.
            if (!lastQuest.Exists(q => q.nameKey == questInfo.nameKey && q.state == questInfo.state))
            {
                // For a newly offered quest, the state-1 actions run before the start dialog is
                // queued or shown.
                if (questInfo.state == 1)           //开始任务
                {
                    ExcuteAction(questInfo.nameKey, 1);
                    QuestBlockDialog dialog = new QuestBlockDialog();
                    dialog.questKey = questInfo.nameKey;
                    dialog.description = mQuestsInfo[questInfo.nameKey].startDescription;
                    AddBlockAction(dialog);
                }
                else if (questInfo.state == 3)          //领取奖励
                {
                    // A quest newly seen in state 3 runs its state-3 actions, then queues the
                    // reward window, which leads to PickupReward.
                    ExcuteAction(questInfo.nameKey, 3);
                    QuestBlockReward reward = new QuestBlockReward();
                    reward.questKey = questInfo.nameKey;
                    AddBlockAction(reward);
                }

            }
            // Shown for every quest in the list on every update, not only for new ones.
            UIGameInformation.DisplayMessage("Got A Quest:"+questInfo.nameKey);
        }

        // The map must be rebuilt before CheckTaskProgress, whose AddTask_Number calls read the
        // new list's records from it.
        RefreshCurTaskInfoMap();
        CheckTaskProgress();

        // The quest list UI is refreshed only while it is visible; the same pattern recurs after
        // each state change below.
        if (GameState.Instance.mQuestList.Visible)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }
    }
    /// <summary>
    /// Replaces the whole name-to-ID table used by GetQuestId and IsQuestFinished, keeping the
    /// passed dictionary by reference.
    /// </summary>
    public void LoadQuestIdMaps(Dictionary<string, int> dict)
    {
        this.mQuestIdMap = dict;
        Debug.Log("QuestIdMap's size is " + mQuestIdMap.Count);
    }

    /// <summary>
    /// Returns 0 for a nameKey with no entry.
    /// </summary>
    public int GetQuestId(string nameKey)
    {
        if(mQuestIdMap.ContainsKey(nameKey))
            return mQuestIdMap[nameKey];
        return 0;
    }

    /// <summary>
    /// Finished quests are listed by numeric ID as strings, so the nameKey is mapped to its ID
    /// first; for example ID 42 is searched as "42". An unknown key is searched as "0". False is
    /// returned until UpdateQuestList has supplied a finished list.
    /// </summary>
    public bool IsQuestFinished(string nameKey)
    {
        int qusetId = GetQuestId(nameKey);
        if(mFinishedQuest != null){
            return mFinishedQuest.Contains(qusetId.ToString());
        }
        return false;
    }
    /// <summary>
    /// Set by UpdateQuestList from the server, and null before the first update.
    /// </summary>
    List<string> mFinishedQuest;

#region 任务链
    //添加本地触发器
    public void AddTrigger(string questKey, string triggerKey)
    {
        // Adds a local (questKey, triggerKey) pair only when that exact pair is not already in
        // mListTrigger.
        if(mListTrigger.Count(p=>p.questKey == questKey && p.triggerKey == triggerKey) == 0){
            mListTrigger.Add(new QuestTrigger(){triggerKey = triggerKey,questKey = questKey});
        }
    }

    //查看当前任务是否添加了任务
    public bool IsTrigger(string questKey, string triggerKey)
    {
        // True while the exact pair, added by AddTrigger or UpdateQuestList, has not been removed
        // by DeleteQuest.
        return mListTrigger.Count(p=>p.questKey == questKey && p.triggerKey == triggerKey) > 0;
    }
    #endregion

    //一些动作流程(会触发一些弹窗,移动摄像机,左上角的信号提示等等)
    List<QuestBlockAction> mBlockActionList = new List<QuestBlockAction>();
    /// <summary>
    /// The block action now on screen. Null means AddBlockAction and Update may start another. It
    /// returns to null only through CleanCurBlockAction.
    /// </summary>
    QuestBlockAction curBlockAction;
    /// <summary>
    /// Real time of the last queue check in Update. It starts at 0, so the first Update called more
    /// than 0.3 seconds after startup checks the queue.
    /// </summary>
    float lastCheckNewBlockActionTime;

    //添加动作流程(会引发某些事件在预设时间内执行)
    //QuestBlockAction:
    //				QuestBlockAutoClickTarget	自动点击某UI上的按钮或者点击某地面格子
    //				QuestBlockDialog			作为一个弹窗
    //				QuestBlockReward			领取任务奖励用的奖励窗口
    public void AddBlockAction(QuestBlockAction blockAction)
    {
        // An action starts at once only when nothing is running and it can run now. Otherwise it
        // goes to the end of the queue for Update; this includes a click guide whose conditions
        // fail or must wait.
        if (curBlockAction == null)
        {
            if (ExcuteQuestBlockAction(blockAction))
                return;
        }
        mBlockActionList.Add(blockAction);
    }

    //执行一些动作流程
    private bool ExcuteQuestBlockAction(QuestBlockAction action)
    {
        // Returns true when the action was started. Click guides start only when their conditions
        // succeed; dialogs and rewards always start. Any other action type also returns true
        // without becoming current, so AddBlockAction does not queue it and Update removes it from
        // the queue.
        if (action is QuestBlockAutoClickTarget)
        {
            QuestBlockAutoClickTarget clickTargetAction = action as QuestBlockAutoClickTarget;
            if (CheckTargetAutoCondition(clickTargetAction.target) != CheckConditionReturn.Check_Succeed)
                return false;
            curBlockAction = action;
            // SetCurClickTarget clears the window and object that the check above just cached, so
            // UpdateAutoTarget looks them up again.
            SetCurClickTarget(clickTargetAction.questKey, clickTargetAction.target);
        }
        else if (action is QuestBlockDialog)
        {
            curBlockAction = action;
            // PopQuestStartWindow may finish at once and call CleanCurBlockAction, leaving nothing
            // current when this returns true.
            PopQuestStartWindow(action.questKey);
        }
        else if (action is QuestBlockReward)
        {
            curBlockAction = action;
            PopQuestEndWindow(action.questKey);
        }
        return true;
    }

    //每帧调用,间隔检查待处理的动作流程
    public void Update()
    {
        // Queue handling runs at most once per 0.3 seconds of real time; calls in between only
        // advance the current click guide. For example, with the last check at 10.0, a call at
        // 10.2 runs UpdateAutoTarget, and a call at 10.31 checks the queue and returns.
        if (Time.realtimeSinceStartup - lastCheckNewBlockActionTime > 0.3F)
        {
            if (mBlockActionList.Count > 0)
            {
                if (curBlockAction == null)
                {
                    // The first queued action that can start is removed. Removing inside foreach
                    // works only because the loop breaks right after.
                    foreach (QuestBlockAction action in mBlockActionList)
                    {
                        if (ExcuteQuestBlockAction(action))
                        {
                            mBlockActionList.Remove(action);
                            break;
                        }
                    }
                }
                else if (curBlockAction is QuestBlockAutoClickTarget && !(curBlockAction as QuestBlockAutoClickTarget).target.bLockElse)
                {
                    //非锁定的指引可以被其他动作流程打断
                    QuestBlockAction lastAction = curBlockAction;
                    // A running click guide without bLockElse yields to any queued action except
                    // another such guide. If one starts, the interrupted guide goes back to the
                    // end of the queue, and it starts over when it runs again because
                    // SetCurClickTarget resets its timer.
                    foreach (QuestBlockAction action in mBlockActionList)
                    {
                        if (action is QuestBlockAutoClickTarget && !(action as QuestBlockAutoClickTarget).target.bLockElse)
                            continue;
                        if (ExcuteQuestBlockAction(action))
                        {
                            mBlockActionList.Remove(action);
                            break;
                        }
                    }
                    // ExcuteQuestBlockAction changes curBlockAction only when an action starts, so
                    // a difference here means the guide was replaced.
                    if (curBlockAction != lastAction)
                        mBlockActionList.Add(lastAction);
                }
            }
            lastCheckNewBlockActionTime = Time.realtimeSinceStartup;
            return;
        }

        // Only click guides need work on every call. Dialogs and reward windows wait for the popup
        // paths to call CleanCurBlockAction.
        if (curBlockAction is QuestBlockAutoClickTarget)
            UpdateAutoTarget();
    }
#region Targer Type Task
    //Task_Click_Target_Auto
    //Task_Click_Build
    public Task_Click_Target_Auto curClickTarget;
    /// <summary>
    /// The tween AddTargetTaskTip puts on the target UI object. SetCurClickTarget restores the
    /// object and destroys the tween, so at most one exists at a time.
    /// </summary>
    private AocUITweener scaleEffectComp; //用来控制一些图片效果

    /// <summary>
    /// Set by CheckTargetAutoCondition on success and reused while the control stays active and the
    /// window visible. It is reset whenever the click target changes.
    /// </summary>
    public UIWindow pTargetUIWindow;                            //即将添加tip的UIWindow
    /// <summary>
    /// The matched control or list item. While it is non-null, free-screen clicks never complete
    /// the guide.
    /// </summary>
    public GameObject curClickTargetUIObj;                      //即将添加tip的UIObj
    /// <summary>
    /// Real time when the guide first met all its conditions. 0 means not started; UpdateAutoTarget
    /// tests it against 0.01 and 0.1 rather than exact zero.
    /// </summary>
    private float curClickTargetStartTime;          //等待的开始时间
    private Dictionary<string, Task_Click_Target_Auto> mCurClickTargetList = new Dictionary<string, Task_Click_Target_Auto>();

    //检查某次点击是否满足条件
    public bool CheckTargetAutoClickFreeClick(Vector2 clickPos)
    {
        // Completes a guide that points at a bare screen spot: it must have no OK button, UI
        // object, building or ground cell, and the click must fall inside the square stored by
        // AddTaskTip. The condition check also refreshes the cached UI object, which the test
        // below reads.
        if (CheckTargetAutoCondition(curClickTarget) != CheckConditionReturn.Check_Succeed)
            return false;

        if (curClickTarget.hasOKBtn)
            return false;

        if (curClickTargetUIObj != null)
            return false;

        if (curClickTarget.buildType != BuildingType.None)
            return false;

        if (curClickTarget.groundGridX != -1)
            return false;

        // For example, a tip at (400, 300) with width 100 gives a square from x 350 to 450 and y
        // 250 to 350.
        if (mTaskTipTargetRect.Contains(clickPos))
            return Finish_Cur_Task_Click_Target_Auto();
        return false;
    }

    //检查某次UI点击事件是否满足条件
    public bool CheckTargetAutoClickUIControl(GameObject uiObj)
    {
        // Returns true only when the clicked UI object completed the current guide.
        if (CheckTargetAutoCondition(curClickTarget) != CheckConditionReturn.Check_Succeed)
            return false;

        if (curClickTarget.hasOKBtn || curClickTarget.tipStyle == 2)
        {
            // With an OK button or tip style 2, pressing the tip's own button named FTUE_btn_ok
            // completes the guide.
            if (uiObj.name == "FTUE_btn_ok")
                return Finish_Cur_Task_Click_Target_Auto();
        }

        // Otherwise the clicked object must be the exact cached target object.
        if ((curClickTargetUIObj != null) && uiObj == curClickTargetUIObj)
            return Finish_Cur_Task_Click_Target_Auto();

        if ((curClickTargetUIObj != null) && uiObj == curClickTargetUIObj)
            return Finish_Cur_Task_Click_Target_Auto();
        return false;
    }

    //检查地表点击是否满足条件
    public bool CheckTargetAutoClickGroundXY(int x, int y)
    {
        // Ground clicks count only for guides without an OK button, and both grid X and Y must
        // match exactly.
        if (CheckTargetAutoCondition(curClickTarget) != CheckConditionReturn.Check_Succeed)
            return false;

        if (curClickTarget.hasOKBtn)
            return false;

        if (curClickTarget.groundGridX == x && curClickTarget.groundGridY == y)
            return Finish_Cur_Task_Click_Target_Auto();
        return false;
    }

    //检查某次是否满足点击建筑物
    public bool CheckTargetAutoClickBuildingType(BuildingType buildType)
    {
        // Only the building type is compared, so a click on any building of that type completes a
        // guide without an OK button.
        if (CheckTargetAutoCondition(curClickTarget) != CheckConditionReturn.Check_Succeed)
            return false;

        if (curClickTarget.hasOKBtn)
            return false;

        if (curClickTarget.buildType == buildType)
            return Finish_Cur_Task_Click_Target_Auto();
        return false;
    }

    //检查循环函数内部会调用这个来控制任务流程
    private CheckConditionReturn CheckTargetAutoCondition(Task_Click_Target_Auto target)
    {
        // Fail tells callers to drop or requeue the guide, Wait to keep it and retry, and Succeed
        // that it can be shown. A null target waits, so every click check above returns false when
        // no guide is active.
        if (target == null)
            return CheckConditionReturn.Check_Wait;

        //非常时期,返回
        if (GameData.GameLogic.IsViewerMode || GameData.GameLogic.CurrentTerritory.IsPVP)
            return CheckConditionReturn.Check_Fail;

        // These hold fresh lookups. They stay null when the cached pair is reused, and are written
        // to the cache only if the whole check succeeds.
        UIWindow targetWin = null;
        GameObject targetObj = null;
        //查看有没有对应的UIControl
        if (target.uiControllName != string.Empty)
        {
            // The cached control is reused only while its name still matches; otherwise the
            // control is searched for by name across windows.
            if (curClickTargetUIObj == null || pTargetUIWindow == null || curClickTargetUIObj.name != target.uiControllName)
            {
                targetObj = UIWindowManager.Singleton.FindUIControll(target.uiControllName, out targetWin);
                if (targetObj == null || targetWin == null)
                    return CheckConditionReturn.Check_Fail;
            } else {
                // A cached control counts only while its GameObject is active and its window
                // visible.
                if (!curClickTargetUIObj.active || !pTargetUIWindow.IsVisible)
                    return CheckConditionReturn.Check_Fail;
            }
        }
        if (target.uiListName != string.Empty)
        {
            // List targets are matched by the window's type name, then by position uiListIndex in
            // the first UITable found, or in a UIGrid when there is no table.
            if (pTargetUIWindow == null || pTargetUIWindow.GetType().ToString() != target.uiListName)
            {
                targetWin = UIWindowManager.Singleton.GetUIWindow(target.uiListName);
                if (targetWin == null)
                    return CheckConditionReturn.Check_Fail;

                UITable foundTable = targetWin.mUIObject.transform.GetComponentInChildren<UITable>();
                UIGrid foundGrid = UIToolkits.FindComponentInAllChild<UIGrid>(targetWin.mUIObject.transform);

                if (foundTable == null && foundGrid == null)
                    return CheckConditionReturn.Check_Fail;

                Transform t = null;
                if (foundTable != null)
                {
                    // The index is checked against the table's children; for example, index 3 in a
                    // table with 3 children fails.
                    if (target.uiListIndex >= foundTable.children.Count)
                        return CheckConditionReturn.Check_Fail;
                    t = foundTable.children[target.uiListIndex];
                }
                else
                {
                    t = foundGrid.gameObject.transform.GetChild(target.uiListIndex);
                }

                if (t == null || !t.gameObject.active)
                    return CheckConditionReturn.Check_Fail;
                targetObj = t.gameObject;
            } else if (!pTargetUIWindow.IsVisible) {
                return CheckConditionReturn.Check_Fail;
            }
        }
        if (targetObj != null)
        {
            if(!targetObj.active)
                return CheckConditionReturn.Check_Fail;
        }

        //UIWindow该该显示出来
        if (targetWin != null && targetWin.uiWindowState != UIWindowStateEnum.Show)
        {
            // A window still in Init fails, and one in any other state except Show waits.
            if (targetWin.uiWindowState == UIWindowStateEnum.Init)
                return CheckConditionReturn.Check_Fail;

            if (targetWin.uiWindowState != UIWindowStateEnum.Show)
                return CheckConditionReturn.Check_Wait;
        }

        //设计建筑和格子位置的话需要确保摄像机不在移动
        if (target.groundGridX != -1 || target.buildType != BuildingType.None)
        {
            // Buildings and cells are placed through WorldToScreenPoint, so these targets wait
            // while the camera moves.
            if (GameState.Instance.mCameraController.IsMoving())
                return CheckConditionReturn.Check_Wait;
        }

        //某个UIWindow处于开启状态时才显示
        if (target.ConditionUIWindowName != string.Empty)
        {
            // A guide can require another window to be open; a missing or hidden one fails.
            UIWindow extWindow = UIWindowManager.Singleton.GetUIWindow(target.ConditionUIWindowName);
            if (extWindow == null)
                return CheckConditionReturn.Check_Fail;
            if (!extWindow.IsVisible)
                return CheckConditionReturn.Check_Fail;
        }

        //地图范围限制
        if (target.ConditionMapID != -1 && target.ConditionMapID != (int)GameData.GameLogic.CurrentScene)
            return CheckConditionReturn.Check_Fail;

        // The cache is written only on success and only after a fresh lookup, so a reused pair
        // stays as it was.
        if (targetWin != null || targetObj != null)
        {
            pTargetUIWindow = targetWin;
            curClickTargetUIObj = targetObj;
        }

        return CheckConditionReturn.Check_Succeed;
    }

    //计算点击位置
    private Vector2 TargetAutoCalcPos(string questKey, Task_Click_Target_Auto target)
    {

        // Returns the tip's screen position with the origin at top left, and writes the tip size
        // to target.tipWidth for AddTargetTaskTip. Sources are tried in order: UI control, list
        // item, building, ground cell, screen anchor. Vector2.zero without offsets is returned
        // when a list item or building is missing, and UpdateAutoTarget then shows no tip.
        Vector2 pos = Vector2.zero;
        Vector3 screenPos = Vector3.zero;
        // 100 is the size used when a source sets none, as for anchors.
        int width = 100;
        if (target.uiControllName != string.Empty)
        {
            Rect rect;
            UIWindowManager.Singleton.FindUIControllRect(target.uiControllName, out rect);
            pos = new Vector2((rect.xMin + rect.xMax) / 2, (rect.yMin + rect.yMax) / 2);
            // The tip square is 1.3 times the control's width, so an 80-pixel control gets 104.
            width = (int)(rect.width * 1.3F);
        }
        else if (target.uiListName != string.Empty)
        {
            if (curClickTargetUIObj == null)
                return pos;

            Rect rect = UIToolkits.GetUIObjectScreenRect(curClickTargetUIObj.transform);
            pos = new Vector2((rect.xMin + rect.xMax) / 2, (rect.yMin + rect.yMax) / 2);
            width = (int)(rect.width * 1.3F);
        }
        else if (target.buildType != BuildingType.None)
        {
            List<BuildingSuper> builds = NewBuildingMgr.Mgr.GetBuildingByType(target.buildType);
            if (builds.Count == 0)
                return pos;
            BuildingSuper first = builds[0];
            screenPos = Camera.main.WorldToScreenPoint(first.pos3D);
            // WorldToScreenPoint measures y from the bottom of the screen, so y is flipped; on a
            // screen 768 pixels high, y 200 becomes 568.
            pos = new Vector2(screenPos.x, Screen.height - screenPos.y);
            // Tip size follows camera distance: IdealDistance 600 gives 600 / 300 * 200 = 400
            // pixels.
            width = (int)(GameState.Instance.mCameraController.IdealDistance / 300 * 200);
        }
        else if (target.groundGridX > -1 && target.groundGridY > -1)
        {
            // The grid cell is turned into the world position of its center before projecting.
            Vector3 gridPos = FACESELECT.GetUnGridedLocationCenter(new Vector3(target.groundGridX, 0, target.groundGridY));

            screenPos = Camera.main.WorldToScreenPoint(gridPos);
            pos = new Vector2(screenPos.x, Screen.height - screenPos.y);
            width = 80;
        }
        else if(target.tipToArchor != ArchorEnum.Invalid)
        {
            ArchorEnum ae  = target.tipToArchor;
            switch(ae)
            {
                case ArchorEnum.RightBottom:
                    // In top-left coordinates, (Screen.width, Screen.height) is the bottom-right
                    // corner. Every other anchor leaves the position at the origin before offsets.
                    pos = new Vector2(Screen.width,Screen.height);
                    break;
                default:
                    break;
            }
        }
        // Offsets apply to every source, anchors included.
        pos.x += target.xOffset;
        pos.y += target.yOffset;
        target.tipWidth = width;

        return pos;
    }

    /// <summary>
    /// Switches the active guide. The old one has its input lock released if it held one, its tip
    /// closed, its pulse effect undone and its caches cleared. Passing the current target does
    /// nothing. Passing null only clears and leaves curTaskQuestKey as it was, which
    /// Finish_Cur_Task_Click_Target_Auto reads afterwards.
    /// </summary>
    public void SetCurClickTarget(string questKey, Task_Click_Target_Auto target)
    {
        if (target == curClickTarget)
            return;
        if (curClickTarget != null)
        {
            if(curClickTarget.bLockElse)
            {
                GameState.Instance.mUIHideController.LockUIInputs(false);
                GameState.Instance.mUIHideController.TemporaryLockGameInputs(false);
            }

            CloseTaskTip(mTaskTipQuestKey);
            //清理掉效果
            if (scaleEffectComp != null)
            {
                // An alpha pulse is reset to full opacity; for a scale pulse the object is set to
                // unit scale.
                if(scaleEffectComp is AocTweenAlpha)
                    ((AocTweenAlpha)scaleEffectComp).alpha = 1;
                else
                    curClickTargetUIObj.transform.localScale = new Vector3(1,1,1);
                GameObject.Destroy(scaleEffectComp);
                scaleEffectComp = null;
            }
            curClickTarget = null;
            curClickTargetUIObj = null;
            pTargetUIWindow = null;
        }
        if (target != null)
        {
            curClickTarget = target;
            curTaskQuestKey = questKey;
            // 0 marks the guide as not started, so UpdateAutoTarget again waits for conditions,
            // starts the delay and locks input.
            curClickTargetStartTime = 0;

            // The cached pair is cleared so that CheckTargetAutoCondition looks up the new
            // target's window and object.
            pTargetUIWindow = null;
            curClickTargetUIObj = null;

        }
    }

    //循环检查任务条件
    //=>CheckTargetAutoCondition
    //检查过程分三个阶段:
    //			1.摄像机移动阶段
    //			2.UI弹起阶段
    //			3.等待用户点击阶段(超时移除任务进程)
    //			流程无效(失败直接移除任务进程)
    public void UpdateAutoTarget()
    {
        // Each call moves the guide one step. With no tip yet, it first brings the camera to a
        // building or cell, then starts the delay timer, then shows the tip once waitTime has
        // passed; with a tip shown, it keeps the tip on the target. When conditions fail or must
        // wait, the tip and timer are dropped, so the whole sequence restarts once the conditions
        // hold again.
        CheckConditionReturn cr = CheckTargetAutoCondition(curClickTarget);
        if (cr == CheckConditionReturn.Check_Succeed)
        {
            //达成所有条件和限制之后添加指引
            if (mTaskTipQuestKey == string.Empty)
            {
                //没添加这条指引
                //如果是建筑的话把摄像机移动过去
                if (curClickTarget.buildType != BuildingType.None)
                {
                        List<BuildingSuper> builds = NewBuildingMgr.Mgr.GetBuildingByType(curClickTarget.buildType);
                        if (builds.Count == 0)
                            return;
                        GameState.Instance.CloseAllPopupWindow();
                        BuildingSuper first = builds[0];

                        // While the camera still has to move, the call returns. Later calls see a
                        // moving camera and wait in CheckTargetAutoCondition until it stops.
                        if (GameState.Instance.mCameraController.CheckNeedMoveTo(new Vector2(first.GetCenterPos().x, first.GetCenterPos().z)))
                        {
                            GameState.Instance.mCameraController.AddMoveDest(new Vector2(first.GetCenterPos().x, first.GetCenterPos().z));
                            return;
                        }
                }
                if (curClickTarget.groundGridX > -1 && curClickTarget.groundGridY > -1)
                {
                    Vector3 gridPos = FACESELECT.GetUnGridedLocationCenter(new Vector3(curClickTarget.groundGridX, 0, curClickTarget.groundGridY));
                    GameState.Instance.CloseAllPopupWindow();

                    if (GameState.Instance.mCameraController.CheckNeedMoveTo(new Vector2(gridPos.x, gridPos.z)))
                    {
                        GameState.Instance.mCameraController.AddMoveDest(new Vector2(gridPos.x, gridPos.z));
                        return;
                    }
                }

                // The first successful pass only records the start time and, for a locking guide,
                // locks UI and game input.
                if (curClickTargetStartTime < 0.01F)
                {
                    curClickTargetStartTime = Time.realtimeSinceStartup;
                    if(curClickTarget.bLockElse)
                    {
                        GameState.Instance.mUIHideController.LockUIInputs(true);
                        GameState.Instance.mUIHideController.TemporaryLockGameInputs(true);
                    }
                    return;
                }

                // For example, a guide started at 12.0 with waitTime 1.5 shows its tip on the
                // first pass after 13.5.
                if (curClickTargetStartTime + curClickTarget.waitTime > Time.realtimeSinceStartup)
                    return;

                Vector2 pos = TargetAutoCalcPos(curTaskQuestKey, curClickTarget);
                // A zero position means the target could not be placed, so no tip is added and the
                // next pass tries again.
                if (!pos.Equals(Vector2.zero))
                {
                    AddTargetTaskTip(pos, curClickTarget);
                }

            }
            else
            {
                Vector2 pos = TargetAutoCalcPos(curTaskQuestKey, curClickTarget);
                // After the tip is shown, it is placed again on each call so it tracks the
                // target's current screen position.
                GameState.Instance.mFTUETipDrawer.ShowTip(pos, true, false);
            }

        }
        else
        {
            // Input is unlocked only if a tip or timer was active, that is, only after this guide
            // reached the point where it may lock.
            bool needLockOperate = false;
            //清理ui和本次任务信息
            if (mTaskTipQuestKey != string.Empty)
            {
                CloseTaskTip(mTaskTipQuestKey);
                needLockOperate = true;
            }
            //清理ui和本次任务信息
            if (curClickTargetStartTime > 0.1F)
            {
                curClickTargetStartTime = 0;
                needLockOperate = true;
            }
            if (needLockOperate)
            {
                GameState.Instance.mUIHideController.LockUIInputs(false);
                GameState.Instance.mUIHideController.TemporaryLockGameInputs(false);
            }
            //把之前提前挑出的任务刷新
            if (cr == CheckConditionReturn.Check_Fail && mBlockActionList.Count > 0)
            {
                // A failed guide gives way when others are queued: it goes to the end of the queue
                // and the slot is freed. With an empty queue, or on Wait, it stays current and is
                // retried.
                mBlockActionList.Add(curBlockAction);
                CleanCurBlockAction();
            }

        }
    }
    /// <summary>
    /// Ends the current block action and clears any click guide. Popup OK callbacks and completed
    /// guides call it so that Update can start the next queued action.
    /// </summary>
    public void CleanCurBlockAction()
    {
        curBlockAction = null;
        SetCurClickTarget(curTaskQuestKey, null);
    }
    #endregion
    #region tip添加
    //添加带箭头tip窗口(要根据任务来设置tipstyle)
    public void AddTargetTaskTip(Vector2 pos, Task_Click_Target_Auto target)
    {
        // Locking guides lock input again here as the tip appears.
        if(target.bLockElse){
            GameState.Instance.mUIHideController.LockUIInputs(true);
            GameState.Instance.mUIHideController.TemporaryLockGameInputs(true);
        }

        //针对目标物体的效果
        if (curClickTargetUIObj != null && scaleEffectComp == null)
        {
            // Objects already scaled above 1.2 pulse in alpha between 1 and 0.4; others pulse in
            // scale between 1 and 1.1 times their current scale. Both pulse back and forth over
            // 0.5 seconds.
            if (curClickTargetUIObj.transform.localScale.x > 1.2f)
            {
                AocTweenAlpha twa = curClickTargetUIObj.AddComponent<AocTweenAlpha>();
                twa.duration = 0.5f;
                twa.from = 1;
                twa.to = 0.4F;
                twa.style = UITweener.Style.PingPong;
                scaleEffectComp = twa;
            }
            else
            {
                AocTweenScale tws = curClickTargetUIObj.AddComponent<AocTweenScale>();
                tws.duration = 0.5f;
                tws.from = 1F * curClickTargetUIObj.transform.localScale;
                tws.to = 1.1F * curClickTargetUIObj.transform.localScale;
                tws.style = UITweener.Style.PingPong;
                scaleEffectComp = tws;
            }
        }

        // The width comes from curClickTarget.tipWidth, which TargetAutoCalcPos wrote just before.
        AddTaskTip(pos, curClickTarget.tipWidth, target.tipContent, curTaskQuestKey, target.tipStyle, target.portaitNPCName, target.hasOKBtn, target.tutorialPicName,target.forceTipSide);
    }

    public void AddTaskTip(Vector2 pos, int width, string content, string questKey, int tipStyle, string NPCPortraitName, bool hasOKBtn, string tutorialPicName, string forceTipSide)
    {
        // Shows a tip window at pos, then records which quest owns it and the clickable square
        // around pos. The drawer's fields are set before ShowTip is called.
        GameState.Instance.mFTUETipDrawer.ShowWindow();
        GameState.Instance.mFTUETipDrawer.tipStyle = (FTUETipMode)tipStyle;
        GameState.Instance.mFTUETipDrawer.SetWindowItem(content, NPCPortraitName, tutorialPicName);
        GameState.Instance.mFTUETipDrawer.tipImageWidth = width;
        GameState.Instance.mFTUETipDrawer.hasOKBtn = hasOKBtn;
        GameState.Instance.mFTUETipDrawer.forceTipSide = forceTipSide;
        GameState.Instance.mFTUETipDrawer.ShowTip(pos, false, true);
        mTaskTipQuestKey = questKey;
        // Halving uses integer division: width 105 gives a square from pos.x - 52 to pos.x + 53.
        mTaskTipTargetRect = new Rect(pos.x - width / 2, pos.y - width / 2, width, width);
    }

    public void CloseTaskTip(string questKey)
    {
        // Only the quest that owns the tip can close it. With no tip shown, mTaskTipQuestKey is
        // empty, so passing an empty key still hides the window.
        if (questKey != mTaskTipQuestKey)
            return;

        GameState.Instance.mFTUETipDrawer.HideWindow();
        mTaskTipQuestKey = string.Empty;
    }

    //变量
    private string mTaskTipQuestKey = string.Empty; //tip对应一个指引
    /// <summary>
    /// Quest of the current click guide. It is kept after the guide is cleared, so
    /// Finish_Cur_Task_Click_Target_Auto can still report it.
    /// </summary>
    private string curTaskQuestKey = string.Empty;
    /// <summary>
    /// Screen square around the last tip, read by CheckTargetAutoClickFreeClick.
    /// </summary>
    private Rect mTaskTipTargetRect;
    #endregion
#region Popup_Window

    //流程1:弹出任务开始窗口
    //使用场景1:	选择一个npc窗口显示后会弹起一个对话窗口交代任务背景
    public void PopQuestStartWindow(string questKey)
    {
        // Shows the start text for an offered quest, then accepts it. A dialog accepts the quest
        // and ends the block action only when its OK is pressed; a message or an empty text
        // accepts at once.
        Quest questExData = mQuestsInfo[questKey];
        if (questExData.startDescription.contentKey != string.Empty)
        {
            if (questExData.startDescription is Description_Dialog)
            {
                GameState.Instance.mTaskStartUI.SetWindowItem(
                    string.Empty, questExData.startDescription.contentKey,
                    "Quest_NPC_" + questExData.startDescription.portraitName,
                    questExData.startDescription.portraitName);
                // The handler captures questKey, so the quest accepted is the one this dialog was
                // opened for.
                GameState.Instance.mTaskStartUI.OK = () =>
                {
                    AcceptQuest(questKey);
                    CleanCurBlockAction();
                };
                GameState.Instance.mTaskStartUI.ShowWindow();
            }
            else if (questExData.startDescription is Description_Message)
            {
                AOCApplication.Singleton.AddMessage(MessageType.Quest_Add, questKey);
                AcceptQuest(questKey);
                CleanCurBlockAction();
            }
            else
            {
            }
        }
        else
        {
            AcceptQuest(questKey);
            CleanCurBlockAction();
        }
        //这个放在上一层比较合理..
        if (GameState.Instance.mQuestList.Visible && questExData.questIconName != string.Empty)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }

        // This also runs while a dialog is still waiting for OK, before the quest is accepted.
        CheckQuestListShowHide(false);

    }

    //流程2:弹起任务结束窗口
    public void PopQuestEndWindow(string questKey)
    {
        //默认什么都不处理表示直接加奖励
        if (mQuestsInfo[questKey].rewardList.Count == 0 && mQuestsInfo[questKey].endDescription.contentKey == string.Empty)
        {
            PickupReward(questKey);
            CleanCurBlockAction();
        }
        else
        {

            // Rewards take priority: with any reward the end window is shown, whatever the end
            // description's type. Dialog and message texts are used only for quests without
            // rewards.
            if (mQuestsInfo[questKey].rewardList.Count > 0)
            {
                GameState.Instance.CloseAllPopupWindow();
                GameState.Instance.mTaskEndUI.ShowWindow();
                // Three parallel arrays with one slot per reward, in rewardList order. Reward
                // types other than resource, item and crown keep null, 0 and false.
                string[] iconNames = new string[mQuestsInfo[questKey].rewardList.Count];
                Int32[] values = new Int32[mQuestsInfo[questKey].rewardList.Count];
                Boolean[] booleans = new Boolean[mQuestsInfo[questKey].rewardList.Count];
                for (int i = 0; i < mQuestsInfo[questKey].rewardList.Count; i++)
                {

                    if (mQuestsInfo[questKey].rewardList[i].objType == ObjType.ResourceType)
                    {
                        iconNames[i] = "Quest_Reward_" + mQuestsInfo[questKey].rewardList[i].objName;
                        values[i] = mQuestsInfo[questKey].rewardList[i].objCount;
                        booleans[i] = false;
                    }
                    else if (mQuestsInfo[questKey].rewardList[i].objType == ObjType.Item)
                    {
                        // For items, objName holds the numeric item ID; Convert.ToInt32 throws
                        // FormatException on text that is not a number. The boolean flag is true
                        // only for items.
                        int itemID = Convert.ToInt32(mQuestsInfo[questKey].rewardList[i].objName);
                        iconNames[i] = GameData.Language["ITEM_LANGUAGE_ICON_" + GameData.GameLogic.mUser.mSession.GetItemKey(itemID)];
                        values[i] = mQuestsInfo[questKey].rewardList[i].objCount;
                        booleans[i] = true;
                    }
                    else if (mQuestsInfo[questKey].rewardList[i].objType == ObjType.Crowns)
                    {
                        iconNames[i] = "Icon_Crown_31";
                        values[i] = mQuestsInfo[questKey].rewardList[i].objCount;
                        booleans[i] = false;
                    }

                }
                GameState.Instance.mTaskEndUI.SetWindowItem(
                    questKey,
                    "Quest_NPC_Head_" + mQuestsInfo[questKey].endDescription.portraitName,
                    "Congratulations",
                    mQuestsInfo[questKey].endDescription.contentKey,
                    "Reward",
                    iconNames, values, booleans);
                // The reward is claimed only when OK is pressed, and only then may the next block
                // action start.
                GameState.Instance.mTaskEndUI.OK = () =>
                {
                    PickupReward(questKey);
                    CleanCurBlockAction();
                };
            }
            else if (mQuestsInfo[questKey].endDescription is Description_Dialog)
            {
                // Reuses the start dialog window, passing questKey as the first argument where the
                // start path passes an empty string.
                GameState.Instance.mTaskStartUI.SetWindowItem(
                    questKey,
                    mQuestsInfo[questKey].endDescription.contentKey,
                    "Quest_NPC_" + mQuestsInfo[questKey].endDescription.portraitName,
                    mQuestsInfo[questKey].endDescription.portraitName);
                // OK is assigned here, which replaces any earlier handler, as in the start path.
                GameState.Instance.mTaskStartUI.OK = () =>
                {
                    PickupReward(questKey);
                    CleanCurBlockAction();
                };
                GameState.Instance.mTaskStartUI.ShowWindow();
            }
            else if (mQuestsInfo[questKey].endDescription is Description_Message)
            {
                // The message is posted only when there is text, but the reward is claimed either
                // way.
                if (mQuestsInfo[questKey].endDescription.contentKey != string.Empty)
                    AOCApplication.Singleton.AddMessage(MessageType.Quest_Completed, questKey);
                PickupReward(questKey);
                CleanCurBlockAction();
            }
            else
            {
            }
        }
    }

    //检查任务图标的右键列表是否需要显示
    public void CheckQuestListShowHide(bool forceShow)
    {
        // Decides whether the quest list should show. A forced call always shows it; otherwise the
        // list is wanted only when some current quest has an icon name. A hidden list is shown
        // through the left UI, and a visible one that is not wanted is flagged for hiding through
        // the UI hide controller.
        bool questIconDetect = false;
        if (!forceShow && mCurQuest.Count > 0)
        {
            //检查当前所有任务,发现只要存在一个需要展示图片的任务,则把UI显示出来
            for (int i = 0; i < mCurQuest.Count; i++)
            {
                string questKey = mCurQuest[i].nameKey;
                if (!questIconDetect && mQuestsInfo[questKey].questIconName != string.Empty)
                    questIconDetect = true;
            }
        }

        //保持一个屏幕只显示一个有图片的任务
        if (!GameState.Instance.mQuestList.IsVisible)
        {
            if (forceShow || questIconDetect)
            {
                UI_Main.LeftUI.ShowQuest = true;
            }
        }
        else
        {
            if (!forceShow && !questIconDetect)
            {
                GameState.Instance.mUIHideController.hideQuestUI= true;
            }
        }
    }

    //检查主界面任务图标右键的列表是否有标记
    public bool HaveQuestTipMessage()
    {
        // True when any current quest is not yet browsed or is waiting for its reward pickup
        // (state 3).
        for (int i = 0; i < mCurQuest.Count; i++)
        {
            if (!mCurQuest[i].isBrowsed || mCurQuest[i].state == 3)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    //执行任务在某个状态下配置的动作事件
    public void ExcuteAction(string questKey, int state)
    {
        // Runs, in list order, each configured action whose state equals state. The callers here
        // pass 1 when a quest is offered, 2 when accepted, 3 when finished and 4 when deleted.
        Quest quest = mQuestsInfo[questKey];
        // index counts every action, matching or not, so it is the action's position. For example,
        // with [OpenFog at state 1, AddItem at state 2], the AddItem call at state 2 sends index
        // 1.
        int index = 0;
        foreach (ActionEvent action in quest.actionEventList)
        {
            if (action.state == state)
            {
                Debug.Log("There is a new Action" + action.GetType().ToString() + "By quest" + questKey);
                if (action is ActionEvent_AddItem)
                {
                    // The server grants the item, given the quest and the action's position.
                    GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddQuestEncounter(questKey, index);
                }
                else if (action is ActionEvent_OpenFog)
                {
                    ActionEvent_OpenFog fogAction = action as ActionEvent_OpenFog;
                    GameData.GameLogic.GetEmpire().OpenFog(fogAction.mapID, fogAction.posX, fogAction.posZ);
                }
                else if (action is ActionEvent_ShowHideCustomUI)
                {
                    ActionEvent_ShowHideCustomUI customUIAction = action as ActionEvent_ShowHideCustomUI;
                    UIWindow window = UIWindowManager.Singleton.GetUIWindow(customUIAction.UIName);
                    if (window != null)
                        window.Visible = customUIAction.bShow;
                }
                else if (action is ActionEvent_ShowHideUI)
                {
                    ActionEvent_ShowHideUI hideAction = action as ActionEvent_ShowHideUI;
                    // Each flag is set, not toggled: a value of 1 turns it on and any other value
                    // turns it off.
                    GameState.Instance.mUIHideController.hideAllMainUI = hideAction.hideAllMainUI == 1;
                    GameState.Instance.mUIHideController.hidePlayerUI = hideAction.hidePlayerUI == 1;
                    GameState.Instance.mUIHideController.hideResourceUI = hideAction.hideResourceUI == 1;
                    GameState.Instance.mUIHideController.hideMainUI = hideAction.hideMainUI == 1;
                    GameState.Instance.mUIHideController.hideLeftMainUI = hideAction.hideLeftMainUI == 1;
                    GameState.Instance.mUIHideController.hideRightMainUI = hideAction.hideRightMainUI == 1;
                    GameState.Instance.mUIHideController.LockInputByQuest = hideAction.lockInputByQuest == 1;
                    // A value of 1 forces the quest list visible.
                    if (hideAction.showQuestListUI == 1)
                        CheckQuestListShowHide(true);
                }
                else if (action is ActionEvent_MoveCameraTo)
                {
                    ActionEvent_MoveCameraTo moveAction = action as ActionEvent_MoveCameraTo;
                    Vector2 dest = new Vector2();
                    if (moveAction.moveToBuild == BuildingType.None)
                    {
                        // Grid coordinates become a world position; the camera target takes world
                        // x and z in the Vector2's x and y.
                        Vector3 location = FACESELECT.GetUnGridedLocation(new Vector3(moveAction.moveToX, 0.02F, moveAction.moveToY));
                        dest.x = location.x;
                        dest.y = location.z;
                    }
                    else
                    {
                        if (NewBuildingMgr.Mgr == null)
                        {
                            Debug.LogError("Cant Move Camera Cause No BuildManager");
                            // Skips this action only. The index is advanced before skipping, so
                            // later item actions in the same quest keep their index.
                            index++;
                            continue;
                        }
                        List<BuildingSuper> builds = NewBuildingMgr.Mgr.GetBuildingByType(moveAction.moveToBuild);
                        if (builds == null || builds.Count == 0)
                        {
                            Debug.LogError("Cant Move Camera Cause No BuildList");
                            index++;
                            continue;
                        }
                        GameState.Instance.CloseAllPopupWindow();
                        dest.x = builds[0].GetCenterPos().x;
                        dest.y = builds[0].GetCenterPos().z;
                    }
                    GameState.Instance.mCameraController.AddMoveDest(dest);
                }
                else if (action is ActionEvent_ShowTipTo)
                {
                    ActionEvent_ShowTipTo tipAction = action as ActionEvent_ShowTipTo;
                    Vector2 tipPos = Vector2.zero;
                    Vector3 screenPos = Vector3.zero;
                    Rect rect;
                    // Tip targets are tried as building, then screen anchor, then named UI
                    // control. With none of them, the tip sits at the origin plus the offsets.
                    if (tipAction.tipToBuildType > BuildingType.None)
                    {
                        List<BuildingSuper> builds = NewBuildingMgr.Mgr.GetBuildingByType(tipAction.tipToBuildType);
                        // The action is skipped when no building of this type exists, and y is
                        // flipped to top-origin, like TargetAutoCalcPos.
                        if (builds.Count == 0)
                        {
                            index++;
                            continue;
                        }
                        screenPos = Camera.main.WorldToScreenPoint(builds[0].sceneObj.transform.position);
                        tipPos = new Vector2(screenPos.x, Screen.height - screenPos.y);
                    }
                    else if (tipAction.tipToArchor != ArchorEnum.Invalid)
                    {
                        if (tipAction.tipToArchor == ArchorEnum.RightBottom)
                            tipPos = new Vector2(Screen.width, Screen.height);
                    }
                    else if (tipAction.tipToUI != string.Empty && UIWindowManager.Singleton.FindUIControllRect(tipAction.tipToUI, out rect))
                    {
                        tipPos = new Vector2((rect.xMin + rect.xMax) / 2, (rect.yMin + rect.yMax) / 2);
                    }
                    tipPos.x += tipAction.tipToX;
                    tipPos.y += tipAction.tipToY;
                    // Action tips use style 0 with no portrait, picture or OK button. They are
                    // owned by this quest, so CloseTaskTip(questKey) removes them.
                    AddTaskTip(tipPos, tipAction.tipWidth, tipAction.tipContent, questKey, 0, string.Empty, false, string.Empty, string.Empty);
                }
                else if (action is ActionEvent_Other)
                {
                    ActionEvent_Other otherAction = action as ActionEvent_Other;
                    switch (otherAction.action)
                    {
                        case OtherActionEnum.ShowRenameFrm:
                        {
                            UI_Rename rename = UIWindowManager.Singleton.CreateWindow<UI_Rename>();
                            rename.Name = GameData.GameLogic.mUser.mSession.mUserName;
                            string userName = GameData.GameLogic.mUser.mSession.mUserName;
                            //自动生成的用户名不显示
                            if (userName.StartsWith("U") && userName.Length >= 22)
                                rename.Name = string.Empty;
                            rename.OK = value =>
                            {
                                // A rejected name shows a hint and keeps the window open.
                                if (!Global_Func.IsPermitName(value))
                                {
                                    TUI.MsgBottom(GameData.Language["RenameTips"]);
                                    return;
                                }
                                // Keeping the current name skips the rename request and completes
                                // the task at once. Both paths report task index 0.
                                if (value == GameData.GameLogic.mUser.mUserName)
                                {
                                    GameData.GameLogic.GetEmpire().Session.RPC_C2GS_FinishTask(questKey, 0);
                                    rename.HideWindow();
                                }
                                else
                                {
                                    // The task is completed and the name saved to PlayerPrefs only
                                    // after the server reports success; on failure the window
                                    // stays open.
                                    GameData.GameLogic.mUser.mSession.ModifyUserName(value, successed =>
                                    {
                                        if (successed)
                                        {
                                            TUI.Msg("The people successfully recognize you!");
                                            GameData.GameLogic.mUser.ChangeLocalPlayerName(value);
                                            GameData.GameLogic.GetEmpire().Session.RPC_C2GS_FinishTask(questKey, 0);
                                            PlayerPrefs.SetString("saveUserName", value);
                                            rename.HideWindow();
                                        }
                                        else
                                        {
                                            TUI.Msg("Username name invalid. Username already exists.");
                                        }
                                    });
                                }
                            };
                            rename.ShowWindow();
                            Transform closeBtn = UIToolkits.FindChild(rename.mUIObject.transform, "close");
                            // The close button is hidden, so the window closes only through the OK
                            // path.
                            closeBtn.gameObject.SetActiveRecursively(false);
                            break;
                        }
                        case OtherActionEnum.ShowPortraitFrm:
                        {
                            UI_ProfileEditer profileEditer = UIWindowManager.Singleton.CreateWindow<UI_ProfileEditer>();
                            profileEditer.ShowWindow();
                            profileEditer.setbuttonstatus();
                            break;
                        }
                    }
                }
                else if (action is ActionEvent_LockUIInput)
                {
                    // This only locks; nothing in this method unlocks UI input.
                    GameState.Instance.mUIHideController.LockUIInputs(true);
                }
                else if (action is ActionEvent_TriggerQuest)
                {
                    ActionEvent_TriggerQuest triggerAction = action as ActionEvent_TriggerQuest;
                    OpenNewQuest(triggerAction.questKey);
                }
            }
            index++;
        }
    }

    //开启一个新任务
    public void OpenNewQuest(string questKey)
    {
        // Asks the server to open the quest and adds it locally right away; AddCurQuest ignores a
        // quest that is already current.
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_OpenNewQuest(questKey);
        Singleton.AddCurQuest(questKey);
    }

    //任务触发
    //触发器数组
    List<QuestTrigger> mListTrigger = new List<QuestTrigger>();

    //检查某个任务是否是符合触发器条件
    //检查某个Key被触发的任务前置条件中是否存在,和是否全部满足前置条件
    public void TriggerQuest(string questKey, string triggerKey)
    {
        // Non-local quests report each trigger to the server. In every case the trigger is stored
        // once per quest, and the quest opens when the number of distinct stored triggers equals
        // its triggerList count. For a two-entry list, the second distinct key opens it, while
        // repeating the first key does not.
        if (!mQuestsInfo[questKey].isLocalQuest)
        {
            GameData.GameLogic.GetEmpire().Session.RPC_C2GS_TriggerQuest(questKey, triggerKey);
        }
        if (mQuestTriggerRecord.ContainsKey(questKey))
        {
            if (!mQuestTriggerRecord[questKey].Contains(triggerKey))
            {
                mQuestTriggerRecord[questKey].Add(triggerKey);
            }
        }
        else
        {
            List<string> lt = new List<string>();
            lt.Add(triggerKey);
            mQuestTriggerRecord.Add(questKey, lt);
        }

        //检查当前任务是否全部满足了
        if (mQuestTriggerRecord[questKey].Count == mQuestsInfo[questKey].triggerList.Count)
        {
            // Only counts are compared, not which keys were stored. The server is always told to
            // open the quest, but it is added locally only for local quests.
            GameData.GameLogic.GetEmpire().Session.RPC_C2GS_OpenNewQuest(questKey);
            if (mQuestsInfo[questKey].isLocalQuest)
            {
                Singleton.AddCurQuest(questKey);
            }
        }
    }
    #region 获取数据

    //按任务类型重建当前任务进度索引
    public void RefreshCurTaskInfoMap()
    {
        // On first use, creates one empty list for each supported task type. Other methods look
        // lists up by these types without checking, so a record whose task has another type makes
        // the refill below throw KeyNotFoundException.
        if (mCurTaskInfoMap.Count == 0)
        {
            mCurTaskInfoMap[typeof(Task_Rename)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Demolish)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Build)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Train)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Recruit)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Visit)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_OpenFog)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_ExploreFog)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Kill)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Kill_AtPos)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Collect)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Collect_AtPos)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Number)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Number_MinLevel)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Click_Build)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_MoveCamera_Over)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_Click_Target_Auto)] = new List<TaskRecord>();
            mCurTaskInfoMap[typeof(Task_AddFriend)] = new List<TaskRecord>();
            Singleton.AddTask_AddFriend(GameData.GameLogic.mUser.FriendList.Count);
        }

        // Records are shared with mCurQuest rather than copied, so a count set by UpdateQuestTask
        // is seen through this index.
        foreach (KeyValuePair<Type, List<TaskRecord>> pair in mCurTaskInfoMap)
        {
            pair.Value.Clear();
        }

        foreach (Data_Quest quest in mCurQuest)
        {
            foreach (TaskRecord record in quest.taskRecordList)
            {
                mCurTaskInfoMap[record.TaskInfo.GetType()].Add(record);
            }
        }
    }

    //添加任务流程,把流程型任务添加到待处理队列中
    public void AddTaskProcess(string questKey, Task task)
    {
        // Only Task_Click_Target_Auto tasks become block actions; every other task type is ignored
        // here.
        if (task is Task_Click_Target_Auto)
        {
            QuestBlockAutoClickTarget quest = new QuestBlockAutoClickTarget();
            quest.questKey = questKey;
            quest.target = (task as Task_Click_Target_Auto);
            AddBlockAction(quest);
        }
    }
    #endregion

    /// <summary>
    /// Adds a quest locally in state 1, unbrowsed, with one zero-count record per task. It then
    /// rebuilds the type index, reports the friend count for friend tasks and runs the state-1
    /// actions. With no start text the quest is accepted at once; otherwise the start dialog is
    /// queued. Nothing happens if the quest is already current.
    /// </summary>
    public void AddCurQuest(string questKey)
    {
        //如果已经有这个任务则直接返回
        foreach (Data_Quest quest in mCurQuest)
        {
            if (quest.nameKey == questKey)
            {
                return;
            }
        }

        Quest questData = mQuestsInfo[questKey];
        Data_Quest questDataEx = new Data_Quest();
        questDataEx.nameKey = questKey;
        questDataEx.state = 1;                    //玩家不知道任务面板上有条新信息,所以这里要设置为false
        questDataEx.isBrowsed = false;
        //添加任务中的所有进度
        int index = 0;
        foreach (Task task in questData.taskList)
        {
            TaskRecord info = new TaskRecord();
            info.QuestKey = questKey;
            info.CurCount = 0;
            // TaskIndex is the task's position, which the AddTask_ RPCs send back to identify it.
            info.TaskIndex = index;
            info.TaskInfo = questData.taskList[index];
            questDataEx.taskRecordList.Add(info);
            index++;
        }
        mCurQuest.Add(questDataEx);

        RefreshCurTaskInfoMap();

        foreach (Task task in questData.taskList)
        {
            // Reported once per friend task, and each call reports to every current friend-task
            // record.
            if (task is Task_AddFriend && GameData.GameLogic.mUser.FriendList.Count > 0)
            {
                AddTask_AddFriend(GameData.GameLogic.mUser.FriendList.Count);
            }
        }

        ExcuteAction(questKey, 1);
        if (questData.startDescription.contentKey == string.Empty)
        {
            AcceptQuest(questKey);
        }
        else
        {
            QuestBlockDialog dialog = new QuestBlockDialog();
            dialog.questKey = questDataEx.nameKey;
            dialog.description = mQuestsInfo[questDataEx.nameKey].startDescription;
            AddBlockAction(dialog);
        }
    }

    /// <summary>
    /// Marks a current quest accepted (state 2), runs its state-2 actions, reports the current
    /// counts of its count-type tasks and queues its click guides. A quest with no tasks is
    /// finished at once. An unknown key is logged and ignored.
    /// </summary>
    public void AcceptQuestCompleted(string questKey)
    {
        Data_Quest quest = GetCurQuest(questKey);
        if (quest == null)
        {
            Debug.LogError("AcceptQuestCompleted() Get Wrong questKey :" + questKey);
            return;
        }
        quest.state = 2;

        //这里可以把状态切换为已接取
        ExcuteAction(questKey, 2);

        if (quest.taskRecordList.Count > 0)
        {
            foreach (TaskRecord info in quest.taskRecordList)
            {
                if (info.TaskInfo is Task_Number)
                {
                    Task_Number task_num = info.TaskInfo as Task_Number;
                    // The task's own level is passed, so this record always passes
                    // AddTask_Number's level test.
                    AddTask_Number(task_num.objType, task_num.objID, task_num.objLevel);
                }
                else if (info.TaskInfo is Task_Number_MinLevel)
                {
                    Task_Number_MinLevel task_num = info.TaskInfo as Task_Number_MinLevel;
                    AddTask_Number_MinLevel(task_num.objType, task_num.objID, task_num.objLevel);
                }
                AddTaskProcess(questKey, info.TaskInfo);
            }
        }
        else
        {
            FinishQuest(questKey);
        }

        if (GameState.Instance.mQuestList.Visible)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }

        CheckQuestListShowHide(false);
    }

    /// <summary>
    /// Moves a current quest to state 3 only once, since later calls return early; the reward is
    /// queued and the state-3 actions run a single time. It then closes the task window if that
    /// window shows this quest, refreshes the list and opens the next local quest on the thread.
    /// </summary>
    public void OnQuestFinish(string questKey)
    {
        Data_Quest quest = GetCurQuest(questKey);
        if (quest == null)
        {
            Debug.LogError("FinishedQuest() Get Wrong questKey :" + questKey);
            return;
        }

        if (quest.state == 3){
            return;
        }

        quest.state = 3;
        QuestBlockReward reward = new QuestBlockReward();
        reward.questKey = quest.nameKey;
        AddBlockAction(reward);

        ExcuteAction(questKey, 3);

        if(GameState.Instance.mTask.Visible && GameState.Instance.mTask.QuestKey != null &&  GameState.Instance.mTask.QuestKey.Equals(questKey))
        {
            GameState.Instance.mTask.HideWindow();
        }

        if (GameState.Instance.mQuestList.Visible)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }

        CheckQuestListShowHide(false);
        UIGameInformation.DisplayMessage("Finish Quest " + questKey);
        // This runs after the reward is queued, so any start dialog of the next quest is queued
        // behind the reward window.
        string nextQuest = QuestManager.Singleton.GetNextQuestOnThread(questKey);
        if (!string.IsNullOrEmpty(nextQuest))
        {
            OpenNewQuest(nextQuest);
        }
        if (AOCSettings.Singleton.mBLoginWithFaceBook)
        {
            FbAchievementManager.Singleton.AchQuestComplete(quest);
        }
    }

    /// <summary>
    /// Tells the server, then applies the finish locally without waiting for a reply.
    /// </summary>
    private void FinishQuest(string questKey)
    {
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_CheckQuestFinish(questKey);
        OnQuestFinish(questKey);
    }

    /// <summary>
    /// Removes a current quest in this order: tracking event, state-4 actions while the quest is
    /// still current, removal, trigger record cleanup, index rebuild, and a Finished_Quest_ base
    /// trigger that other quests' triggers can name.
    /// </summary>
    public void DeleteQuest(string questKey)
    {
        //针对FTUE的数据统计
        if(mQuestsInfo[questKey].logAction != string.Empty)
        {
            // All logAction values that start with FTUE are tracked under one fixed key; others
            // are tracked under their own text.
            if(mQuestsInfo[questKey].logAction.StartsWith("FTUE"))
            {
                SWavesUnity.Instance.TrackTutorialCompletion("c");
            }else{
                SWavesUnity.Instance.TrackTutorialCompletion(mQuestsInfo[questKey].logAction);
            }
        }

        //这里发现任务完成的情况
        ExcuteAction(questKey, 4);
        // Only the first entry with this key is removed.
        for (int i = 0; i < mCurQuest.Count; i++)
        {
            if (mCurQuest[i].nameKey == questKey)
            {
                mCurQuest.RemoveAt(i);
                break;
            }
        }
        mQuestTriggerRecord.Remove(questKey);

        RefreshCurTaskInfoMap();

        //确保不重复添加Act
        TriggerLogic.AddTrigger_Base("Finished_Quest_" + questKey);

        if (GameState.Instance.mQuestList.Visible)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }

        CheckQuestListShowHide(false);

        //移除任务触发器
        mListTrigger.RemoveAll(p => p.questKey == questKey);

    }

    /// <summary>
    /// Applies a task count sent by the server; taskIndex must lie within the quest's record list.
    /// If every task now equals its limit, the quest finishes. Otherwise a changed count posts a
    /// progress message when showProgress is 1 and refreshes a visible task window. For example,
    /// with a single task of limit 5, going from 3 to 4 posts progress and going from 4 to 5
    /// finishes the quest.
    /// </summary>
    public void UpdateQuestTask(string questKey, int taskIndex, int didCount)
    {
        //服务器只会传没满的
        Data_Quest quest = GetCurQuest(questKey);
        if (quest == null)
        {
            Debug.LogError("UpdateQuestTask() Get Wrong questKey :" + questKey);
            return;
        }
        int old = quest.taskRecordList[taskIndex].CurCount;
        quest.taskRecordList[taskIndex].CurCount = didCount;
        if (GetQuestFinished(quest))
            FinishQuest(questKey);
        else
        {
            if (old != didCount)
            {
                if (mQuestsInfo[questKey].showProgress == 1)
                    AOCApplication.Singleton.AddMessage(MessageType.Quest_Progress, questKey);
                UI_Task taskUI = GameState.Instance.mTask;
                if (taskUI.IsVisible)
                {
                    // A visible task window is switched to this quest.
                    taskUI.QuestKey = questKey;
                    taskUI.ShowWindow();
                }
            }
        }
    }

    /// <summary>
    /// Local half of BrowseQuest; the flag feeds HaveQuestTipMessage.
    /// </summary>
    public void SetQuestBrowsed(string questKey)
    {
        Data_Quest quest = GetCurQuest(questKey);
        if (quest == null)
        {
            Debug.LogError("SetQuestBrowsed() Get Wrong questKey :" + questKey);
            return;
        }
        quest.isBrowsed = true;

        if (GameState.Instance.mQuestList.Visible)
        {
            GameState.Instance.mQuestList.UpdateUIData();
            GameState.Instance.mQuestList.RefreshQuestListByHand();
        }
    }

    /// <summary>
    /// Searches by nameKey and returns the live object, so changes made through it update
    /// mCurQuest. Returns null when no quest matches.
    /// </summary>
    public Data_Quest GetCurQuest(string questKey)
    {
        foreach (Data_Quest data in mCurQuest)
        {
            if (data.nameKey == questKey)
            {//是指针
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetCurQuest, returning only whether a match exists.
    /// </summary>
    public bool HaveQuest(string questKey)
    {
        foreach (Data_Quest data in mCurQuest)
        {
            if (data.nameKey == questKey)
            {//是指针
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 0 stands for a quest that is not current.
    /// </summary>
    public int GetQuestState(string questKey)
    {
        Data_Quest quest = GetCurQuest(questKey);
        if (quest != null)
        {
            return quest.state;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 for an unknown quest or for an index past the record list.
    /// </summary>
    public int GetTaskDidCount(string questKey, int taskIndex)
    {
        Data_Quest quest = GetCurQuest(questKey);
        if (quest == null)
            return 0;
        if (taskIndex < quest.taskRecordList.Count)
        {
            return quest.taskRecordList[taskIndex].CurCount;
        }
        return 0;
    }

    //检查某个任务是否完成.这个方法要放到服务器中
    public bool GetQuestFinished(Data_Quest quest)
    {
        // A quest counts as finished when every record's count equals its task's limitCount
        // exactly. A quest with no records counts as finished, and null does not.
        if (quest == null)
        {
            return false;
        }
        foreach (TaskRecord info in quest.taskRecordList)
        {
            if (info.CurCount != info.TaskInfo.limitCount)
            {
                return false;
            }
        }
        return true;
    }

    //任务检查计数器列表
    public void Check_Task_MoveCamera_Over_Finish()
    {
        // Only the first current camera-move task is reported. Like the AddTask_ methods other
        // than AddTask_AddFriend, this needs RefreshCurTaskInfoMap to have run once, because the
        // indexer on the empty map throws KeyNotFoundException.
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_MoveCamera_Over)];
        if (list != null && list.Count > 0)
        {
            TaskRecord first = list[0];
            GameData.GameLogic.GetEmpire().Session.RPC_C2GS_FinishTask(first.QuestKey, first.TaskIndex);
        }
    }

    /// <summary>
    /// Every current click-building task for this type is reported, whatever its count.
    /// </summary>
    public void Check_Task_Click_Build(BuildingType buildingType)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Click_Build)];
        foreach (TaskRecord record in list)
        {
            Task_Click_Build click_build = record.TaskInfo as Task_Click_Build;
            if (click_build.buildType == buildingType)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_FinishTask(record.QuestKey, record.TaskIndex);
            }
        }
    }

    /// <summary>
    /// Ends the current guide, reports task 0 of its quest as done, and finishes the quest locally.
    /// curTaskQuestKey survives CleanCurBlockAction, so both calls use the guide's quest. Always
    /// returns true, and the click checks pass that on.
    /// </summary>
    public bool Finish_Cur_Task_Click_Target_Auto()
    {
        CleanCurBlockAction();
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_FinishTask(curTaskQuestKey, 0);
        FinishQuest(curTaskQuestKey);
        return true;
    }

    /// <summary>
    /// Reports a build to the server for each current Task_Build record with the same ID and level
    /// that is below its limit. Local counts change only through UpdateQuestTask.
    /// </summary>
    public void AddTask_Build(int objID, int objLevel)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Build)];
        foreach (TaskRecord record in list)
        {
            Task_Build task = record.TaskInfo as Task_Build;
            if (task.objID == objID && task.objLevel == objLevel && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Build(record.QuestKey, record.TaskIndex, objID, objLevel);
            }
        }
    }
    /// <summary>
    /// Same pattern for demolitions: ID and level must match and the record must be below its
    /// limit.
    /// </summary>
    public void AddTask_Demolish(int objID, int objLevel)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Demolish)];
        foreach (TaskRecord record in list)
        {
            Task_Demolish task = record.TaskInfo as Task_Demolish;
            if (task.objID == objID && task.objLevel == objLevel && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Demolish(record.QuestKey, record.TaskIndex, objID, objLevel);
            }
        }
    }

    /// <summary>
    /// Only the object ID is matched; addCount is passed on unchanged.
    /// </summary>
    public void AddTask_Train(int objID, int addCount)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Train)];
        foreach (TaskRecord record in list)
        {
            Task_Train task = record.TaskInfo as Task_Train;
            if (task.objID == objID && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Train(record.QuestKey, record.TaskIndex, objID, addCount);
            }
        }
    }

    /// <summary>
    /// Recruits match on ID and level, and only for records below their limit.
    /// </summary>
    public void AddTask_Recruit(int objID, int objLevel)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Recruit)];
        foreach (TaskRecord record in list)
        {
            Task_Recruit task = record.TaskInfo as Task_Recruit;
            if (task.objID == objID && task.objLevel == objLevel && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Recruit(record.QuestKey, record.TaskIndex, objID, objLevel);
            }
        }
    }

    /// <summary>
    /// Visits match on scene alone.
    /// </summary>
    public void AddTask_Visit(int scene)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Visit)];
        foreach (TaskRecord record in list)
        {
            Task_Visit task = record.TaskInfo as Task_Visit;
            if (task.scene == scene && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Visit(record.QuestKey, record.TaskIndex, scene);
            }
        }
    }

    /// <summary>
    /// Returns early while the type index has not been built, instead of throwing on the lookup
    /// below. The callers in this class pass the size of the whole friend list.
    /// </summary>
    public void AddTask_AddFriend(int friendCount)
    {
        if (mCurTaskInfoMap.Count == 0)
            return;

        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_AddFriend)];
        foreach (TaskRecord record in list)
        {
            Task_AddFriend task = record.TaskInfo as Task_AddFriend;
            if (record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_AddFriend(record.QuestKey, record.TaskIndex, friendCount);
            }
        }
    }
    /// <summary>
    /// Every open-fog record below its limit is reported; no fog details are matched.
    /// </summary>
    public void AddTask_OpenFog()
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_OpenFog)];
        foreach (TaskRecord record in list)
        {
            Task_OpenFog task = record.TaskInfo as Task_OpenFog;
            if (record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_OpenFog(record.QuestKey, record.TaskIndex);
            }
        }
    }

    /// <summary>
    /// Every explore-fog record below its limit is reported, with nothing else matched.
    /// </summary>
    public void AddTask_ExploreFog()
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_ExploreFog)];
        foreach (TaskRecord record in list)
        {
            Task_ExploreFog task = record.TaskInfo as Task_ExploreFog;
            if (record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_ExploreFog(record.QuestKey, record.TaskIndex);
            }
        }
    }

    /// <summary>
    /// Kills match on object ID alone; type, level and count are only passed on.
    /// </summary>
    public void AddTask_Kill(ObjType objType, int objID, int objLevel, int addCount)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Kill)];
        foreach (TaskRecord record in list)
        {
            Task_Kill task = record.TaskInfo as Task_Kill;
            if (task.objID == objID && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Kill(record.QuestKey, record.TaskIndex, (int)objType, objID, objLevel, addCount);
            }
        }
    }

    /// <summary>
    /// Kills at a position match scene, cell and object type, but not ID or level.
    /// </summary>
    public void AddTask_KillAtPos(ObjType objType, int objID, int objLevel, int sceneID, int posx, int posz, int addCount)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Kill_AtPos)];
        foreach (TaskRecord record in list)
        {
            Task_Kill_AtPos task = record.TaskInfo as Task_Kill_AtPos;
            if (task.sceneID == sceneID && task.posx == posx && task.posz == posz && task.objType == objType && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_KillAtPos(record.QuestKey, record.TaskIndex, (int)objType, objID, objLevel, sceneID, posx, posz, addCount);
            }
        }
    }

    /// <summary>
    /// Collections must match type, ID and level.
    /// </summary>
    public void AddTask_Collect(ObjType objType, int objID, int objLevel, int addCount)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Collect)];
        foreach (TaskRecord record in list)
        {
            Task_Collect task = record.TaskInfo as Task_Collect;
            if (task.objType == objType && task.objID == objID && task.objLevel == objLevel && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Collect(record.QuestKey, record.TaskIndex, (int)objType, objID, objLevel, addCount);
            }
        }
    }

    /// <summary>
    /// Collections at a position must match type, ID, level, scene and cell.
    /// </summary>
    public void AddTask_CollectAtPos(ObjType objType, int objID, int objLevel, int sceneID, int posx, int posz, int addCount)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Collect_AtPos)];
        foreach (TaskRecord record in list)
        {
            Task_Collect_AtPos task = record.TaskInfo as Task_Collect_AtPos;
            if (task.objType == objType && task.objID == objID && task.objLevel == objLevel && task.sceneID == sceneID && task.posx == posx && task.posz == posz && record.CurCount < task.limitCount)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_CollectAtPos(record.QuestKey, record.TaskIndex, (int)objType, objID, objLevel, sceneID, posx, posz, addCount);
            }
        }
    }

    /// <summary>
    /// Counts of owned objects: every record for the same type and ID whose required level is at
    /// most objLevel is reported, with no limit check, and the record's own level is sent. For
    /// example, a task needing level 3 matches a report of level 5 and sends 3.
    /// </summary>
    public void AddTask_Number(ObjType objType, int objID, int objLevel)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Number)];
        foreach (TaskRecord record in list)
        {
            Task_Number task = record.TaskInfo as Task_Number;
            if (task.objType == objType && task.objID == objID && task.objLevel <= objLevel)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Number(record.QuestKey, record.TaskIndex, (int)objType, objID, task.objLevel);
            }
        }
    }

    /// <summary>
    /// Matches like AddTask_Number, but sends the reported level instead of the task's.
    /// </summary>
    public void AddTask_Number_MinLevel(ObjType objType, int objID, int objLevel)
    {
        List<TaskRecord> list = mCurTaskInfoMap[typeof(Task_Number_MinLevel)];
        foreach (TaskRecord record in list)
        {
            Task_Number_MinLevel task = record.TaskInfo as Task_Number_MinLevel;
            if (task.objType == objType && task.objID == objID && task.objLevel <= objLevel)
            {
                GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AddTask_Number_MinLevel(record.QuestKey, record.TaskIndex, (int)objType, objID, objLevel);
            }
        }
    }

    /// <summary>
    /// Re-reports every count-type task of every current quest, reading the definitions, so each
    /// current quest must be in mQuestsInfo. UpdateQuestList calls it after rebuilding the index.
    /// </summary>
    public void CheckTaskProgress()
    {
        foreach (Data_Quest quest in mCurQuest)
        {
            foreach (Task task in mQuestsInfo[quest.nameKey].taskList)
            {
                if (task is Task_Number)
                {
                    Task_Number task_num = task as Task_Number;
                    AddTask_Number(task_num.objType, task_num.objID, task_num.objLevel);
                }
                if (task is Task_Number_MinLevel)
                {
                    Task_Number_MinLevel task_num = task as Task_Number_MinLevel;
                    AddTask_Number_MinLevel(task_num.objType, task_num.objID, task_num.objLevel);
                }
            }
        }
    }

    /// <summary>
    /// Like CheckTaskProgress, limited to one object type. j walks the record list and indexes the
    /// definition's taskList with it.
    /// </summary>
    public void CheckNumber_ByType(ObjType type)
    {
        for (int i = 0; i < mCurQuest.Count; i++)
        {
            for (int j = 0; j < mCurQuest[i].taskRecordList.Count; j++)
            {
                if (mQuestsInfo[mCurQuest[i].nameKey].taskList[j] is Task_Number)
                {
                    Task_Number task = mQuestsInfo[mCurQuest[i].nameKey].taskList[j] as Task_Number;
                    if (task.objType == type)
                    {
                        AddTask_Number(task.objType, task.objID, task.objLevel);
                    }
                }
                if (mQuestsInfo[mCurQuest[i].nameKey].taskList[j] is Task_Number_MinLevel)
                {
                    Task_Number_MinLevel task = mQuestsInfo[mCurQuest[i].nameKey].taskList[j] as Task_Number_MinLevel;
                    if (task.objType == type)
                    {
                        AddTask_Number_MinLevel(task.objType, task.objID, task.objLevel);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The quest must be current, because quest is used without a null check. An already accepted
    /// quest (state 2) sends nothing; otherwise the server is told and the local state changes at
    /// once through AcceptQuestCompleted.
    /// </summary>
    public void AcceptQuest(string questKey)
    {
        Data_Quest quest = GetCurQuest(questKey);

        if (quest.state != 2)       //已经接取的服务器提前知道,所以不必发协议
        {
            GameData.GameLogic.GetEmpire().Session.RPC_C2GS_AcceptQuest(questKey);
            Singleton.AcceptQuestCompleted(questKey);
        }

        UIGameInformation.DisplayMessage("Start A Quest:" + questKey);
    }

    //领取奖励
    public void PickupReward(string questKey)
    {
        // Only asks the server; no local state changes here.
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_PickupReward(questKey);
    }

    //用户已经浏览过了这个任务
    public void BrowseQuest(string questKey)
    {
        // Tells the server, then marks the quest browsed locally.
        GameData.GameLogic.GetEmpire().Session.RPC_C2GS_BrowseQuest(questKey);
        Singleton.SetQuestBrowsed(questKey);
    }

    /// <summary>
    /// Checks a quest definition's triggers. A Finished_Quest_ trigger must name a known quest, and
    /// any other trigger must start with one of the listed building prefixes. Returns an error text
    /// for the first bad trigger, or an empty string when all pass or there are none.
    /// </summary>
    public string CheckQuest(Quest quest)
    {
        string findException = "Quest Error quest key = " + quest.nameKey; //默认是没找到
        foreach (string triger in quest.triggerList)
        {
            if (triger.StartsWith("Finished_Quest_"))
            {
                // 15 is the length of Finished_Quest_, so Finished_Quest_Q2 checks for Q2.
                if (!mQuestsInfo.ContainsKey(triger.Substring(15)))
                {
                    return findException += " Trigger error " + triger;
                }
            }
            else
            {
                if (triger.StartsWith("TownCenter_LevelTo_"))
                    continue;
                if (triger.StartsWith("Blacksmith_LevelTo_"))
                    continue;
                if (triger.StartsWith("KnightsHall_LevelTo_"))
                    continue;
                if (triger.StartsWith("Academy_LevelTo_"))
                    continue;
                if (triger.StartsWith("House_CountTo_"))
                    continue;
                if (triger.StartsWith("Barracks_LevelTo"))
                    continue;
                return findException += " Trigger error " + triger;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Results of CheckTargetAutoCondition. Fail makes UpdateAutoTarget requeue the guide when
    /// others wait, Wait keeps it for the next pass, and Succeed lets it proceed.
    /// </summary>
    private enum CheckConditionReturn
    {
        Check_Fail,
        Check_Succeed,
        Check_Wait,
    }
}
#endregion
