/*
 * Defines the quest data model that is read and written with protobuf-net and XmlSerializer.
 * QuestInfo holds the quests, and each Quest carries trigger strings, action events, rewards,
 * start and end descriptions, and tasks. Task, ActionEvent and Description are polymorphic, and
 * every subtype is registered on its base with both a ProtoInclude tag and an XmlInclude, so both
 * serializers keep the concrete type. ProtoMember and ProtoInclude numbers form the wire format,
 * so renumbering them breaks previously saved data. Of QuestIdMap, QuestIdValue and TriggerRecord,
 * only TriggerRecord carries protobuf attributes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;


[ProtoContract]
public class QuestInfo
{
    /// <summary>
    /// Allocating the list here means a newly constructed QuestInfo exposes an empty list rather
    /// than null.
    /// </summary>
    public QuestInfo()
    {
        QuestList = new List<Quest>();
    }

    /// <summary>
    /// DynamicType tells protobuf-net to write type information with each Quest item instead of
    /// relying only on the declared element type.
    /// </summary>
    [ProtoMember( 1, DynamicType = true )]
    public List<Quest> QuestList { get; set; }


}

/// <summary>
/// Has no protobuf attributes; it holds a list of name-key and id pairs.
/// </summary>
public class QuestIdMap
{
    public QuestIdMap()
    {
        IdMaps = new List<QuestIdValue>();
    }

    public List<QuestIdValue> IdMaps { get; set; }
}

public class QuestIdValue
{
    public string NameKey;
    public int Id;
}


/// <summary>
/// Stores one quest key and one trigger key, with a flag beside them.
/// </summary>
[ProtoContract]
public class TriggerRecord
{
    [ProtoMember(1)]
    public string QuestKey;
    [ProtoMember(2)]
    public string triggerKey;
    [ProtoMember(3)]
    public bool isTriggered;
}












/// <summary>
/// Every list and both descriptions start non-null, so a Quest created without data still has empty
/// lists and a base Description to read.
/// </summary>
[ProtoContract]
public class Quest
{
    [ProtoMember(1)]
    public string nameKey = string.Empty;
    [ProtoMember(2)]
    public string questIconName = string.Empty;
    [ProtoMember(3)]
    public string questPortraitName = string.Empty;
    [ProtoMember(4)]
    public string threadNameKey = string.Empty;
    [ProtoMember(5)]
    public string logAction = string.Empty;
    [ProtoMember(6)]
    public int threadID = 0;
    [ProtoMember(7)]
    public int showProgress = 1;
    [ProtoMember(8)]
    public bool isLocalQuest = false;

    /// <summary>
    /// TriggerLogic matches these entries in two ways. Base triggers need exact string equality.
    /// Count and level triggers are matched by a prefix such as "&lt;Name&gt;_CountTo_", and the
    /// last underscore-separated part is the target number, as in "&lt;Name&gt;_CountTo_500".
    /// </summary>
    [ProtoMember(9)]
    public List<string> triggerList = new List<string>();
    [ProtoMember(10)]
    public List<ActionEvent> actionEventList = new List<ActionEvent>();
    [ProtoMember(11)]
    public List<Reward> rewardList = new List<Reward>();
    [ProtoMember(12)]
    public Description startDescription = new Description();
    [ProtoMember(13)]
    public Description endDescription = new Description();

    /// <summary>
    /// Tag 14 lives inside Quest's message; the concrete Task subtype of each item is resolved
    /// through the ProtoInclude tags declared on Task.
    /// </summary>
    [ProtoMember(14)]
    public List<Task> taskList = new List<Task>();   
}







/// <summary>
/// Task
/// </summary>
[ProtoContract]
[ProtoInclude(6, typeof(Task_Rename))]
[ProtoInclude(7, typeof(Task_Build))]
[ProtoInclude(8, typeof(Task_Demolish))]
[ProtoInclude(9, typeof(Task_Number))]
[ProtoInclude(10, typeof(Task_Number_MinLevel))]
[ProtoInclude(11, typeof(Task_Train))]
[ProtoInclude(12, typeof(Task_Recruit))]
[ProtoInclude(13, typeof(Task_Visit))]
[ProtoInclude(14, typeof(Task_OpenFog))]
[ProtoInclude(15, typeof(Task_ExploreFog))]
[ProtoInclude(16, typeof(Task_Kill))]
[ProtoInclude(17, typeof(Task_AddFriend))]
[ProtoInclude(18, typeof(Task_Kill_AtPos))]
[ProtoInclude(19, typeof(Task_Collect))]
[ProtoInclude(20, typeof(Task_Collect_AtPos))]
[ProtoInclude(21, typeof(Task_Click_Build))]
[ProtoInclude(22, typeof(Task_MoveCamera_Over))]
[ProtoInclude(23, typeof(Task_Click_Target_Auto))]
[XmlInclude(typeof(Task_Rename))]
[XmlInclude(typeof(Task_Build))]
[XmlInclude(typeof(Task_Demolish))]
[XmlInclude(typeof(Task_Number))]
[XmlInclude(typeof(Task_Number_MinLevel))]
[XmlInclude(typeof(Task_Train))]
[XmlInclude(typeof(Task_Recruit))]
[XmlInclude(typeof(Task_Visit))]
[XmlInclude(typeof(Task_OpenFog))]
[XmlInclude(typeof(Task_ExploreFog))]
[XmlInclude(typeof(Task_Kill))]
[XmlInclude(typeof(Task_AddFriend))]
[XmlInclude(typeof(Task_Kill_AtPos))]
[XmlInclude(typeof(Task_Collect))]
[XmlInclude(typeof(Task_Collect_AtPos))]
[XmlInclude(typeof(Task_Click_Build))]
[XmlInclude(typeof(Task_MoveCamera_Over))]
[XmlInclude(typeof(Task_Click_Target_Auto))]
public class Task
{
    /// <summary>
    /// Base members use tags 1 to 3 and subtypes use 6 to 23, so the two ranges never share a
    /// number inside Task's message. A new subtype needs an unused tag and a matching XmlInclude.
    /// </summary>
    [ProtoMember(1)]
    public string iconName = string.Empty;
    [ProtoMember(2)]
    public string descriptionKey = string.Empty;
    [ProtoMember(3)]
    public int limitCount = 1;
}



/// <summary>
/// Has no fields; its ProtoInclude tag alone records the concrete type, as with the other empty
/// subtypes.
/// </summary>
[ProtoContract]
public class Task_Rename : Task
{
}

[ProtoContract]
public class Task_Demolish : Task
{
    /// <summary>
    /// Subtype fields restart at 1 because protobuf-net stores each subtype's members in its own
    /// nested message under its ProtoInclude tag, so they cannot clash with Task's tags 1 to 3.
    /// </summary>
    [ProtoMember(1)]
    public int objID = 0;
    [ProtoMember(2)]
    public int objLevel = 0;
}

[ProtoContract]
public class Task_Build : Task
{
    [ProtoMember(1)]
    public int objID = 0;
    [ProtoMember(2)]
    public int objLevel = 0;
}

[ProtoContract]
public class Task_Train : Task
{
    [ProtoMember(1)]
    public int objID = 0;    
}

[ProtoContract]
public class Task_Recruit : Task
{
    [ProtoMember(1)]
    public int objID = 0;
    [ProtoMember(2)]
    public int objLevel = 0;    
}

[ProtoContract]
public class Task_Visit : Task
{
    [ProtoMember(1)]
    public int scene = 0;
}

[ProtoContract]
public class Task_OpenFog : Task
{
}

[ProtoContract]
public class Task_AddFriend : Task
{
}

[ProtoContract]
public class Task_ExploreFog : Task
{
}

[ProtoContract]
public class Task_Kill : Task
{
    /// <summary>
    /// Assigning 0 selects whichever ObjType member has the value zero.
    /// </summary>
    [ProtoMember(1)]
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;
}

/// <summary>
/// Repeats Task_Kill's three fields while deriving from Task directly, then adds the scene and
/// position fields as tags 4 to 6.
/// </summary>
[ProtoContract]
public class Task_Kill_AtPos : Task
{
    [ProtoMember(1)]        
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;

    [ProtoMember(4)]
    public int sceneID = 0;

    [ProtoMember(5)]
    public int posx = 0;

    [ProtoMember(6)]
    public int posz = 0;
}

[ProtoContract]
public class Task_Collect : Task
{
    [ProtoMember(1)]
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;
}

[ProtoContract]
public class Task_Collect_AtPos : Task
{
    [ProtoMember(1)]
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;

    [ProtoMember(4)]
    public int sceneID = 0;

    [ProtoMember(5)]
    public int posx = 0;

    [ProtoMember(6)]
    public int posz = 0;
}

[ProtoContract]
public class Task_Number : Task
{
    [ProtoMember(1)]
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;
}

/// <summary>
/// Has the same three fields as Task_Number; the two are told apart only by their ProtoInclude
/// tags, 9 and 10.
/// </summary>
[ProtoContract]
public class Task_Number_MinLevel : Task
{
    [ProtoMember(1)]
    public ObjType objType = 0;

    [ProtoMember(2)]
    public int objID = 0;

    [ProtoMember(3)]
    public int objLevel = 0;
}

[ProtoContract]
public class Task_Click_Build : Task
{
    [ProtoMember(1)]
    public BuildingType buildType = 0;
}

[ProtoContract]
public class Task_MoveCamera_Over : Task
{
}

/// <summary>
/// Uses tags 1 to 20 in its own message. An instance created without data starts with the grid and
/// map fields at -1 and bLockElse at true, not zero or false.
/// </summary>
[ProtoContract]
public class Task_Click_Target_Auto : Task
{
    /// <summary>
    /// set this if want to trigger a UI control
    /// </summary>
    [ProtoMember(1)]
    public string uiControllName = string.Empty;

    /// <summary>
    /// set this it the NPC wish to be drawn
    /// </summary>
    [ProtoMember(2)]
    public string portaitNPCName = string.Empty;

    /// <summary>
    /// tutorial picture back ground image(not used now)
    /// </summary>
    [ProtoMember(3)]
    public string tutorialPicName = string.Empty;

    /// <summary>
    /// GridPos if has       
    /// </summary>
    [ProtoMember(4)]
    public BuildingType buildType = 0;

    /// <summary>
    /// Starts at -1 rather than 0, as does groundGridY.
    /// </summary>
    [ProtoMember(5)]
    public int groundGridX = -1;

    [ProtoMember(6)]
    public int groundGridY = -1;

    /// <summary>
    /// when native ui list is looped use this field
    /// </summary>
    [ProtoMember(7)]
    public string uiListName = string.Empty;

    /// <summary>
    /// list index
    /// </summary>
    [ProtoMember(8)]
    public int uiListIndex = 0;

    /// <summary>
    /// wether the dialog has ok button
    /// </summary>
    [ProtoMember(9)]
    public bool hasOKBtn = false;

    /// <summary>
    /// if have tutorial, the content to be shown
    /// </summary>
    [ProtoMember(10)]
    public string tipContent = string.Empty;

    /// <summary>
    /// tutorial style 1 → 画框框提示 2 → 飘个文字指示 nothing else
    /// </summary>
    [ProtoMember(11)] 
    public int tipStyle = 0;

    /// <summary>
    /// when specific tip has been choosed, tip direction will jsut by the set of this member
    /// </summary>
    [ProtoMember(12)]
    public string forceTipSide = string.Empty;


    /// <summary>
    /// if want to wait some time before continue the quest, simply set this member.
    /// </summary>
    [ProtoMember(13)]
    public float waitTime;

   /// <summary>
   /// if want to do this task in some specific Condition
   /// </summary>
    [ProtoMember(14)]
    public string ConditionUIWindowName = string.Empty;

    /// <summary>
    /// Defaults to -1, like the grid fields, unlike the other ints here.
    /// </summary>
    [ProtoMember(15)]
    public int ConditionMapID = -1;

    [ProtoMember(16)]
     public ArchorEnum tipToArchor = 0;
    [ProtoMember(17)]
    public int xOffset = 0;
    [ProtoMember(18)]
    public int yOffset = 0;
    [ProtoMember(19)]
    public int tipWidth = 0;
    /// <summary>
    /// The only bool in this class that defaults to true; hasOKBtn defaults to false.
    /// </summary>
    [ProtoMember(20)]
    public bool bLockElse = true;
    

}





/// <summary>
/// action event  while complete the quest
/// </summary>
[ProtoContract]
[ProtoInclude(5, typeof(ActionEvent_AddItem))]
[ProtoInclude(6, typeof(ActionEvent_OpenFog))]
[ProtoInclude(7, typeof(ActionEvent_ShowHideCustomUI))]
[ProtoInclude(8, typeof(ActionEvent_ShowHideUI))]
[ProtoInclude(9, typeof(ActionEvent_LockUIInput))]
[ProtoInclude(10, typeof(ActionEvent_MoveCameraTo))]
[ProtoInclude(11, typeof(ActionEvent_ShowTipTo))]
[ProtoInclude(12, typeof(ActionEvent_Other))]
[ProtoInclude(13, typeof(ActionEvent_AddDialog))]
[ProtoInclude(14, typeof(ActionEvent_TriggerQuest))]
[XmlInclude(typeof(ActionEvent_AddItem))]
[XmlInclude(typeof(ActionEvent_OpenFog))]
[XmlInclude(typeof(ActionEvent_ShowHideCustomUI))]
[XmlInclude(typeof(ActionEvent_ShowHideUI))]
[XmlInclude(typeof(ActionEvent_LockUIInput))]
[XmlInclude(typeof(ActionEvent_MoveCameraTo))]
[XmlInclude(typeof(ActionEvent_ShowTipTo))]
[XmlInclude(typeof(ActionEvent_Other))]
[XmlInclude(typeof(ActionEvent_AddDialog))]
[XmlInclude(typeof(ActionEvent_TriggerQuest))]
public class ActionEvent
{
    /// <summary>
    /// The only base member, tag 1, defaults to 2. Subtype tags 5 to 14 sit in ActionEvent's
    /// message, while each subtype numbers its own fields from 1.
    /// </summary>
    [ProtoMember(1)]
    public int state = 2;
}







/// <summary>
/// Holds a map position, one object description, a count per unit kind and EncounterRewardID,
/// across 15 fields that all default to zero.
/// </summary>
[ProtoContract]
public class ActionEvent_AddItem : ActionEvent
{
    [ProtoMember(1)]
    public int mapID = 0;
    [ProtoMember(2)]
    public int posX = 0;
    [ProtoMember(3)]
    public int posZ = 0;
    [ProtoMember(4)]
    public ObjType objType = 0;
    [ProtoMember(5)]
    public int objID = 0;
    [ProtoMember(6)]
    public int objLevel = 0;
    [ProtoMember(7)]
    public int SwordsmenCount = 0;
    [ProtoMember(8)]
    public int ArchersCount = 0;
    [ProtoMember(9)]
    public int CrossbowCount = 0;
    [ProtoMember(10)]
    public int CavalryCount = 0;
    [ProtoMember(11)]
    public int HalbertCount = 0;
    [ProtoMember(12)]
    public int KnightsCount = 0;
    [ProtoMember(13)]
    public int CannonsCount = 0;
    [ProtoMember(14)]
    public int BarbariansCount = 0;
    [ProtoMember(15)]
    public int EncounterRewardID = 0;
}

[ProtoContract]
public class ActionEvent_OpenFog : ActionEvent
{
    [ProtoMember(1)]
    public int mapID = 0;
    [ProtoMember(2)]
    public int posX = 0;
    [ProtoMember(3)]
    public int posZ = 0;
}

[ProtoContract]
public class ActionEvent_ShowHideCustomUI : ActionEvent
{
    /// <summary>
    /// Has no initializer, so it is null until set. The same holds for contentString, headName and
    /// questKey below, unlike the string fields elsewhere that start empty.
    /// </summary>
    [ProtoMember(1)]
    public string UIName;
    [ProtoMember(2)]
    public bool bShow;   
}

/// <summary>
/// Each setting is an int rather than a bool and defaults to 0.
/// </summary>
[ProtoContract]
public class ActionEvent_ShowHideUI : ActionEvent
{   
    [ProtoMember(1)]
    public int hideAllMainUI = 0;
    [ProtoMember(2)]
    public int hidePlayerUI = 0;
    [ProtoMember(3)]
    public int hideRightMainUI = 0;
    [ProtoMember(4)]
    public int hideLeftMainUI = 0;
    [ProtoMember(5)]
    public int hideMainUI = 0;
    [ProtoMember(6)]
    public int hideResourceUI = 0;
    [ProtoMember(7)]
    public int showQuestListUI = 0;
    [ProtoMember(8)]
    public int lockInputByQuest = 0;
}

/// <summary>
/// Has no fields; only its ProtoInclude tag 9 distinguishes it.
/// </summary>
[ProtoContract]
public class ActionEvent_LockUIInput : ActionEvent
{
}



[ProtoContract]
public class ActionEvent_MoveCameraTo : ActionEvent
{
    [ProtoMember(1)]
    public BuildingType moveToBuild = 0;
    [ProtoMember(2)]
    public int moveToX = 0;
    [ProtoMember(3)]
    public int moveToY = 0;
}

[ProtoContract]
public class ActionEvent_AddDialog : ActionEvent
{
    [ProtoMember(1)]
    public string contentString;
    [ProtoMember(2)]
    public string headName;
}

[ProtoContract]
public class ActionEvent_TriggerQuest : ActionEvent
{
    [ProtoMember(1)]
    public string questKey;
}




[ProtoContract]
public class ActionEvent_ShowTipTo : ActionEvent
{
    [ProtoMember(1)]
    public string tipContent = string.Empty;
    /// <summary>
    /// Defaults to 100, whereas tipWidth on Task_Click_Target_Auto defaults to 0.
    /// </summary>
    [ProtoMember(2)]
    public int tipWidth = 100;

    /// <summary>
    /// The target can be given as a building type, a UI name, or the tipToX and tipToY coordinates
    /// below.
    /// </summary>
    [ProtoMember(3)]
    public BuildingType tipToBuildType = 0; //TipTo Building

    [ProtoMember(4)]
    public string tipToUI = string.Empty; //TipTo UI
    [ProtoMember(5)]
    public int tipToX;
    [ProtoMember(6)]
    public int tipToY;
    [ProtoMember(7)]
    public ArchorEnum tipToArchor = 0;
    
}




[ProtoContract]
public class ActionEvent_Other : ActionEvent
{
    /// <summary>
    /// Defaults to OtherActionEnum's zero member when unset.
    /// </summary>
    [ProtoMember(1)]
    public OtherActionEnum action;
}





/// <summary>
/// describe a dialog like dialog
/// </summary>
[ProtoContract]
[ProtoInclude(5, typeof(Description_Dialog))]
[ProtoInclude(6, typeof(Description_Message))]
[XmlInclude(typeof(Description_Dialog))]
[XmlInclude(typeof(Description_Message))]
public class Description
{
    /// <summary>
    /// Base tags 1 and 2 are kept apart from the subtype tags 5 and 6.
    /// </summary>
    [ProtoMember(1)]
    public string portraitName = string.Empty;
    [ProtoMember(2)]
    public string contentKey = string.Empty;
}


[ProtoContract]
public class Description_Dialog: Description
{
    public Description_Dialog()
        : base()
    {
    }

    /// <summary>
    /// Id is tag 1 inside Description_Dialog's nested message, so it does not collide with
    /// portraitName's tag 1 on the base.
    /// </summary>
    [ProtoMember(1)]
    public int Id { get; set; }
}

[ProtoContract]
public class Description_Message: Description
{
    public Description_Message()
        : base()
    {
    }

    /// <summary>
    /// Mirrors Description_Dialog; only the ProtoInclude tag, 6 instead of 5, records which one was
    /// saved.
    /// </summary>
    [ProtoMember(1)]
    public int Id { get; set; }
}


/// <summary>
/// quest reward
/// </summary>
[ProtoContract]
public class Reward
{
    /// <summary>
    /// objName has no initializer and starts null, while objCount defaults to 1.
    /// </summary>
    [ProtoMember(1)]
    public ObjType objType = 0;
    [ProtoMember(2)]
    public string objName;
    [ProtoMember(3)]
    public int objCount = 1;
}
