/*
 * Represents a map building that reports itself as a resource stash and, when selected, opens an
 * info dialog whose text depends on the player's active quests. ShowGUI starts from the building's
 * own description key and scans QuestManager's current quests for a collect or kill task aimed at
 * this building type. On the first match it swaps in a quest-specific key, then fills and shows a
 * UI_Barbarian_Info window.
 */
using UnityEngine;

public class BuildingStash : BuildingSuper
{
    public BuildingStash(BuildingType type)
    {
        buildingType = type;
    }

    /// <summary>
    /// Set only by the constructor; ShowGUI compares it with task targets and ToString prints it.
    /// </summary>
    private BuildingType buildingType
    {
        get;
        set;
    }

    /// <summary>
    /// Returns true for every instance, whatever buildingType holds.
    /// </summary>
    public override bool isResourceStash()
    {
        return true;
    }

    public override string ToString()
    {
        return string.Format("BuildingRewardStash Type={0} ", buildingType);
    }
    public override void DrawTips()
    {

    }
    public override void ShowGUI()
    {
        string description = GetDescription();

        // 根据当前任务,动态改变描述
        for (int i = 0; i < QuestManager.Singleton.mCurQuest.Count; i++)
        {
            bool dynDesc = false;
            string str = QuestManager.Singleton.mCurQuest[i].nameKey;
            for (int j = 0; j < QuestManager.Singleton.mQuestsInfo[str].taskList.Count; j++)
            {
                if (QuestManager.Singleton.mQuestsInfo[str].taskList[j] is Task_Collect)
                {
                    Task_Collect temp = QuestManager.Singleton.mQuestsInfo[str].taskList[j] as Task_Collect;
                    // Collect tasks count only when they target this building type and that type
                    // is TreasureStash; other stash types keep their default description.
                    if (temp.objType == ObjType.BuildingType && temp.objID == (int)buildingType && buildingType == BuildingType.TreasureStash)
                    {
                        description = "Task_Collect_Treasure_Description";
                        dynDesc = true;
                    }
                }
                else if (QuestManager.Singleton.mQuestsInfo[str].taskList[j] is Task_Collect_AtPos)
                {
                    Task_Collect_AtPos temp = QuestManager.Singleton.mQuestsInfo[str].taskList[j] as Task_Collect_AtPos;
                    // The positional variant also needs sceneID 3 and the task's posx/posz to
                    // equal this building's posX/posY, e.g. a task at (12, 7) matches only the
                    // stash at posX 12, posY 7.
                    if (temp.objType == ObjType.BuildingType && temp.objID == (int)buildingType && buildingType == BuildingType.TreasureStash &&
                        temp.sceneID == 3 && temp.posx == posX && temp.posz == posY)
                    {
                        description = "Task_Collect_Treasure_Description";
                        dynDesc = true;
                    }
                }
                else if (QuestManager.Singleton.mQuestsInfo[str].taskList[j] is Task_Kill)
                {
                    Task_Kill temp = QuestManager.Singleton.mQuestsInfo[str].taskList[j] as Task_Kill;
                    // Kill tasks swap the text only for BarbarianVillage buildings, mirroring the
                    // collect branch.
                    if (temp.objType == ObjType.BuildingType && temp.objID == (int)buildingType && buildingType == BuildingType.BarbarianVillage)
                    {
                        description = "Task_Kill_BarbarianVillage_Description";
                        dynDesc = true;
                    }
                }
                else if (QuestManager.Singleton.mQuestsInfo[str].taskList[j] is Task_Kill_AtPos)
                {
                    Task_Kill_AtPos temp = QuestManager.Singleton.mQuestsInfo[str].taskList[j] as Task_Kill_AtPos;
                    if (temp.objType == ObjType.BuildingType && temp.objID == (int)buildingType && buildingType == BuildingType.BarbarianVillage &&
                        temp.sceneID == 3 && temp.posx == posX && temp.posz == posY)
                    {
                        description = "Task_Kill_BarbarianVillage_Description";
                        dynDesc = true;
                    }
                }
                if (dynDesc)
                {
                    break;
                }
            }

            if (dynDesc)
            {
                break;
            }
        }

        UI_Barbarian_Info window = UIWindowManager.Singleton.CreateWindow<UI_Barbarian_Info>();
        window.Model = FaceModel.ResourceStash;
        window.BuildingSuper = this;
        window.Title = UIConditionManager.GetUITitleName(this);
        // description is a key, not text: GameData.Language turns either the default key or the
        // quest key into the shown string.
        window.Content = GameData.Language[description];
        window.Picture = Data_Extensions.GetBuildingSpriteName(this);
        window.ShowDialogWindow();
    }

}
