/*
 * Quest block types that share a quest key; subclasses add a dialog description or an auto-click
 * target.
 */
using UnityEngine;

public class QuestBlockAction
{
    public string questKey;
}

public class QuestBlockDialog : QuestBlockAction
{
   public Description description;
}

public class QuestBlockReward : QuestBlockAction
{
}

public class QuestBlockAutoClickTarget : QuestBlockAction
{
    public Task_Click_Target_Auto target;
}
