/*
 * Provides an editor window for one Quest object. It lets the user change the quest's fields, add
 * or remove its rewards, tasks, triggers and action events, and save the quest as XML. Four lists
 * work as a chain. A category button fills the current-entries list and the addable-types list.
 * Picking an entry, or pressing Base, lists that object's public fields and makes it TargetObj.
 * Picking a field fills the choice list or the text box, and picking a choice or pressing Commit
 * writes the value into that field through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using ProtoBuf;

public class UI_QuestCreate : UIGameWindow
{
    //列表父物体
    private UIPanel AllChoice;
    //列表
    private UIGrid list_AllChoice;
    private UIImageButton btn_Delete;
    //提交
    private UIImageButton btn_Commit;
    //保存
    private UIImageButton btn_Save;
    private UIImageButton btn_Action;
    private UIImageButton btn_Add;
    private UIImageButton btn_Task;
    private UIImageButton btn_Trigger;
    private UIImageButton btn_Reward;
    private UIImageButton btn_Return;
    //提交新名字
    private UIImageButton btn_CommitNewName;
    //属性列表父物体
    private UIPanel AllDataName;
    //属性列表
    private UIGrid list_AllDAtaName;
    //当前数据列表父物体
    private UIPanel CurData;
    //当前数据列表
    private UIGrid list_CurData;
    //所有数据类型列表父物体
    private UIPanel AllDataType;
    //所有数据类型列表
    private UIGrid list_AllDataType;
    //quest Icon 图片
    private UIFilledTexture pic_image;
    //选中的任务名字
    private UILabel SelectedLable;
    private UIImageButton btn_Base;
    //选中任务的背景
    private UISlicedSprite Selected_bk;
    //给予任务的名字的父物体
    private Transform GiveQuestName;
    //编辑的数据
    private AocGUIText mContent;
    //任务名字
    private AocGUIText mName;
    //Quest Icon sprite的名字
    public List<string> QuestList = new List<string>();
    /// <summary>
    /// Row wrapper shared by all four lists. Each row shows a label, and UserState carries the
    /// object behind it: a FieldInfo, a Type, a list element or a candidate value.
    /// </summary>
    private class CurDataItemList : UITableItem
    {
        private UILabel Label;
        private string objectName;
        /// <summary>
        /// Setting the text also turns the label white, so a reused row shows as unselected until
        /// OnSelected marks it again.
        /// </summary>
        public string Name
        {
            get { return Label.text; }
            set
            {
                Label.text = value;
                Label.color = Color.white;
            }
        }
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }
        /// <summary>
        /// Read back by the change handlers, which cast it to whatever the list was filled with, so
        /// the filler and reader of each list must agree on its type.
        /// </summary>
        public object UserState { get; set; }

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            Label = transform.FindChild("Label").GetComponent<UILabel>();
            // The touch component is added only when the row template lacks one, so each row has
            // exactly one source of clicks and presses.
            UITouchClick click = gameObject.GetComponent<UITouchClick>();
            if (null == click)
            {
                click = gameObject.AddComponent<UITouchClick>();
            }
            click.Click += OnClick;
            click.Press += OnPress;
            Label.color = Color.white;
        }
        private void OnPress(object sender, UITouchClick.PressArgs args)
        {
            if (args.IsDown) { return; }
        }
        private void OnClick(object sender, UITouchClick.ClickArgs args)
        {
            OnClick();
        }
        public override void OnClick()
        {
            base.OnClick();
        }
        /// <summary>
        /// Selection is shown only by label colour: red while selected, white otherwise.
        /// </summary>
        public override void OnSelected(bool flag)
        {
            base.OnSelected(flag);
            if (flag)
            {
                Label.color = Color.red;
            }
            else
            {
                Label.color = Color.white;
            }
        }
    }
    //保存选中Quest的副本
    public Quest SaveQuest = new Quest();
    /// <summary>
    /// The quest being edited. Every add, delete and field write goes straight into this object,
    /// and OnShow and OnBotton read it, so it must be set before the window is shown.
    /// </summary>
    public Quest operatequest { get; set;}
    /// <summary>
    /// Starting local y of the current-data grid, taken once in OnCreate so ResetListPosition can
    /// scroll the list back to its start.
    /// </summary>
    private float listPosition;
    /// <summary>
    /// itemList holds the current entries of the chosen category, itemListAllDataName the fields of
    /// TargetObj, itemListAllDataType the types that can be added, and itemListAllChoice the
    /// candidate values for the chosen field.
    /// </summary>
    private UITableItemManager<CurDataItemList> itemList;
    private UITableItemManager<CurDataItemList> itemListAllDataName;
    private UITableItemManager<CurDataItemList> itemListAllDataType;
    private UITableItemManager<CurDataItemList> itemListAllChoice;
    /// <summary>
    /// Chooses between the Create, CreateAs and edit layouts in OnBotton, and picks the file name
    /// in OnSave. It must be set before showing the window.
    /// </summary>
    public Judge NewOrNot { get; set; }
    /// <summary>
    /// Looks up every child widget by its scene name and binds the buttons. It then gives each list
    /// manager the child named item of its grid and subscribes the change handlers that drive the
    /// entry, field and choice chain.
    /// </summary>
    public override void  OnCreate()
    {
        base.OnCreate();
        AllChoice = mNGUIPanel.transform.FindChild<UIPanel>("AllChoice");
        list_AllChoice = AllChoice.transform.FindChild<UIGrid>("list_AllChoice");
        btn_Delete = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Delete");
        btn_Commit = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Commit");
        btn_Save = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Save");
        btn_Action = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Action");
        btn_Add = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Add");
        btn_Task = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Task");
        btn_Trigger = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Trigger");
        btn_Reward = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Reward");
        btn_Return = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Return");
        btn_CommitNewName = mNGUIPanel.transform.FindChild<UIImageButton>("btn_CommitNewName");
        AllDataName = mNGUIPanel.transform.FindChild<UIPanel>("AllDataName");
        list_AllDAtaName = AllDataName.transform.FindChild<UIGrid>("list_AllDAtaName");
        CurData = mNGUIPanel.transform.FindChild<UIPanel>("CurData");
        list_CurData = CurData.transform.FindChild<UIGrid>("list_CurData");
        AllDataType = mNGUIPanel.transform.FindChild<UIPanel>("AllDataType");
        list_AllDataType = AllDataType.transform.FindChild<UIGrid>("list_AllDataType");
        SelectedLable = mNGUIPanel.transform.FindChild<UILabel>("SelectedLable");
        btn_Base = mNGUIPanel.transform.FindChild<UIImageButton>("btn_Base");
        Selected_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("Selected_bk");
        pic_image = this.GetChildComponent<UIFilledTexture>("pic_image");
        mContent = this.GetChildComponent<AocGUIText>("num");
        mName = this.GetChildComponent<AocGUIText>("name");
        GiveQuestName = mNGUIPanel.transform.FindChild<Transform>("GiveQuestName");
        // Captured before any list is filled, so the saved y is the grid's layout position.
        listPosition = list_CurData.transform.localPosition.y;
        btn_Return.MouseClick(OnReturn);
        btn_Reward.MouseClick(OnReward);
        btn_Task.MouseClick(OnTask);
        btn_Trigger.MouseClick(OnTrigger);
        btn_Action.MouseClick(OnAction);
        btn_Add.MouseClick(OnAdd);
        btn_Delete.MouseClick(OnDelete);
        btn_Commit.MouseClick(OnCommit);
        btn_Save.MouseClick(OnSave);
        btn_Base.MouseClick(OnBase);
        btn_CommitNewName.MouseClick(OnCommitNewName);

        itemList = new UITableItemManager<CurDataItemList>();
        itemListAllDataName = new UITableItemManager<CurDataItemList>();
        itemListAllDataType = new UITableItemManager<CurDataItemList>();
        itemListAllChoice= new UITableItemManager<CurDataItemList>();
        itemList.Init(this.list_CurData.transform.FindChild("item"));
        itemListAllDataName.Init(this.list_AllDAtaName.transform.FindChild("item"));
        itemListAllDataType.Init(this.list_AllDataType.transform.FindChild("item"));
        itemListAllChoice.Init(this.list_AllChoice.transform.FindChild("item"));
        itemList.OnItemChange += itemList_OnItemChange;
        itemListAllDataType.OnItemChange += itemListAllDataType_OnItemChange;
        itemListAllDataName.OnItemChange += itemListAllDataName_OnItemChange;
        itemListAllChoice.OnItemChange += itemListAllChoice_OnItemChange;
    }

    /// <summary>
    /// Runs when a value is picked in the choice list. It writes that row's UserState into the
    /// field selected in the field list, on the object held by TargetObj.
    /// </summary>
    void itemListAllChoice_OnItemChange(object sender, UITableItemChangeArgs e)
    {
        //把itemListAllChoice的信息填充到 itemListAllDataName数组中的field里。
        if(itemListAllChoice.Count > 0)
        {
            object target = TargetObj;
            FieldInfo field = itemListAllDataName.LastSelectedItem.UserState as FieldInfo;
            // Nothing is written until both an object and a field have been chosen.
            if (target == null || field == null) { return; }
            try
            {
                // Icon rows carry file names such as Quest_List_abc, while the field keeps only
                // the part after the 11-character prefix Quest_List_, so abc is stored.
                if (itemListAllDataName.LastSelectedItem.Name == "questIconName")
                {
                    field.SetValue(target, ((CurDataItemList)e.NewItem).UserState.ToString().Substring(11));
                }
                else
                {
                    // Bool and enum rows carry boxed values of the field's type, and nameKey rows
                    // carry a string. SetValue therefore gets a matching type, and any mismatch is
                    // only logged.
                    field.SetValue(target, ((CurDataItemList)e.NewItem).UserState);
                }
            }
            catch (Exception o)
            {
                Debug.LogWarning(o);
            }
        }
    }

    /// <summary>
    /// Runs when a field is picked. It clears the choice list, text box and icon preview, then
    /// fills whichever editor suits the field: fixed choices for bool and enum, a searchable list
    /// for nameKey and questIconName, or the text box for anything else.
    /// </summary>
    void itemListAllDataName_OnItemChange(object sender, UITableItemChangeArgs e)
    {
        itemListAllChoice.Count = 0;
        mContent.mContent = string.Empty;
        pic_image.spriteName = string.Empty;
        FieldInfo field = ((CurDataItemList)e.NewItem).UserState as FieldInfo;
        //如果数据是bool 就填充 true 和 false
        if (field.FieldType == typeof(bool))
        {
            // A bool offers exactly two rows, and the one matching the current value is
            // preselected.
            itemListAllChoice.Count = 2;
            itemListAllChoice[0].Name = "True";
            itemListAllChoice[0].UserState = true;
            itemListAllChoice[1].Name = "False";
            itemListAllChoice[1].UserState = false;
            itemListAllChoice.LastSelectedItem = (bool)field.GetValue(TargetObj) ? itemListAllChoice[0] : itemListAllChoice[1];
        }
        else if (field.FieldType.IsEnum)//如果是枚举体
        {
            // Enum members are listed in Enum.GetValues order. The current value is matched by its
            // ToString text to preselect a row.
            Array _arr = Enum.GetValues(field.FieldType);
            itemListAllChoice.Count = _arr.Length;
            int _index = 0;
            foreach (object _t in _arr)
            {
                itemListAllChoice[_index].Name = _t.ToString();
                itemListAllChoice[_index].UserState = _t;
                if (_t.ToString() == field.GetValue(TargetObj).ToString())
                {
                    itemListAllChoice.LastSelectedItem = itemListAllChoice[_index];
                }
                _index++;
            }
        }
        else if(itemListAllDataName.LastSelectedItem.Name == "nameKey")
        {
            // For the nameKey field, every quest known to QuestManager is offered. The row whose
            // key equals the current value is preselected, and the text box is seeded with that
            // value for OnCommit's search.
            itemListAllChoice.Count = QuestManager.Singleton.mQuestsInfo.Count;
            int i = 0;
            foreach(var v in QuestManager.Singleton.mQuestsInfo)
            {
                itemListAllChoice[i].Name=v.Key;
                itemListAllChoice[i].UserState = v.Value.nameKey;
                if (v.Key == field.GetValue(TargetObj).ToString())
                {
                    itemListAllChoice.LastSelectedItem = itemListAllChoice[i];
                }
                i += 1;
            }
            mContent.mContent = field.GetValue(TargetObj).ToString();
        }
        else if (itemListAllDataName.LastSelectedItem.Name == "questIconName")
        {
            // The preview uses the quest's current icon name with the Quest_List_ prefix added
            // back.
            pic_image.spriteName = "Quest_List_" + operatequest.questIconName;
            pic_image.MakePixelPerfect();
            // Rebuilds QuestList from the icon files on disk before the rows are built from it.
            GetSetFiles();
            itemListAllChoice.Count = QuestList.Count;
            int i1 = 0;
            foreach(var v in QuestList)
            {
                itemListAllChoice[i1].Name = v.ToString();
                itemListAllChoice[i1].UserState = v;
                if (v.ToString() == field.GetValue(TargetObj).ToString())
                {
                    itemListAllChoice.LastSelectedItem = itemListAllChoice[i1];
                }
                i1 += 1;
            }
            // The text box shows the prefixed name, and OnCommit strips the prefix again before
            // storing.
            mContent.mContent = "Quest_List_" + field.GetValue(TargetObj).ToString();
        }
        else 
        {
            // Fields of any other type are edited as text. A null value leaves the box empty.
            if (field.GetValue(TargetObj)!=null)
            {
                mContent.mContent=field.GetValue(TargetObj).ToString();
            }
        }
        // The grid is repositioned after its row count changed so the rows are laid out again.
        list_AllChoice.Reposition();
    }
    /// <summary>
    /// The object whose fields are listed and edited: operatequest after Base, or a single reward,
    /// task, trigger or action after an entry is picked.
    /// </summary>
    private object TargetObj { get; set; }
    /// <summary>
    /// Add stays disabled after a category switch until a type to add has been picked.
    /// </summary>
    void itemListAllDataType_OnItemChange(object sender, UITableItemChangeArgs e)
    {
        UI_Extensions.Enable(btn_Add, true);
    }
    /// <summary>
    /// Picking an existing entry enables Delete and lists that entry's fields, making it the edit
    /// target.
    /// </summary>
    void itemList_OnItemChange(object sender, UITableItemChangeArgs e)
    {
        UI_Extensions.Enable(btn_Delete, true);
        SetDataAllName(((CurDataItemList)e.NewItem).UserState);
    }
    /// <summary>
    /// Empties all four lists by setting their counts to zero. Each view switch calls this first so
    /// no rows of the previous view remain.
    /// </summary>
    void ItemResetPosition()
    {
        itemList.Count = 0;
        itemListAllDataName.Count = 0;
        itemListAllDataType.Count = 0;
        itemListAllChoice.Count = 0;
    }
    /// <summary>
    /// Prepares the window for operatequest in the current mode. It clears every list, disables Add
    /// and Delete until a choice is made, and clears the icon preview.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        SelectedLable.text = operatequest.nameKey;
        // Only the name is copied. In edit mode OnSave uses this name as the file name, so the
        // file written is the one the quest was opened under even if nameKey is changed later.
        SaveQuest.nameKey = operatequest.nameKey;
        ItemResetPosition();
        //底部信息显示
        OnBotton();
        UI_Extensions.Enable(btn_Add, false);
        UI_Extensions.Enable(btn_Delete, false);
        pic_image.spriteName = string.Empty;
    }
    public override void UpdateUIData()
    {
        base.UpdateUIData();
    }
    void OnBotton()
    {
        // Create and CreateAs show the name input. Create starts with a blank name, CreateAs prefills
        // the source quest's name, and editing shows the fixed selected label instead.
        if (NewOrNot == Judge.Create)
        {
            GiveQuestName.gameObject.SetActiveRecursively(true);
            btn_CommitNewName.gameObject.SetActiveRecursively(true);
            SelectedLable.gameObject.SetActiveRecursively(false);
            Selected_bk.gameObject.SetActiveRecursively(false);
            mName.mContent = string.Empty;
            mContent.mContent = string.Empty;
        }
        else if (NewOrNot == Judge.CreateAs)
        {
            GiveQuestName.gameObject.SetActiveRecursively(true);
            btn_CommitNewName.gameObject.SetActiveRecursively(true);
            SelectedLable.gameObject.SetActiveRecursively(false);
            Selected_bk.gameObject.SetActiveRecursively(false);
            mName.mContent = operatequest.nameKey;
            mContent.mContent = string.Empty;
        }
        else
        {
            GiveQuestName.gameObject.SetActiveRecursively(false);
            btn_CommitNewName.gameObject.SetActiveRecursively(false);
            SelectedLable.gameObject.SetActiveRecursively(true);
            Selected_bk.gameObject.SetActiveRecursively(true);
            mName.mContent = operatequest.nameKey;
            mContent.mContent = string.Empty;
        }
    }
    /// <summary>
    /// A new name reaches the quest only through this button. In the create modes, OnSave refuses
    /// to write while nameKey is still empty.
    /// </summary>
    void OnCommitNewName(object sender, UIMouseClick.ClickArgs args)
    { 
        //赋新名字
        operatequest.nameKey = mName.mContent;
    }
    /// <summary>
    /// Restores the current-data grid to the y captured in OnCreate.
    /// </summary>
    public void ResetListPosition()
    {
        list_CurData.LocalPositionY(listPosition);
    }
    /// <summary>
    /// Appends an empty element of the picked type to the matching quest list, then rebuilds the
    /// current-entries view so the new row appears.
    /// </summary>
    void OnAdd(object sender, UIMouseClick.ClickArgs args)
    {//添加构建出来的子task或子reward类型，此时是空的
        if (itemListAllDataType.LastSelectedItem != null)
        {
            Type type = itemListAllDataType.LastSelectedItem.UserState as Type;
            //triggerlist里的是一个string数组
            if (type == typeof(string))
            {
                // Triggers are plain strings, so an empty string is added. SetTriggerList marks
                // this case by storing typeof(string).
                operatequest.triggerList.Add(string.Empty);
                SetDataTriggerCurData();
            }
            else
            {
                if (type == null) { return; }
                // The picked type needs a parameterless constructor. The new instance is routed to
                // a list by testing it against each base type.
                object t = Activator.CreateInstance(type);

                if (t is Reward)
                {
                    operatequest.rewardList.Add(t as Reward);
                    SetDataRewardCurData();
                }
                if (t is Task)
                {
                    operatequest.taskList.Add(t as Task);
                    SetDataTaskCurData();
                }
                if (t is ActionEvent)
                {
                    operatequest.actionEventList.Add(t as ActionEvent);
                    SetDataActionCurData();
                }
            }
        }
    }
    /// <summary>
    /// Removes the selected entry from the quest list that its runtime type belongs to, then
    /// refreshes that view.
    /// </summary>
    void OnDelete(object sender, UIMouseClick.ClickArgs args)
    {
        if (itemList.LastSelectedItem != null)
        {
            object _t = itemList.LastSelectedItem.UserState;
            if (_t == null) { return; }
            if (_t is Reward) 
            {
                operatequest.rewardList.Remove(_t as Reward);
                SetDataRewardCurData();
            }
            if (_t is Task) 
            {
                operatequest.taskList.Remove(_t as Task);
                SetDataTaskCurData();
            }
            if (_t is string) 
            {
                // Strings are removed by value, so with two empty triggers the first equal one is
                // removed, which may not be the selected row.
                operatequest.triggerList.Remove(_t as string);
                SetDataTriggerCurData();
            }
            if (_t is ActionEvent) 
            {
                operatequest.actionEventList.Remove(_t as ActionEvent);
                SetDataActionCurData();
            }
            
        }
    }
    /// <summary>
    /// Writes operatequest as XML under ../Config/Quests, named after the quest.
    /// </summary>
    void OnSave(object sender, UIMouseClick.ClickArgs args)
    {
        if (NewOrNot == Judge.CreateAs || NewOrNot == Judge.Create)
        {
            if (string.IsNullOrEmpty(operatequest.nameKey))
            {
                // Shows a warning box whose callback shows this window again, and nothing is
                // saved.
                UI_MessageBox.ShowWindow(400, GameData.Language["TEXTID_LABEL_CommitTheNewNameFirst"],
                    delegate { this.ShowWindow(); }, true, this);
                return;
            }
            string path = "../Config/Quests/" + operatequest.nameKey;
            BaseXML<Quest>.Save(operatequest, path + ".xml");
        }
        else
        {
            // The edit mode keeps the file name captured in OnShow.
            string path = "../Config/Quests/" + SaveQuest.nameKey;
            BaseXML<Quest>.Save(operatequest, path + ".xml");
        }
    }
    /// <summary>
    /// Applies the text box to the selected field. For nameKey and questIconName it also narrows
    /// the choice list to entries that contain the typed text.
    /// </summary>
    void OnCommit(object sender, UIMouseClick.ClickArgs args)
    {//本地提交数据
        if (itemListAllDataName.LastSelectedItem == null)
            return;
        if (itemListAllDataName.LastSelectedItem.Name == "nameKey")
        {
            // The match ignores case, so typing ab keeps keys such as QuestAB1 and MyAbc, and
            // empty keys are skipped.
            Dictionary<string, Quest> QuestList = new Dictionary<string, Quest>();
            foreach (var v in QuestManager.Singleton.mQuestsInfo)
            {
                if (string.IsNullOrEmpty(v.Key))
                {
                    continue;
                }
                else
                {
                    if (v.Key.ToUpper().Contains(mContent.mContent.ToUpper()))
                    {
                        QuestList.Add(v.Key, v.Value);
                    }
                }
            }
            // The choice grid is moved to a fixed local y before the filtered rows are set.
            list_AllChoice.gameObject.LocalPositionY(90);
            itemListAllChoice.Count = QuestList.Count;
            int i = 0;
            foreach (var v in QuestList)
            {
                itemListAllChoice[i].Name = v.Key;
                itemListAllChoice[i].UserState = v.Value.nameKey;
                i += 1;
            }

        }
        if (itemListAllDataName.LastSelectedItem.Name == "questIconName")
        {
            // Filters the icon names gathered by GetSetFiles with the same case-insensitive
            // substring test as for quest keys.
            List<string> QuestList = new List<string>();
            foreach (string k in this.QuestList)
            {
                if (string.IsNullOrEmpty(k))
                {
                    continue;
                }
                else
                {
                    if (k.ToUpper().Contains(mContent.mContent.ToUpper()))
                    {
                        QuestList.Add(k);
                    }
                }
            }
            list_AllChoice.gameObject.LocalPositionY(90);
            itemListAllChoice.Count = QuestList.Count;
            int i = 0;
            foreach (string v in QuestList)
            {
                itemListAllChoice[i].Name = v.ToString();
                itemListAllChoice[i].UserState = v;
                i += 1;
            }
        }
        //找到赋值的信息，然后进行转换。
        FieldInfo field = itemListAllDataName.LastSelectedItem.UserState as FieldInfo;
        // The text is converted to the field's type. Only int, string and long fields are written
        // here, and other types return with no change.
        if (field == null) { return; }
        object obj;
        // For example, typing 42 for an int field stores 42. Text that Convert.ToInt32 cannot
        // parse is not caught here.
        if (field.FieldType == typeof(int))
        {
            obj = Convert.ToInt32(mContent.mContent);
        }
        else if (field.FieldType == typeof(string))
        {
            obj = mContent.mContent;
            // If the text is Quest_List_abc for the icon field, only abc is stored, matching the
            // form used by the choice handler.
            if (itemListAllDataName.LastSelectedItem.Name == "questIconName" && mContent.mContent.StartsWith("Quest_List_"))
            {
                obj = mContent.mContent.Substring(11);
            }
        }
        else if (field.FieldType == typeof(long))
        {
            obj = Convert.ToInt64(mContent.mContent);
        }
        else { return; }

        //赋值
        object target = this.TargetObj;
        // A write that fails in SetValue is logged as a warning and leaves the field as it was.
        if (target == null || field == null) { return; }
        try
        {
            field.SetValue(target, obj);
        }
        catch (Exception o)
        {
            Debug.LogWarning(o);
        }
    }
    /// <summary>
    /// Hides the window without saving, so edits stay only in operatequest.
    /// </summary>
    void OnReturn(object sender, UIMouseClick.ClickArgs args)
    {
        HideWindow();
    }
    /// <summary>
    /// Lists the quest's own fields, making operatequest the edit target.
    /// </summary>
    void OnBase(object sender, UIMouseClick.ClickArgs args)
    {//基本数据
        ItemResetPosition();
        SetDataAllName(operatequest);
    }
    /// <summary>
    /// Each category button follows the same order: disable Add and Delete, clear every list, list
    /// the quest's current entries of that kind, and then list the types that can be added.
    /// </summary>
    void OnReward(object sender, UIMouseClick.ClickArgs args)
    {
        UI_Extensions.Enable(btn_Add, false);
        UI_Extensions.Enable(btn_Delete, false);
        ItemResetPosition();
        SetDataRewardCurData();
        SetRewardList();
    }
    void OnTask(object sender, UIMouseClick.ClickArgs args)
    {
        UI_Extensions.Enable(btn_Add, false);
        UI_Extensions.Enable(btn_Delete, false);
        ItemResetPosition();
        SetDataTaskCurData();
        SetTaskList();
    }
    void OnTrigger(object sender, UIMouseClick.ClickArgs args)
    {
        UI_Extensions.Enable(btn_Add, false);
        UI_Extensions.Enable(btn_Delete, false);
        ItemResetPosition();
        SetDataTriggerCurData();
        SetTriggerList();
    }
    void OnAction(object sender, UIMouseClick.ClickArgs args)
    {
        UI_Extensions.Enable(btn_Add, false);
        UI_Extensions.Enable(btn_Delete, false);
        ItemResetPosition();
        SetDataActionCurData();
        SetActionList();
    }
    /// <summary>
    /// Fills the current-entries list from the quest's rewards. Each row is labelled Reward and
    /// holds the reward object itself, so OnDelete can remove it.
    /// </summary>
    void SetDataRewardCurData()
    {
        int index = 0;
        foreach (Reward _v in operatequest.rewardList)
        {
            itemList.Count = index + 1;
            itemList[index].Name = "Reward";
            itemList[index].UserState = _v;

            index++;
        }
        list_CurData.Reposition();
    }
    void SetDataTaskCurData()
    {
        int index = 0;
        foreach (Task _v in operatequest.taskList)
        {
            itemList.Count = index + 1;
            // Tasks and actions are labelled by runtime class name, so different subclasses can be
            // told apart in the list.
            itemList[index].Name = _v.GetType().Name;
            itemList[index].UserState = _v;
            index++;
        }
        list_CurData.Reposition();
    }
    void SetDataTriggerCurData()
    {
        int index = 0;
        foreach (string _v in operatequest.triggerList)
        {
            itemList.Count = index + 1;
            itemList[index].Name = "Trigger";
            itemList[index].UserState = _v;
            index++;
        }
        list_CurData.Reposition();
    }
    void SetDataActionCurData()
    {
        int index = 0;
        foreach (ActionEvent _v in operatequest.actionEventList)
        {
            itemList.Count = index + 1;
            itemList[index].Name = _v.GetType().Name;
            itemList[index].UserState = _v;
            index++;
        }
        list_CurData.Reposition();
    }
    /// <summary>
    /// Reward is offered as the only addable type, stored as a Type for OnAdd.
    /// </summary>
    void SetRewardList()
    {
        Reward _o = new Reward();
        itemListAllDataType.Count = 1;
        itemListAllDataType[0].Name = "Reward";
        itemListAllDataType[0].UserState = _o.GetType();
        list_AllDataType.Reposition();
    }
    /// <summary>
    /// Offers every class that directly derives from Task, as found by GetTaskChild.
    /// </summary>
    void SetTaskList()
    {
        List<Type> childlist = GetTaskChild<Task>();
        int index = 0;
        itemListAllDataType.Count = childlist.Count;
        foreach (Type _v in childlist)
        {
            itemListAllDataType[index].Name = _v.Name;
            itemListAllDataType[index].UserState = _v;
            index++;
        }
        list_AllDataType.Reposition();
    }
    void SetTriggerList()
    {
        string _o = string.Empty;
        itemListAllDataType.Count = 1;
        itemListAllDataType[0].Name = "Trigger";
        // UserState becomes typeof(string), which OnAdd checks to add an empty trigger.
        itemListAllDataType[0].UserState = _o.GetType();
        list_AllDataType.Reposition();
    }
    void SetActionList()
    {
        List<Type> childlist = GetTaskChild<ActionEvent>();
        int index = 0;
        itemListAllDataType.Count = childlist.Count;
        foreach (Type _v in childlist)
        {
            itemListAllDataType[index].Name = _v.Name;
            itemListAllDataType[index].UserState = _v;
            index++;
        }
        list_AllDataType.Reposition();
    }
    public override void OnHide()
    {
        base.OnHide();
    }

    /// <summary>
    /// 设置entity的属性数据
    /// </summary>
    void SetDataAllName<T>(T reward)
    {
        // Setting the target first means later field or choice picks write into this object.
        TargetObj = reward;
        int index = 0;
        // GetFields with no binding flags returns only public fields. The list-valued fields and
        // the two descriptions named below are hidden from this view.
        FieldInfo[] fieldlist = reward.GetType().GetFields();
        string[] nofield = { "triggerList", "actionEventList", "rewardList", "startDescription", "endDescription", "taskList" };
        List<FieldInfo> temp = new List<FieldInfo>();
        foreach (FieldInfo _v in fieldlist)
        {
            bool _vv = false; 
            foreach (string _t in nofield)
            {
                if (_t == _v.Name)
                {
                    _vv = true;
                    break;
                }
            }
            if (!_vv)
            {
                temp.Add(_v);
            }
        }
        // Rows follow the order that reflection returned the kept fields in, each row holding its
        // FieldInfo.
        itemListAllDataName.Count = temp.Count;
        foreach (FieldInfo _v in temp)
        {
            itemListAllDataName[index].Name = _v.Name;
            itemListAllDataName[index].UserState = _v;
            index++;
        }
        list_AllDAtaName.Reposition();
    }
    /// <summary>
    /// Returns the types in T's assembly whose immediate base type is T. A class that derives from
    /// a subclass of T is not included.
    /// </summary>
    public List<Type> GetTaskChild<T>()
    {
        List<Type> classlist = new List<Type>();
        var assembly = Assembly.GetAssembly(typeof(T));
        foreach (Type _v in assembly.GetTypes())
        {
            if (_v.BaseType == typeof(T))
            {
                classlist.Add(_v);
            }
        }
        return classlist;
    }
    /// <summary>
    /// Refills QuestList with icon names from the Bundles/UI/Quest folder under
    /// Application.dataPath.
    /// </summary>
    protected void GetSetFiles()
    {
        QuestList.Clear();
        string[] allstrpath = Directory.GetFiles(Path.Combine(Application.dataPath, "Bundles/UI/Quest"));
        foreach (var v in allstrpath)
        {
            // Keeps paths containing Quest_List_ and drops any path containing meta, so sidecar
            // files such as Quest_List_abc.png.meta are not listed.
            if (v.Contains("Quest_List_") && !v.Contains("meta"))
            {
                string name1 = Path.GetFileName(v);
                // Cuts at the last dot, so Quest_List_abc.png becomes Quest_List_abc.
                string name = name1.Substring(0, name1.LastIndexOf("."));
                QuestList.Add(name);
            }
        }
    }
}
