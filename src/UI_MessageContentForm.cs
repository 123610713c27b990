/*
 * Shows a single message. SetContent stores the message and a type, OnShow fills the labels from
 * it, and after the show effect the reply button is enabled only for type 0 messages not
 * attributed to the system. Reply opens the compose form addressed to the other party with a "re:"
 * subject.
 */
using UnityEngine;

using Network;


public class UI_MessageContentForm : UIGameWindow
{

	#region Fields
	
	/// <summary>
	/// title
	/// </summary>
	protected UILabel lbl_title;
	
	protected UILabel lbl_sender;
	protected UILabel lbl_sender_data;
	
	protected UILabel lbl_subject;
	protected UILabel lbl_subject_data;
	
	protected UILabel lbl_content_data;
	
	protected UIImageButton btn_reply;

	protected UIImageButton btn_return;

	/// <summary>
	/// Set by SetContent and must be set before the window shows, because Init_UI_Data reads it.
	/// </summary>
	protected WSRMessageContent mMsgContent;

	/// <summary>
	/// Type 0 labels the other party as sender and allows reply; 1 labels them as receiver and
	/// blocks reply; 2 blocks reply and leaves the sender caption unchanged.
	/// </summary>
	protected int mMessageType;

	#endregion

	#region Window Overwrite
	
	public UI_MessageContentForm()
	{
	}
	
	public override void OnCreate()
	{
		mNGUIPanel.transform.LocalPositionZ(-50.0f);
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
		Init_UI_Form();
	}
	
	public override void OnShow()
	{
		base.OnShow();
		Init_UI_Data();
	}
	
	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		Init_UI_Interface();
	}
	#endregion

	#region Function
	
	/// <summary>
	/// Initialize ui form
	/// </summary>
	protected void Init_UI_Form()
	{		
		lbl_title = GetChildComponent<UILabel>("lbl_title");

		lbl_sender = GetChildComponent<UILabel>("lbl_sender");
		lbl_sender_data = GetChildComponent<UILabel>("lbl_sender_data");

		lbl_subject = GetChildComponent<UILabel>("lbl_subject");
		lbl_subject_data = GetChildComponent<UILabel>("lbl_subject_data");

		lbl_content_data =  GetChildComponent<UILabel>("lbl_content_data");

		btn_reply = GetChildComponent<UIImageButton>("btn_reply");
		btn_return = GetChildComponent<UIImageButton>("btn_return");
		
		AddChildComponentMouseClick("btn_close", OnClose);
		AddChildComponentMouseClick("btn_reply", OnReply);
		AddChildComponentMouseClick("btn_return", OnClose);
	}
	
	/// <summary>
	/// Initialize ui data
	/// </summary>
	protected void Init_UI_Data()
	{
		// The content label's Y is reset to 0 on each show.
		lbl_content_data.transform.LocalPositionY(0.0f);
		
		lbl_title.text = GameData.Language["UI_MessageContentForm_Title"];
		
		lbl_subject.text = GameData.Language["UI_Message_Subject"];
		switch(mMessageType)
		{
		case 0:
			lbl_sender.text = GameData.Language["UI_Message_From"];
			break;
		
		case 1:
			lbl_sender.text = GameData.Language["UI_Message_To"];
			break;
		}

		// The sender name falls back from the message's own name, to the friend-list entry for
		// PlayerID, to the system caption.
		if(!string.IsNullOrEmpty(mMsgContent.OthersName))
		{
			lbl_sender_data.text = mMsgContent.OthersName;
		}
		else if(GameData.GameLogic.mUser.FriendList.ContainsKey(mMsgContent.PlayerID))
		{
			lbl_sender_data.text = GameData.GameLogic.mUser.FriendList[mMsgContent.PlayerID].name;
		}
		else
		{
			lbl_sender_data.text = GameData.Language["UI_Message_System"];
		}
		
		lbl_subject_data.text = mMsgContent.Subject;
		
		lbl_content_data.text = mMsgContent.Content;
	}
	
	/// <summary>
	/// Initialize ui interface 
	/// </summary>
	protected void Init_UI_Interface()
	{
		switch(mMessageType)
		{
		case 1:
		case 2:
			btn_reply.Enable(false);
			break;
			
		case 0:
			btn_reply.Enable(true);
			break;
		}
		
		// Because this compares the displayed name with the system caption, reply is also disabled
		// for any sender whose name equals that text.
		if (lbl_sender_data.text == GameData.Language["UI_Message_System"])
		{
			btn_reply.Enable(false);
		}
	}

	public void SetContent(WSRMessageContent msg, int type)
	{
		mMsgContent = msg;
		mMessageType = type;
	}

	#endregion

	#region Click Event
	/// <summary>
	/// Reply button click
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	protected void OnReply(object obj, UIMouseClick.ClickArgs args)
	{
		//Open Compose Form
		UI_MessageComposeForm formComposeForm = UIWindowManager.Singleton.CreateWindow<UI_MessageComposeForm>();
		// The compose form is shown first and filled afterwards, so its OnShow runs before
		// SetData. The non-empty "re:" subject makes the subject a fixed label. If OthersName is
		// empty, the receiver name is blank but PlayerID still addresses the message.
		formComposeForm.ShowAsChildWindow();
		formComposeForm.SetData(mMsgContent.PlayerID, mMsgContent.OthersName, "re:" + mMsgContent.Subject);
	}
	
	protected void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}
	#endregion
}
