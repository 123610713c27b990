/*
 * Shows a quest dialog: portrait, title, opening text, up to three task lines with progress, and a
 * centred row of rewards. RewardInfo is one reward cell, made by the reward table manager from a
 * template. UI_Task builds its widgets and three task slots once in OnCreate. On every OnShow it
 * refills them from QuestManager for the key set through QuestKey and sets dialog mode, which
 * OnHide clears. QuestKey must therefore be set before the window is shown.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////
public class RewardInfo : UITableItem
{
	protected UISprite pic_resources;
	protected UILabel  lbl_num;

	public string Picture 
	{ 
		set 
		{ 
			pic_resources.spriteName = value; 
		} 
	}

	/// <summary>
	/// Puts an orange X before the count using NGUI colour tags, so 5 shows as X5 with only the X
	/// coloured.
	/// </summary>
	public int Number 
	{ 
		set 
		{ 
			lbl_num.text = "[FF8F0B]X[-]" + value; 
		}
	}

	/// <summary>
	/// Picture and Number write into these two widgets, so OnCreate must run before either is set.
	/// </summary>
	public override void OnCreate(Transform trans)
	{
		base.OnCreate( trans );
		pic_resources = trans.FindChild("pic_resources").GetComponent<UISprite>();
		lbl_num       = trans.FindChild("lbl_num").GetComponent<UILabel>();
	}
}

/////////////////////////////////////////////////////////////////
/////////////////////////////////////////////////////////////////
public class UI_Task : UIGameWindow
{
	//---------------------------------------
	protected UILabel  lbl_title;
	protected UILabel  lbl_content;
	protected UIFilledTexture   pic_image;
	protected UIImageButton     ok;
	protected UISlicedSprite    windows_bk;
	
	protected UnityEngine.Transform   list;
	/// <summary>
	/// Key into QuestManager.Singleton.mQuestsInfo and the language table; OnShow reads it, so it
	/// must be set first.
	/// </summary>
	protected string mQuestKey;

	protected UIGrid rewardlist;
	protected UISlicedSprite reward_bk;
	private UITableItemManager<RewardInfo> mRewardsTable 	= new UITableItemManager<RewardInfo>();

	//---------------------------------------
	protected class TaskContentInfo
	{
		public Transform taskContentTrans;
		public UIFilledTexture pic_icon;
		public UISprite pic_finish;
		public UILabel 	lbl_taskContent;
		public UILabel  lbl_progress;
	}
	private TaskContentInfo[]	mTaskContentList 	= new TaskContentInfo[3];//一个任务最多三个事件

	//---------------------------------------
	public override void OnCreate()
	{
		base.OnCreate();
		Init_UI_Form();
	}

	public override void OnShow()
	{
		base.OnShow();
		Init_UI_Data();
		GameState.Instance.mUIHideController.SetDialogMode( true );
	}

	public override void OnHide()
	{
		base.OnHide();
		GameState.Instance.mUIHideController.SetDialogMode( false );
	}

	public string QuestKey  { get { return mQuestKey; } set { mQuestKey = value; } }
	public string ImageNPC  { get { return pic_image.spriteName; } set { pic_image.spriteName = value; } }
	public string Title     { get { return lbl_title.text; } set { lbl_title.text = value; } }
	public string Content   { get { return lbl_content.text; } set { lbl_content.text = value; } }

	protected void Init_UI_Form()
	{
		lbl_title       = this.GetChildComponent<UILabel>("lbl_title");
		lbl_content     = this.GetChildComponent<UILabel>("lbl_content");
		pic_image       = this.GetChildComponent<UIFilledTexture>("pic_image");
		ok              = this.GetChildComponent<UIImageButton>("TaskBtn_OK");
		windows_bk      = this.GetChildComponent<UISlicedSprite>("windows_bk");
		rewardlist      = this.GetChildComponent<UIGrid>("rewardlist");
		reward_bk       = this.GetChildComponent<UISlicedSprite>("reward_bk");
		mRewardsTable.Init(rewardlist.transform.FindChild("reward"));

		list            = UIToolkits.FindChild( this.mUIObject.transform, "list" );
		this.AddChildComponentMouseClick("TaskBtn_OK", OnOK);

		Init_UI_TaskContents();
	}

	/// <summary>
	/// Builds the task slots from the template taskContent_0. Slot 0 wraps the template itself, and
	/// slots 1 and 2 are clones under the same parent, named by index. Clones get zero position and
	/// unit scale; the list grid repositions them later. All slots start hidden.
	/// </summary>
	protected void Init_UI_TaskContents()
	{
		if( null == list )
		{
			return;
		}
		GameObject taskContentBase = list.FindChild( "taskContent_0" ).gameObject;
		if( null == taskContentBase )
		{
			return;
		}
		
		mTaskContentList[ 0] = new TaskContentInfo();
		mTaskContentList[ 0].taskContentTrans = taskContentBase.transform;
		mTaskContentList[ 0].taskContentTrans.gameObject.name = string.Format("taskContent_{0}", 0 );
		mTaskContentList[ 0].pic_icon         = taskContentBase.transform.FindChild( "pic_icon" ).gameObject.GetComponent<UIFilledTexture>();
		mTaskContentList[ 0].pic_finish       = taskContentBase.transform.FindChild( "pic_finish" ).gameObject.GetComponent<UISprite>();
		mTaskContentList[ 0].lbl_taskContent  = taskContentBase.transform.FindChild( "lbl_taskContent" ).gameObject.GetComponent<UILabel>();
		mTaskContentList[ 0].lbl_progress     = taskContentBase.transform.FindChild( "lbl_progress" ).gameObject.GetComponent<UILabel>();

		for( int i = 1; i < mTaskContentList.Length; ++i )
		{
			GameObject newTaskContent = GameObject.Instantiate(taskContentBase) as GameObject;
			newTaskContent.transform.parent     = taskContentBase.transform.parent;
			newTaskContent.transform.localPosition = Vector3.zero;
			newTaskContent.transform.localScale    = Vector3.one;
			newTaskContent.name = string.Format("taskContent_{0}", i );

			mTaskContentList[ i] = new TaskContentInfo();
			mTaskContentList[ i].taskContentTrans = newTaskContent.transform;
			mTaskContentList[ i].taskContentTrans.gameObject.name = string.Format("taskContent_{0}", i );
			mTaskContentList[ i].pic_icon         = newTaskContent.transform.FindChild( "pic_icon" ).gameObject.GetComponent<UIFilledTexture>();
			mTaskContentList[ i].pic_finish       = newTaskContent.transform.FindChild( "pic_finish" ).gameObject.GetComponent<UISprite>();
			mTaskContentList[ i].lbl_taskContent  = newTaskContent.transform.FindChild( "lbl_taskContent" ).gameObject.GetComponent<UILabel>();
			mTaskContentList[ i].lbl_progress     = newTaskContent.transform.FindChild( "lbl_progress" ).gameObject.GetComponent<UILabel>();
		}

		foreach(TaskContentInfo content in mTaskContentList)
		{
			content.taskContentTrans.gameObject.SetActiveRecursively(false);
		}
	}

	protected void Init_UI_Data()
	{
		// The portrait comes from questPortraitName unless that is empty. Otherwise it falls back
		// to questIconName, then the start description's portrait, then the end description's,
		// each later one overriding. So with both descriptions present, the end portrait is used.
		string nameNPC = QuestManager.Singleton.mQuestsInfo[mQuestKey].questPortraitName;
		if( nameNPC == string.Empty ) 
		{
			nameNPC = QuestManager.Singleton.mQuestsInfo[mQuestKey].questIconName;
			if( QuestManager.Singleton.mQuestsInfo[mQuestKey].startDescription != null ) 
			{
				nameNPC = QuestManager.Singleton.mQuestsInfo[mQuestKey].startDescription.portraitName;
			}
			if( QuestManager.Singleton.mQuestsInfo[mQuestKey].endDescription != null ) 
			{
				nameNPC = QuestManager.Singleton.mQuestsInfo[mQuestKey].endDescription.portraitName;
			}
		}
		this.Title 	 = GameData.Language[mQuestKey];
		// startDescription may be null, as the portrait lookup above allows; the content is then
		// left empty.
		if( QuestManager.Singleton.mQuestsInfo[mQuestKey].startDescription != null )
		{
			this.Content = GameData.Language[QuestManager.Singleton.mQuestsInfo[mQuestKey].startDescription.contentKey];
		}
		else
		{
			this.Content = string.Empty;
		}
		this.ImageNPC	 = "Quest_NPC_Head_" + nameNPC;

		// Layout is fixed per task count: each extra task moves OK about 75 to 80 lower, grows the
		// background by that much and lowers the rewards by 75. For 2 tasks: OK at -255,
		// background scale Y 475, rewards at -150. Any other count keeps the positions from the
		// previous showing.
		int questCount = QuestManager.Singleton.mQuestsInfo[mQuestKey].taskList.Count;
		switch(questCount)
		{
		case 1:
			ok.gameObject.transform.LocalPositionY(-180);
			windows_bk.gameObject.transform.LocalScaleY(400);
			rewardlist.gameObject.transform.LocalPositionY(-75);
			reward_bk.gameObject.transform.LocalPositionY(-75);
			break;
		case 2:
			ok.gameObject.transform.LocalPositionY(-255);
			windows_bk.gameObject.transform.LocalScaleY(475);
			rewardlist.gameObject.transform.LocalPositionY(-150);
			reward_bk.gameObject.transform.LocalPositionY(-150);
			break;
		case 3:
			ok.gameObject.transform.LocalPositionY(-335);
			windows_bk.gameObject.transform.LocalScaleY(555);
			rewardlist.gameObject.transform.LocalPositionY(-225);
			reward_bk.gameObject.transform.LocalPositionY(-225);
			break;
		}
		// Slots past the task count are hidden and the rest refreshed; with three slots, at most
		// the first three tasks appear.
		for( int i = 0; i < mTaskContentList.Length; ++i)
		{
			if( i >= questCount )
			{
				if( null != mTaskContentList[i].taskContentTrans )
				{
					mTaskContentList[i].taskContentTrans.gameObject.SetActiveRecursively( false );
				}
				continue;
			}
			if( null != mTaskContentList[i].pic_icon )
			{
				mTaskContentList[i].pic_icon.spriteName = "Quest_Task_" + QuestManager.Singleton.mQuestsInfo[mQuestKey].taskList[i].iconName;
				mTaskContentList[i].pic_icon.MakePixelPerfect();
			}
			if( null != mTaskContentList[i].pic_finish )
			{
				mTaskContentList[i].pic_finish.spriteName = "Quest Window_icon_check";
				mTaskContentList[i].pic_finish.MakePixelPerfect();
			}
			if( null != mTaskContentList[i].lbl_taskContent )
			{
				mTaskContentList[i].lbl_taskContent.text = GameData.Language[QuestManager.Singleton.mQuestsInfo[mQuestKey].taskList[i].descriptionKey];
			}
			if( null != mTaskContentList[i].lbl_progress )
			{
				// Progress reads done / required in NGUI colour tags. Only exact equality counts
				// as finished: the progress label hides and the check mark shows. For 3 of 5 the
				// label stays and the check stays hidden.
				int didNum    = QuestManager.Singleton.GetTaskDidCount(mQuestKey, i );
				int questNum = QuestManager.Singleton.mQuestsInfo[mQuestKey].taskList[i].limitCount;
				if( didNum>9 && questNum>9 || didNum<10 && questNum<10 )
				{
					mTaskContentList[i].lbl_progress.text = string.Format("[cbfafa]{0} [ff8f0b]/ [cbfafa]{1}[-]", didNum, questNum);
				}
				else
				{
					mTaskContentList[i].lbl_progress.text = string.Format("[cbfafa]{0} [ff8f0b]/ [cbfafa]{1}[-]", didNum,questNum );
				}
				if(didNum == questNum)
				{
					mTaskContentList[i].lbl_progress.gameObject.SetActiveRecursively( false );
					mTaskContentList[i].pic_finish.gameObject.SetActiveRecursively( true );
				}else{
					mTaskContentList[i].lbl_progress.gameObject.SetActiveRecursively( true );
					mTaskContentList[i].pic_finish.gameObject.SetActiveRecursively( false );
				}
			}
		}

		// Lays the task slots out again after their visibility changed.
		list.GetComponent<UIGrid>().Reposition();
		// Resizes the reward table to the quest's reward count. A reward of any type other than
		// resource, item or crowns keeps whatever picture and number its row already had.
		mRewardsTable.Count = QuestManager.Singleton.mQuestsInfo[mQuestKey].rewardList.Count;
		var dictQuestInfo = QuestManager.Singleton.mQuestsInfo;
		for(int i=0; i<mRewardsTable.Count; ++i)
		{
			if(dictQuestInfo[mQuestKey].rewardList[i].objType == ObjType.ResourceType)
			{
				mRewardsTable[i].Picture = "Quest_Reward_" + dictQuestInfo[mQuestKey].rewardList[i].objName;
				mRewardsTable[i].Number  = dictQuestInfo[mQuestKey].rewardList[i].objCount;
			}
			else if(dictQuestInfo[mQuestKey].rewardList[i].objType == ObjType.Item)
			{
				// For item rewards objName holds a numeric item id, and Convert.ToInt32 throws if
				// it is not a number. The id maps to an item key, and the icon's sprite name is
				// itself read from the language table.
				int items = Convert.ToInt32( dictQuestInfo[mQuestKey].rewardList[i].objName );
				mRewardsTable[i].Picture = GameData.Language["ITEM_LANGUAGE_ICON_" + GameData.GameLogic.mUser.mSession.GetItemKey( items )];
				mRewardsTable[i].Number  = dictQuestInfo[mQuestKey].rewardList[i].objCount;
			}
			else if(dictQuestInfo[mQuestKey].rewardList[i].objType == ObjType.Crowns)
			{
				mRewardsTable[i].Picture = "Icon_Crown_31";
				mRewardsTable[i].Number  = dictQuestInfo[mQuestKey].rewardList[i].objCount;
			}
		}

		rewardlist.Reposition();

		this.ResetWidget();

		// Moves the reward grid left by half a cell per extra reward to centre a horizontal row.
		// With cellWidth 100 and 3 rewards, v = -50 * 2 = -100, so cells placed at 0, 100 and 200
		// end up at -100, 0 and 100.
		int v = (int)(rewardlist.cellWidth / -2) * (mRewardsTable.Count-1);
		this.rewardlist.transform.LocalPositionX( v );
	}

	/// <summary>
	/// Only hides the window; OnHide then turns dialog mode off.
	/// </summary>
	protected void OnOK( object obj, UIMouseClick.ClickArgs args)
	{
		this.HideWindow();
	}
}
