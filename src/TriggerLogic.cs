/*
 * Turns game events into trigger key strings and passes matches to
 * QuestManager.Singleton.TriggerQuest after scanning every quest in mQuestsInfo. Base triggers
 * match by exact string. Count and level events build a prefix such as "<Name>_CountTo_" and go
 * through CheckNumber. CheckNumber skips finished quests and compares the current value with the
 * number that ends each matching trigger entry.
 */
using UnityEngine;

public class TriggerLogic
{
    /// <summary>
    /// called when a base trigger is triggered
    /// </summary>
    /// <param name="triggerKey"></param>
    public static void AddTrigger_Base(string triggerKey)
    {
        // Every entry of every quest is checked, so a key listed twice in one quest calls
        // TriggerQuest twice.
        foreach(var q in QuestManager.Singleton.mQuestsInfo.Values)
        {
            foreach(var t in q.triggerList)
            {
                if(t == triggerKey)
                {
                    QuestManager.Singleton.TriggerQuest(q.nameKey, triggerKey);
                }
            }
        }
    }

    /// <summary>
    /// called when objcount change
    /// </summary>
    /// <param name="objType"></param>
    /// <param name="objID"></param>
    /// <param name="objLevel"></param>
    /// <param name="objCurrentCount"></param>
    public static void AddTrigger_ObjCountTo(ObjType objType, int objID, int objLevel, int objCurrentCount)
    {
        string triggerKey = string.Empty;

        // Each supported ObjType casts objID to its own enum and uses that member's name; any
        // other type leaves the key empty and the method returns.
        switch(objType)
        {
            case ObjType.ResourceType:
                triggerKey = ((Enum_ResourceType)objID).ToString() + "_CountTo_";
                break;
            case ObjType.PlayerPropertyType:
                triggerKey = ((Enum_PlayerPropertyType)objID).ToString() + "_CountTo_";
                break;
            case ObjType.BuildingType:
                triggerKey = ((BuildingType)objID).ToString() + "_CountTo_";
                break;
            case ObjType.MilitaryType:
                triggerKey = ((Enum_MilitaryType)objID).ToString() + "_CountTo_";
                break;
            default:
                break;
        }

        if(string.Empty == triggerKey)
        {
            return;
        }

        CheckNumber(triggerKey, objCurrentCount);

        if(objLevel > 0)
        {
            // Example with level 3: "Name_CountTo_" splits to a first part "Name" of length 4, so
            // "3_" is inserted at index 5, giving "Name_3_CountTo_". Both the plain key and the
            // levelled key are checked against the same count.
            string tTriggerKeyWithLevel = triggerKey.Insert(triggerKey.Split('_')[0].Length + 1, objLevel.ToString() + "_");
            CheckNumber(tTriggerKeyWithLevel, objCurrentCount);
        }
    }

    /// <summary>
    /// called when levelTo change
    /// </summary>
    public static void AddTrigger_LevelTo(ObjType objType, int objID, int objLevel)
    {
        string triggerKey = string.Empty;
        switch (objType)
        {
            case ObjType.BuildingType:
                triggerKey = ((BuildingType)objID).ToString() + "_LevelTo_";
                break;
            default:
                break;
        }

        if(string.Empty == triggerKey)
        {
            return;
        }

        // The new level is passed as the count, so an entry such as "Name_LevelTo_5" fires once
        // the level reaches 5 or more.
        CheckNumber(triggerKey, objLevel);

    }



    /// <summary>
    /// only check the quests that has not yet finished
    /// </summary>
    /// <param name="triggerKey"></param>
    /// <param name="count"></param>
    private static void CheckNumber(string triggerKey, int count)
    {
        foreach (var q in QuestManager.Singleton.mQuestsInfo.Values)
        {
            // skip the finished quest
            if (QuestManager.Singleton.IsQuestFinished(q.nameKey))
            {
                continue;
            }

            // Only the key for the exact current value is tested, for example "Name_CountTo_7"
            // when count is 7.
            if(true == QuestManager.Singleton.IsTrigger(q.nameKey, triggerKey + count))
            {
                continue;
            }

            foreach(var t in q.triggerList)
            {
                if(t.StartsWith(triggerKey))
                {
                    // Example: with prefix "Name_CountTo_", count 7 and entries "Name_CountTo_5"
                    // and "Name_CountTo_10", the last parts parse to 5 and 10, so only
                    // "Name_CountTo_5" is triggered. An entry whose last part is not an integer
                    // makes int.Parse throw.
                    string[] sss = t.Split('_');
                    int targetCount = int.Parse(sss[sss.Length - 1]);
                    if(count >= targetCount)
                    {
                        string tReallyTriggerKey = triggerKey + targetCount.ToString();                      
                        QuestManager.Singleton.TriggerQuest(q.nameKey, tReallyTriggerKey);
                    }
                }
            }


        }       
    }


  
}
