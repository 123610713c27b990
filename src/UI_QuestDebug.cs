/*
 * Debug window for browsing and driving quests. It lists either every quest known to QuestManager
 * or only the current ones, and turns button clicks into console commands such as openquest,
 * finishquest or deletequest, passed to ExcuteCommand. The judge flag picks the list source in
 * SetData and, through Onbutton, which buttons are visible. A click on a row goes through the
 * static ClickAction, which OnShow and UpdateUIData point at OnClickItem and OnHide clears;
 * OnClickItem records the row in lastClickItem. The Detail, Create and Create As buttons hand a
 * quest and a Judge mode to the UI_QuestCreate child window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

  public  class UI_QuestDebug: UIGameWindow 
    {
      private   UIImageButton btn_Commit;                             // 搜索
      private   UIImageButton btn_Delete;                             // 删除
      private   UIImageButton btn_Return;                             //返回
      private   UIImageButton btn_Create;						    // 创建
	  private   UIImageButton btn_Open;							    // 开启
      private   UIImageButton btn_Detail;						    //详细
	  private   UIImageButton btn_Finish;							// 结束
	  private   UIImageButton btn_Upload;							// 上传
      private   UIImageButton btn_CleanAll;                           // 清除
	  private   UIImageButton btn_Current;							//回到当前显示页面
	  private   UIImageButton btn_CreateAs;							// 以此为模版创建
      /// <summary>
      /// UIPanel found under the child named "GameObject"; the list grid is looked up beneath it.
      /// </summary>
      private   UIPanel GameObject;
	  private   UIGrid list;                                         // 任务列表
      private   UILabel Lable;										// key
      private   AocGUIText mContent;                                  // 输入栏
	  /// <summary>
	  /// Local Y of the list as laid out in the prefab. OnCreate stores it so ResetListPosition can
	  /// undo the shift to 150 that OnCommit applies.
	  /// </summary>
	  private float listPosition;
	  private   UIImageButton btn_AllQuest;							// 显示所有任务


	  private UI_CheatWindow mCheatWindow;
	  private UI_QuestCreate mQuestCreate;
     
      /// <summary>
      /// True shows every quest from mQuestsInfo with Open, Create, Create As and Detail; false
      /// shows only mCurQuest with Delete and Finish. OnAll and OnCurrent set it, and SetData and
      /// Onbutton read it.
      /// </summary>
      public bool judge = true;


      /// <summary>
      /// Row pool built on the "item" template in OnCreate: setting Count resizes it, and the
      /// indexer returns row i.
      /// </summary>
      private UITableItemManager<DebugItemList> itemList = new UITableItemManager<DebugItemList>();      
      /// <summary>
      /// One row of the debug list: a label with the quest key, the Quest object behind it in
      /// qustefun, and a red or white selection colour.
      /// </summary>
      private class DebugItemList : UITableItem
      {
          #region UITableItem

          /// <summary>
          /// Hooks the row's touch events, adding a UITouchClick when the row has none, so that
          /// clicks reach the shared ClickAction.
          /// </summary>
          public override void OnCreate(Transform trans)
          {
              base.OnCreate(trans);
              quest = transform.FindChild("quest").GetComponent<UILabel>();
              UITouchClick click = gameObject.GetComponent<UITouchClick>();
              if (null == click)
              {
                  click = gameObject.AddComponent<UITouchClick>();
              }
              click.Click += new EventHandler<UITouchClick.ClickArgs>(OnClick);
              click.Press += new EventHandler<UITouchClick.PressArgs>(OnPress);
              Select = false;
          }

          private void OnPress(object sender, UITouchClick.PressArgs args)
          {
              if (args.IsDown)
              {
                  return;
              }
             
          }

          /// <summary>
          /// Forwards the click to the window through the static ClickAction. While the window is
          /// hidden that delegate is null and clicks are ignored.
          /// </summary>
          private void OnClick(object sender, UITouchClick.ClickArgs args)
          {
              if (ClickAction != null)
              {
                  ClickAction(this);
              }

              
          }
          #endregion


          private UILabel quest;

          public string Name
          {
              get { return quest.text; }
              set{ quest.text = value;}
          }
          /// <summary>
          /// Quest shown by the row. It is filled in the all-quests list and by a search, and
          /// Detail and Create As read it.
          /// </summary>
          public Quest qustefun
          {
              get;
              set;
          }
          private bool selected;
          /// <summary>
          /// The setter recolours the label only when the value actually changes: red when
          /// selected, white otherwise.
          /// </summary>
          public bool Select
          {
              get { return selected; }
              set
              {
                  if (selected != value)
                  {
                      selected = value;
                      quest.color = selected ? Color.red : Color.white;
                  }
              }
          }
          /// <summary>
          /// Static, so one handler serves every row. The window sets it on show and on refresh and
          /// clears it on hide.
          /// </summary>
          public static System.Action<DebugItemList> ClickAction;
      }

      /// <summary>
      /// Caches the sibling windows and every button, then wires each button to its handler.
      /// itemList.Init runs last because it uses the list grid found above.
      /// </summary>
      public override void OnCreate()
      {
          base.OnCreate();          
          UI_Extensions.LocalPositionZ(mNGUIPanel.transform, -200);
          mCheatWindow = UIWindowManager.Singleton.GetUIWindow<UI_CheatWindow>();
          // The editor window is created once here, so every Detail, Create and Create As click
          // reuses the same UI_QuestCreate instance.
          mQuestCreate = UIWindowManager.Singleton.CreateWindow<UI_QuestCreate>();
          btn_Commit = this.mNGUIPanel.transform.FindChild("btn_Commit").GetComponent<UIImageButton>();
          btn_Delete = this.mNGUIPanel.transform.FindChild("btn_Delete").GetComponent<UIImageButton>();
          btn_Return = this.mNGUIPanel.transform.FindChild("btn_Return").GetComponent<UIImageButton>();
          btn_Create = this.mNGUIPanel.transform.FindChild("btn_Create").GetComponent<UIImageButton>();
          btn_Open = this.mNGUIPanel.transform.FindChild("btn_Open").GetComponent<UIImageButton>();
          btn_Finish = this.mNGUIPanel.transform.FindChild("btn_Finish").GetComponent<UIImageButton>();
          btn_Upload = this.mNGUIPanel.transform.FindChild("btn_Upload").GetComponent<UIImageButton>();
          btn_Detail = this.mNGUIPanel.transform.FindChild("btn_Detail").GetComponent<UIImageButton>();
          btn_CleanAll = this.mNGUIPanel.transform.FindChild("btn_CleanAll").GetComponent<UIImageButton>();
          btn_Current = this.mNGUIPanel.transform.FindChild("btn_Current").GetComponent<UIImageButton>();
          btn_AllQuest = this.mNGUIPanel.transform.FindChild("btn_AllQuest").GetComponent<UIImageButton>();
          btn_CreateAs = this.mNGUIPanel.transform.FindChild("btn_CreateAs").GetComponent<UIImageButton>();
          GameObject = this.mNGUIPanel.transform.FindChild("GameObject").GetComponent<UIPanel>();
          list = GameObject.transform.FindChild("list").GetComponent<UIGrid>();
          mContent = GetChildComponent<AocGUIText>("num");
          listPosition = list.transform.localPosition.y;

          UI_Extensions.MouseClick(this.btn_Return , new EventHandler<UIMouseClick.ClickArgs>(this.OnReturn));
          UI_Extensions.MouseClick(this.btn_CleanAll, new EventHandler<UIMouseClick.ClickArgs>(this.OnCleanAll));
          UI_Extensions.MouseClick(this.btn_Open, new EventHandler<UIMouseClick.ClickArgs>(this.OnOpenQuest));
          UI_Extensions.MouseClick(this.btn_Delete , new EventHandler<UIMouseClick.ClickArgs>(this.OnDelete ));
          UI_Extensions.MouseClick(this.btn_Finish, new EventHandler<UIMouseClick.ClickArgs>(this.OnFinish));
          UI_Extensions.MouseClick(this.btn_AllQuest, new EventHandler<UIMouseClick.ClickArgs>(this.OnAll));
          UI_Extensions.MouseClick(this.btn_Current, new EventHandler<UIMouseClick.ClickArgs>(this.OnCurrent));
          UI_Extensions.MouseClick(this.btn_Upload, new EventHandler<UIMouseClick.ClickArgs>(this.OnUpload));
          UI_Extensions.MouseClick(this.btn_Commit, new EventHandler<UIMouseClick.ClickArgs>(this.OnCommit));
          UI_Extensions.MouseClick(this.btn_Detail, new EventHandler<UIMouseClick.ClickArgs>(this.OnDetailDialog));
          UI_Extensions.MouseClick(this.btn_Create, new EventHandler<UIMouseClick.ClickArgs>(this.OnCreateQuest));
          UI_Extensions.MouseClick(this.btn_CreateAs, new EventHandler<UIMouseClick.ClickArgs>(this.OnCreateAs));

          itemList.Init(list.transform.FindChild("item"));
      }

      /// <summary>
      /// Clearing mContent makes a reopened window start with an empty search. ClickAction is
      /// restored here because OnHide sets it to null.
      /// </summary>
      public override void OnShow()
      {
          base.OnShow();
          mContent.mContent = string.Empty;
          DebugItemList.ClickAction = OnClickItem;
          SetData();
          mQuestCreate.ResetListPosition();
      }

        public override void UpdateUIData()
        {
            base.UpdateUIData();
            DebugItemList.ClickAction = OnClickItem;
            SetData();
        }

      #region Button
      /// <summary>
      /// Opens the editor on a fresh Quest in Create mode. No row needs to be selected.
      /// </summary>
      private void OnCreateQuest (object sender,UIMouseClick.ClickArgs args )
      {
          Quest tem = new Quest();
          mQuestCreate.operatequest = tem;
          mQuestCreate.NewOrNot = Judge.Create;
          mQuestCreate.ShowAsChildWindow();
      }

      /// <summary>
      /// Needs a selected row. It passes that row's Quest reference to the editor in CreateAs mode;
      /// OnDetailDialog does the same in Detail mode.
      /// </summary>
      private void OnCreateAs(object sender, UIMouseClick.ClickArgs args)
      {
          if (lastClickItem == null)
          {
              return;
          }

          mQuestCreate.operatequest = lastClickItem.qustefun;
          mQuestCreate.NewOrNot = Judge.CreateAs;
          mQuestCreate.ShowAsChildWindow();          
      }

      private void OnDetailDialog(object sender, UIMouseClick.ClickArgs args)
      {
          if (lastClickItem == null)
          {
              return;
          }

          mQuestCreate.operatequest = lastClickItem.qustefun;
          mQuestCreate.NewOrNot = Judge.Detail;
          mQuestCreate.ShowAsChildWindow();          
      }

      /// <summary>
      /// Case-insensitive substring search over quest keys, done by upper-casing both sides: text
      /// "ab" matches keys "Abc" and "xAB". An empty search text matches every non-empty key, since
      /// any string contains the empty string. Matches are gathered first so the row count can be
      /// set before the rows are filled.
      /// </summary>
      private void OnCommit(object sender, UIMouseClick.ClickArgs args)
      {
          Dictionary<string, Quest> find = new Dictionary<string, Quest>();
          foreach (var v in QuestManager.Singleton.mQuestsInfo)
          {
              if (string.IsNullOrEmpty(v.Key))//重新more路过空的KEY
              {
                  continue;
              }
              else 
              {
                  if (v.Key.ToUpper().Contains(this.mContent.mContent.ToUpper()))
                  {
                      // Each result row gets both its name and its quest below, so Detail or
                      // Create As after a search uses the quest whose key the row shows.
                      find.Add(v.Key , v.Value);                      
                  }
              }
          }
          // Shifts the list to local Y 150 for the result view. ResetListPosition restores the
          // stored Y.
          UI_Extensions.LocalPositionY(this.list.gameObject, 150);
          this.itemList.Count = find.Count;
          int i = 0;
          foreach (KeyValuePair<string, Quest> v in find)
          {
              itemList[i].Name = v.Key;
              itemList[i].qustefun = v.Value;
              i++;
              }
          }

          /// <summary>
          /// OnAll and OnCurrent only flip judge; SetData then rebuilds both the rows and the
          /// visible button set.
          /// </summary>
          private void OnAll(object sender, UIMouseClick.ClickArgs args)
          {
              judge = true;
              SetData();
          }
          private void OnCurrent(object sender, UIMouseClick.ClickArgs args)
          {
              judge = false;
              SetData();
          }

          /// <summary>
          /// Shows the buttons that fit the current view. The all-quests view gets Open and the
          /// editor buttons, and the current-quests view gets Delete and Finish; each set is hidden
          /// in the other view.
          /// </summary>
          private void Onbutton()
          {
              if (judge == true)
              {
                  this.btn_Open.gameObject.SetActiveRecursively(true);
                  this.btn_Delete.gameObject.SetActiveRecursively(false);
                  this.btn_Finish.gameObject.SetActiveRecursively(false);
                  this.btn_Create.gameObject.SetActiveRecursively(true);
                  this.btn_CreateAs.gameObject.SetActiveRecursively(true);
                  this.btn_Detail.gameObject.SetActiveRecursively(true);
              }
              else
              {
                  this.btn_Open.gameObject.SetActiveRecursively(false);
                  this.btn_Delete.gameObject.SetActiveRecursively(true);
                  this.btn_Finish.gameObject.SetActiveRecursively(true);
                  this.btn_Create.gameObject.SetActiveRecursively(false);
                  this.btn_CreateAs.gameObject.SetActiveRecursively(false);
                  this.btn_Detail.gameObject.SetActiveRecursively(false);
              }
          }

          /// <summary>
          /// Sends "finishquest &lt;row name&gt;" for the selected row, so a row named Q1 gives
          /// "finishquest Q1". The list is rebuilt even when no row is selected.
          /// </summary>
          private void OnFinish(object sender, UIMouseClick.ClickArgs args)
          {
              if (this.lastClickItem != null)
              {
                  AOCApplication.Singleton.mUIGameInfomation.ExcuteCommand(string.Format("finishquest {0}", this.lastClickItem.Name));
              }
              SetData();
          }

          /// <summary>
          /// Same pattern as OnFinish, using the deletequest command.
          /// </summary>
          private void OnDelete(object sender, UIMouseClick.ClickArgs args)
          {
              if (this.lastClickItem != null)
              {
                  AOCApplication.Singleton.mUIGameInfomation.ExcuteCommand(string.Format("deletequest {0}", this.lastClickItem.Name));
              }
              SetData();

          }

          /// <summary>
          /// Sends openquest for the selected row without rebuilding the list.
          /// </summary>
          private void OnOpenQuest(object sender, UIMouseClick.ClickArgs args)
          {
              if (this.lastClickItem != null)
              {

                  AOCApplication.Singleton.mUIGameInfomation.ExcuteCommand(string.Format("openquest {0}", this.lastClickItem.Name));

              }

          }

          /// <summary>
          /// Undoes the Y shift applied by OnCommit, using the position saved in OnCreate.
          /// </summary>
          public void ResetListPosition()
          {
              UI_Extensions.LocalPositionY(this.list, this.listPosition);
          }

          /// <summary>
          /// Hides this window while the confirmation box is up. The first callback runs
          /// cleanallquest and refreshes the rows; only the second callback shows this window
          /// again.
          /// </summary>
          private void OnCleanAll(object sender, UIMouseClick.ClickArgs args)
          {
              HideWindow();
              string confirm = GameData.Language["TEXTID_LABEL_CleanAllOK"];
              UI_MessageBox2.ShowWindow(GameData.Language["TEXTID_LABEL_CleanAll"],
                      confirm, (context) =>
                      {
                          AOCApplication.Singleton.mUIGameInfomation.ExcuteCommand("cleanallquest");
                          SetData();                         
                      },
                      (context) =>
                      {
                          ShowWindow();
                      });

          }
          /// <summary>
          /// Runs uploadquestxml with no arguments, then refreshes the list.
          /// </summary>
          private void OnUpload(object sender, UIMouseClick.ClickArgs args)
          {
              AOCApplication.Singleton.mUIGameInfomation.ExcuteCommand("uploadquestxml");
              SetData();
          }

          /// <summary>
          /// Switches back to the cheat window that OnCreate cached.
          /// </summary>
          private void OnReturn(object sender, UIMouseClick.ClickArgs args)
          {
              HideWindow();
              mCheatWindow.ShowWindow();
          }

          #endregion
      /// <summary>
      /// When judge is true, fills the rows from mQuestsInfo with key and Quest, including empty
      /// keys, which the search skips. Otherwise it fills them from mCurQuest and writes only
      /// nameKey, so qustefun is not set there; Onbutton hides the buttons that read it in that
      /// view. Onbutton runs last.
      /// </summary>
      private void SetData()
      {
          if (judge == true)
          {
              this.itemList.Count = QuestManager.Singleton.mQuestsInfo.Count;
              int i = 0;
              foreach (var v in QuestManager.Singleton.mQuestsInfo)
              {
                  itemList[i].Name = v.Key;
                  itemList[i].qustefun = v.Value;
                  i++;
              }
          }
          else 
          {
              this.itemList.Count = QuestManager.Singleton.mCurQuest.Count;
              int i = 0;
              foreach(var v in QuestManager.Singleton.mCurQuest)
              {
                  itemList[i].Name = v.nameKey;
                  i++;
              }
          }
          Onbutton();
      }
      #region 列表
      /// <summary>
      /// The row chosen last, read by Finish, Delete, Open, Detail and Create As.
      /// </summary>
      private DebugItemList lastClickItem;

      /// <summary>
      /// Clearing ClickAction stops row clicks from reaching this window while it is hidden.
      /// </summary>
      public override void OnHide()
      {
          base.OnHide();
          DebugItemList.ClickAction = null;
      }

      /// <summary>
      /// Keeps a single row red by unselecting the previous row first. Clicking the same row twice
      /// leaves it selected, because it is unselected and then selected again.
      /// </summary>
      private void OnClickItem(DebugItemList o)
      {
          if (lastClickItem != null)
          {
              lastClickItem.Select = false;
          }

          o.Select = true;
          lastClickItem = o;
      }
      #endregion

  }
