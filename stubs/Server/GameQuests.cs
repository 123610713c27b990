// Stand-in for the game server: each player's quests (data/game.json "quests"), their tasks' progress and rewards, answered as the client's QuestManager reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class GameConnection
{
    /// <summary>Data_Quest.state values (QuestStatus).</summary>
    private const int QUEST_ACCEPTABLE = 1;
    private const int QUEST_ACCEPTED = 2;
    private const int QUEST_FINISHED = 3;

    /// <summary>
    /// The data file's quest of that key: nameKey, first (opened at the first quest list), tasks
    /// (type, objID, objLevel, limitCount, in the quest file's order), rewards (resource name to
    /// amount) and next (the quest keys opened when its reward is picked up).
    /// </summary>
    private static JObject QuestData(string questKey)
    {
        return ((JArray)World.Data["quests"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x => (string)x["nameKey"] == questKey);
    }

    private JObject FindQuest(string questKey)
    {
        return mState.Quests.FirstOrDefault(x => (string)x["nameKey"] == questKey);
    }

    /// <summary>
    /// A quest opens at state 1 with a zero count for each task; false when the data file does not
    /// know it or the player has it open or done.
    /// </summary>
    private bool OpenQuest(string questKey)
    {
        JObject data = QuestData(questKey);
        if (data == null || FindQuest(questKey) != null || mState.FinishedQuests.Contains(questKey))
        {
            return false;
        }
        JObject quest = new JObject();
        quest["nameKey"] = questKey;
        quest["state"] = QUEST_ACCEPTABLE;
        quest["isBrowsed"] = false;
        quest["taskRecordList"] = new JArray(((JArray)data["tasks"]).Select((t, i) => new JObject(
            new JProperty("QuestKey", questKey), new JProperty("TaskIndex", i), new JProperty("CurCount", 0))));
        mState.Quests.Add(quest);
        return true;
    }

    /// <summary>
    /// RPC_GS2C_SendQuest: the open quests, the finished keys and the triggers met (none for a
    /// visitor of another player's castle). The data file's first quests open when the player
    /// has none yet, open or done.
    /// </summary>
    private void PushQuests()
    {
        JObject message = new JObject();
        if (mSessionPlayerID != mState.PlayerID)
        {
            message["questList"] = new JArray();
            message["finishedQuest"] = new JArray();
            Send("RPC_GS2C_SendQuest", message);
            return;
        }
        if (mState.Quests.Count == 0 && mState.FinishedQuests.Count == 0)
        {
            foreach (JObject data in ((JArray)World.Data["quests"] ?? new JArray()).OfType<JObject>().Where(x => (bool?)x["first"] == true))
            {
                OpenQuest((string)data["nameKey"]);
            }
        }
        message["questList"] = new JArray(Copies(mState.Quests));
        message["finishedQuest"] = new JArray(mState.FinishedQuests);
        message["currentTriggers"] = new JArray(mState.QuestTriggers);
        Send("RPC_GS2C_SendQuest", message);
    }

    private void AcceptQuest(JObject q)
    {
        JObject quest = FindQuest((string)q["questKey"]);
        if (quest == null || (int)quest["state"] != QUEST_ACCEPTABLE)
        {
            Respond(q, 1);
            return;
        }
        quest["state"] = QUEST_ACCEPTED;
        Respond(q, 0);
    }

    private void BrowseQuest(JObject q)
    {
        JObject quest = FindQuest((string)q["questKey"]);
        if (quest == null)
        {
            Respond(q, 1);
            return;
        }
        quest["isBrowsed"] = true;
        Respond(q, 0);
    }

    private void TriggerQuest(JObject q)
    {
        string trigger = (string)q["questKey"] + "," + (string)q["triggerKey"];
        if (!mState.QuestTriggers.Contains(trigger))
        {
            mState.QuestTriggers.Add(trigger);
        }
        Respond(q, 0);
    }

    /// <summary>
    /// The client opens a quest whose triggers are all met: it opens here too and NewQuest tells
    /// the client. Result 1 for a quest the data file does not know or the player has.
    /// </summary>
    private void OpenNewQuest(JObject q)
    {
        string questKey = (string)q["questKey"];
        if (!OpenQuest(questKey))
        {
            Respond(q, 1);
            return;
        }
        Respond(q, 0);
        Push("RPC_GS2C_NewQuest", "questKey", questKey);
    }

    /// <summary>
    /// An accepted quest whose every task has reached its limit is finished (state 3); result 1
    /// otherwise.
    /// </summary>
    private void CheckQuestFinish(JObject q)
    {
        JObject quest = FindQuest((string)q["questKey"]);
        if (quest == null || (int)quest["state"] < QUEST_ACCEPTED || !TasksDone(quest))
        {
            Respond(q, 1);
            return;
        }
        quest["state"] = QUEST_FINISHED;
        Respond(q, 0);
    }

    private static bool TasksDone(JObject quest)
    {
        JArray tasks = (JArray)QuestData((string)quest["nameKey"])["tasks"];
        return quest["taskRecordList"].All(r => (int)r["CurCount"] >= (int)tasks[(int)r["TaskIndex"]]["limitCount"]);
    }

    /// <summary>
    /// A task the client saw done (a click, a camera move) reaches its limit.
    /// </summary>
    private void FinishTask(JObject q)
    {
        JObject quest = FindQuest((string)q["questKey"]);
        int index = (int)q["taskIndex"];
        if (quest == null || index < 0 || index >= ((JArray)quest["taskRecordList"]).Count)
        {
            Respond(q, 1);
            return;
        }
        Respond(q, 0);
        int limit = (int)QuestData((string)quest["nameKey"])["tasks"][index]["limitCount"];
        SetTaskCount(quest, index, limit);
    }

    /// <summary>
    /// A task's progress that the client reports (AddTask_Build, _Train, _Visit, ...): the count
    /// grows by addCount (1 when the report has none), up to the task's limit. Result 1 for a
    /// quest not accepted or a task of another type.
    /// </summary>
    private void AddTask(JObject q)
    {
        JObject quest = FindQuest((string)q["questKey"]);
        int index = (int)q["taskIndex"];
        string type = ((string)q["Command"]).Substring("RPC_C2GS_AddTask_".Length);
        JArray tasks = quest != null ? (JArray)QuestData((string)quest["nameKey"])["tasks"] : new JArray();
        if (quest == null || (int)quest["state"] != QUEST_ACCEPTED || index < 0 || index >= tasks.Count
            || (string)tasks[index]["type"] != type)
        {
            Respond(q, 1);
            return;
        }
        Respond(q, 0);
        int count = (int)quest["taskRecordList"][index]["CurCount"] + ((int?)q["addCount"] ?? 1);
        SetTaskCount(quest, index, Math.Min(count, (int)tasks[index]["limitCount"]));
    }

    private void SetTaskCount(JObject quest, int index, int count)
    {
        quest["taskRecordList"][index]["CurCount"] = count;
        JObject message = new JObject();
        message["questKey"] = quest["nameKey"];
        message["taskIndex"] = index;
        message["didCount"] = count;
        Send("RPC_GS2C_UpdateQuestTask", message);
    }

    /// <summary>
    /// A building of the player reached a level: each accepted quest's Build task for that type
    /// and level counts it.
    /// </summary>
    private void QuestBuilt(JObject building)
    {
        foreach (JObject quest in mState.Quests.Where(x => (int)x["state"] == QUEST_ACCEPTED).ToList())
        {
            JArray tasks = (JArray)QuestData((string)quest["nameKey"])["tasks"];
            for (int i = 0; i < tasks.Count; i++)
            {
                int count = (int)quest["taskRecordList"][i]["CurCount"];
                if ((string)tasks[i]["type"] == "Build" && (int)tasks[i]["objID"] == (int)building["Type"]
                    && (int)tasks[i]["objLevel"] == (int)building["Level"] && count < (int)tasks[i]["limitCount"])
                {
                    SetTaskCount(quest, i, count + 1);
                }
            }
        }
    }

    /// <summary>
    /// A finished quest pays its rewards into the player's resources and is done; its next
    /// quests open and the whole list is sent again. Result 1 for a quest not finished.
    /// </summary>
    private void PickupReward(JObject q)
    {
        string questKey = (string)q["questKey"];
        JObject quest = FindQuest(questKey);
        if (quest == null || (int)quest["state"] < QUEST_ACCEPTED || !TasksDone(quest))
        {
            Respond(q, 1);
            return;
        }
        JObject data = QuestData(questKey);
        foreach (JProperty reward in ((JObject)data["rewards"] ?? new JObject()).Properties())
        {
            mState.Player[reward.Name] = (int)mState.Player[reward.Name] + (int)reward.Value;
        }
        mState.Quests.Remove(quest);
        mState.FinishedQuests.Add(questKey);
        Respond(q, 0);
        PushPlayer();
        bool opened = false;
        foreach (JToken next in (JArray)data["next"] ?? new JArray())
        {
            opened |= OpenQuest((string)next);
        }
        if (opened)
        {
            PushQuests();
        }
    }

    /// <summary>
    /// A quest's action event that places an encounter on the map; the quests of the data file
    /// place none, so only an open quest's request succeeds.
    /// </summary>
    private void AddQuestEncounter(JObject q)
    {
        Respond(q, FindQuest((string)q["questKey"]) != null ? 0 : 1);
    }
}
