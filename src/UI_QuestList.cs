/*
 * Shows the player's current quests as a scrollable icon list with up and down arrow cues.
 * UpdateUIData walks QuestManager.mCurQuest twice. The first pass counts the quests whose
 * questIconName in mQuestsInfo is non-empty and sizes the QuestList rows; the second fills each
 * row's icon, key, prompt frame and click handler. Rows report clicks through their Click delegate
 * to ClickQuest, which marks the quest browsed and opens the task or end window according to its
 * state. The scrollbar, linked to the draggable panel, decides which arrow sprites are greyed.
 */
using System;

  /// <summary>
  /// One row of the quest list. The window reads its sprite fields directly and sets questKey and
  /// Click.
  /// </summary>
  internal class QuestList : UITableItem
  {
      public UIFilledTexture sprite_quest;
      public UISprite sprite_quest_select;
      public UIFilledTexture sprite_prompt;
      public UIFilledTexture sprite_quest_frame;
      public UISprite sprite_bk;

      /// <summary>
      /// Key into mQuestsInfo and mCurQuest; ClickQuest uses it to find the row's quest.
      /// </summary>
      public string questKey;

      public System.Action<QuestList> Click;

      public override void OnCreate(UnityEngine.Transform trans)
      {
          base.OnCreate(trans);
          sprite_quest = transform.FindChild("sprite_quest").GetComponent<UIFilledTexture>();
          sprite_quest_select = transform.FindChild("sprite_quest_select").GetComponent<UISprite>();
          sprite_prompt = transform.FindChild("sprite_prompt").GetComponent<UIFilledTexture>();
          sprite_quest_frame = transform.FindChild("sprite_quest_frame").GetComponent<UIFilledTexture>();
          sprite_bk = transform.FindChild("sprite_bk").GetComponent<UISprite>();

          UITouchClick click = this.gameObject.GetComponent<UITouchClick>();
          if (null == click)
          {
              click = this.gameObject.AddComponent<UITouchClick>();
          }
          // Removing the handler before adding it keeps a single subscription even if OnCreate
          // runs again on the same object. The hover hook below does the same.
          click.Click -= OnClick;
          click.Click += OnClick;

          UIMouseHover hover = this.gameObject.GetComponent<UIMouseHover>();
          if (null == hover)
          {
              hover = this.gameObject.AddComponent<UIMouseHover>();
          }
          hover.Hover -= OnHover;
          hover.Hover += OnHover;
      }

      /// <summary>
      /// Write-only. It sets the alpha of every UIWidget on this row and its children and keeps
      /// each widget's RGB. UpdateUIData writes 1, so each filled row starts fully opaque.
      /// </summary>
      public float Alpha
      {
          set
          {
              UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
              if (widgets != null)
              {
                  Array.ForEach(widgets, w => 
                      { 
                          UnityEngine.Color c = w.color; 
                          c.a = value; 
                          w.color = c; 
                      });
              }
          }
      }

      private void OnClick(object sender, UITouchClick.ClickArgs args)
      {
          if (null != Click)
          {
              Click(this);
          }
      }

      /// <summary>
      /// Shows the select highlight while the pointer is over the row and hides it on exit.
      /// </summary>
      private void OnHover(object sender, UIMouseHover.HoverArgs args)
      {
          UI_Extensions.Visible(sprite_quest_select, args.IsEnter);
      }

  }

  public class UI_QuestList : UIGameWindow
  {
      UnityEngine.Transform frame;
      UISprite sprite_down;
      UISprite sprite_down_grey;
      UISprite sprite_up;
      UISprite sprite_up_grey;

      UIPanel group_quest;
      UIDraggablePanel dropPanel;
      UIGrid group_table;
      UIScrollBar scrollbar;

      UITableItemManager<QuestList> mQuestList = new UITableItemManager<QuestList>();

      /// <summary>
      /// Row count at or below which OnShow greys both scroll arrows.
      /// </summary>
      const int MaxDisplayCount = 5;
      /// <summary>
      /// In viewer mode the list stays hidden whatever val asks for.
      /// </summary>
      public void SetQuestListVisible(bool val)
      {
          //观察模式不显示
          if (GameData.GameLogic.IsViewerMode)
          {
              Visible = false;
              return;
          }
          
          Visible = val;          
      }

      public override void OnCreate()
      {
          UI_Extensions.LocalPositionZ(mNGUIPanel, 10);
          base.OnCreate();
          frame = mNGUIPanel.transform.FindChild("frame");
          sprite_down = frame.transform.FindChild("sprite_down").GetComponent<UISprite>();
          sprite_down_grey = frame.transform.FindChild("sprite_down_grey").GetComponent<UISprite>();
          sprite_up = frame.transform.FindChild("sprite_up").GetComponent<UISprite>();
          sprite_up_grey = frame.transform.FindChild("sprite_up_grey").GetComponent<UISprite>();
          group_quest = mNGUIPanel.transform.FindChild("group_quest").GetComponent<UIPanel>();
          dropPanel = group_quest.gameObject.GetComponent<UIDraggablePanel>();
          group_table = group_quest.transform.FindChild("group_table").GetComponent<UIGrid>();
          scrollbar = mNGUIPanel.GetComponent<UIScrollBar>();
          // Linking the scrollbar to the draggable panel lets dragging move it, and its onChange
          // then updates the arrow sprites.
          scrollbar.onChange = OnScrollBarChange;
          dropPanel.verticalScrollBar = scrollbar;

          mQuestList.Init(group_table.transform.FindChild("quest"));
      }

      /// <summary>
      /// Picks the arrows from the scroll value. At exactly 0 the up arrow is grey and the down
      /// arrow is live, at exactly 1 it is the reverse, and anywhere between both are live. The
      /// comparisons are exact, so 0.999 counts as between.
      /// </summary>
      private void OnScrollBarChange(UIScrollBar sb)
      {
          float val = scrollbar.scrollValue;          

          if (val == 0)
          {
              UI_Extensions.Visible(sprite_up, false);
              UI_Extensions.Visible(sprite_up_grey, true);
              UI_Extensions.Visible(sprite_down, true);
              UI_Extensions.Visible(sprite_down_grey, false);
          }
          else if (val == 1f)
          {
              UI_Extensions.Visible(sprite_down, false);
              UI_Extensions.Visible(sprite_down_grey, true);
              UI_Extensions.Visible(sprite_up, true);
              UI_Extensions.Visible(sprite_up_grey, false);
          }
          else
          {
              UI_Extensions.Visible(sprite_up, true);
              UI_Extensions.Visible(sprite_down, true);
              UI_Extensions.Visible(sprite_up_grey,false);
              UI_Extensions.Visible(sprite_down_grey, false);
          }
      }

      public override void OnShow()
      {
          base.OnShow();
          // With five or fewer rows, both arrows are shown grey.
          if (mQuestList.Count <= MaxDisplayCount)
          {
              UI_Extensions.Visible(sprite_up, false);
              UI_Extensions.Visible(sprite_up_grey, true);
              UI_Extensions.Visible(sprite_down, false);
              UI_Extensions.Visible(sprite_down_grey, true);
          }
          UpdateUIData();
          ResetWidget();
      }
      public override void OnHide()
      {
          base.OnHide();
      }

      public void OnClose()
      {
          HideWindow();
      }

      /// <summary>
      /// Turning each filled texture off and on again runs its disable and enable handlers. This
      /// refreshes the row icons without rebuilding the list.
      /// </summary>
      public void RefreshQuestListByHand()
      {
          UIFilledTexture[] filters = group_table.GetComponentsInChildren<UIFilledTexture>();
          if(filters != null)
          {
              foreach(UIFilledTexture filter in filters)
              {
                  filter.enabled = false;
                  filter.enabled = true;
              }
          }
      }

      public override void UpdateUIData()
      {
          // The first pass counts only the quests that have an icon, so the row pool is sized
          // once. For example, three current quests where the second has an empty questIconName
          // give j = 2.
          int count = QuestManager.Singleton.mCurQuest.Count;
          int j = 0;
          for (int i = 0; i < count; i++)
          {
              string nameKey = QuestManager.Singleton.mCurQuest[i].nameKey;
              if (QuestManager.Singleton.mQuestsInfo[nameKey].questIconName == string.Empty)
              {
                  continue;
              }
              j++;
          }

          mQuestList.Count = j;
          
          int cur = 0;
          // The second pass applies the same skip, so cur counts only quests with an icon. In the
          // example above, rows 0 and 1 receive quests 0 and 2.
          for (int i = 0; i < count; i++)
          {
              string nameKey = QuestManager.Singleton.mCurQuest[i].nameKey;
              if (QuestManager.Singleton.mQuestsInfo[nameKey].questIconName == string.Empty)
              {
                  continue;
              }
              var quest = QuestManager.Singleton.mCurQuest[i];

              mQuestList[cur].Alpha = 1f;
              mQuestList[cur].questKey = nameKey;
              // The highlight is cleared so that no row starts highlighted after a refill.
              UI_Extensions.Visible(mQuestList[cur].sprite_quest_select, false);

              // The icon sprite name is "Quest_List_" followed by the quest's questIconName.
              mQuestList[cur].sprite_quest.spriteName = "Quest_List_" + QuestManager.Singleton.mQuestsInfo[nameKey].questIconName;
              mQuestList[cur].sprite_quest.MakePixelPerfect();

              mQuestList[cur].sprite_quest_frame.MakePixelPerfect();
              mQuestList[cur].sprite_quest_select.MakePixelPerfect();
              mQuestList[cur].sprite_bk.MakePixelPerfect();
              mQuestList[cur].Click = ClickQuest;

              SetQuestState(cur, quest.state,quest.isBrowsed);

              ++cur;
          }
          // Lays the grid rows out again after the row count may have changed.
          group_table.Reposition();
      }

      /// <summary>
      /// Picks the prompt frame for a row. State 1, or state 2 not yet browsed, shows frame_1;
      /// state 3 shows frame_2. Any other case, such as state 2 already browsed, hides the prompt,
      /// and out-of-range indexes are ignored.
      /// </summary>
      private void SetQuestState(int index,int state,bool browsed)
      {
          if (index < 0 || index >= mQuestList.Count)
          {
              return;
          }

          if (state == 1 || (state == 2 && !browsed))
          {
              mQuestList[index].sprite_prompt.spriteName = "UI_bar_Knight_list_icon_frame_1";
              mQuestList[index].sprite_prompt.MakePixelPerfect();
              UI_Extensions.Visible(mQuestList[index].sprite_prompt, true);
          }
          else if (state == 3)
          {
              mQuestList[index].sprite_prompt.spriteName = "UI_bar_Knight_list_icon_frame_2";
              mQuestList[index].sprite_prompt.MakePixelPerfect();
              UI_Extensions.Visible(mQuestList[index].sprite_prompt, true);
          }
          else 
          {
              UI_Extensions.Visible(mQuestList[index].sprite_prompt, false);
          }
      }

      /// <summary>
      /// Finds the first current quest with the clicked key and marks it browsed if needed. It then
      /// acts on the state: nothing for 1, the task window with this key for 2, and the end window
      /// for 3. If no entry matches, nothing happens.
      /// </summary>
      private void ClickQuest(QuestList quest)
      {
          string key = quest.questKey;

          for (int i = 0; i < QuestManager.Singleton.mCurQuest.Count; i++)
          {
              if (QuestManager.Singleton.mCurQuest[i].nameKey == key)
              {
                  //如果没有浏览过，则浏览
                  if (!QuestManager.Singleton.mCurQuest[i].isBrowsed)
                  {
                      QuestManager.Singleton.BrowseQuest(key);
                  }

                  if (QuestManager.Singleton.mCurQuest[i].state == 1)
                  {
                      //不用做什么
                  }
                      //未开始
                  else if (QuestManager.Singleton.mCurQuest[i].state == 2)
                  {
                      UI_Task taskNew = GameState.Instance.mTask;
                      taskNew.QuestKey = key;
                      taskNew.ShowWindow();
                  }
                      //完成
                  else if (QuestManager.Singleton.mCurQuest[i].state == 3)
                  {
                      QuestManager.Singleton.PopQuestEndWindow(key);
                  }
                  break;
              }
          }

      }
  }
