/*
 * A message compose window. SetData fixes the receiver ID, the receiver name and the subject.
 * OnSend checks that subject and content are filled, sends them through the user session's
 * ComposeMessage and hides the window. The subject comes from a fixed label when one was given and
 * from an input field when it was empty. Keyboards and inputs are released on hide.
 */
using UnityEngine;

using Network;

public class UI_MessageComposeForm : UIGameWindow
{
	protected UILabel lbl_title;

	protected UILabel lbl_receiver;
	protected UILabel lbl_receiver_data;

	protected UILabel lbl_subject;
	protected UILabel lbl_subject_data;

	protected UILabel lbl_content_data;

	protected UIImageButton btn_send;

	protected AocGUIText mReceiver;
	protected AocGUIText mSubject;
	protected AocGUIText mContent;
	/// <summary>
	/// Receiver ID passed to ComposeMessage; only SetData sets it.
	/// </summary>
	protected int mPlayer;
	
	public UI_MessageComposeForm()
	{
	}
	
	public override void OnCreate()
	{
		mNGUIPanel.transform.LocalPositionZ(-50.0f);
		base.OnCreate();
		// In small-memory mode the window is deleted after it hides.
		DeleteAfterHideInSmallMemMode = true;
		Init_UI_Form();
	}
	
	public override void OnShow()
	{
		base.OnShow();
		Init_UI_Data();
	}
	
	public override void OnHide()
	{
		base.OnHide();

		mReceiver.HideKeyboard();
		mSubject.HideKeyboard();
		mContent.HideKeyboard();

		mReceiver.Release();
		mSubject.Release();
		mContent.Release();
	}
	
	/// <summary>
	/// Initialize ui form
	/// </summary>
	protected void Init_UI_Form()
	{		
		lbl_title = GetChildComponent<UILabel>("lbl_title");

		lbl_receiver = GetChildComponent<UILabel>("lbl_receiver");
		lbl_receiver_data = GetChildComponent<UILabel>("lbl_receiver_data");

		lbl_subject = GetChildComponent<UILabel>("lbl_subject");
		lbl_subject_data = GetChildComponent<UILabel>("lbl_subject_data");

		lbl_content_data =  GetChildComponent<UILabel>("lbl_content_data");

		btn_send = GetChildComponent<UIImageButton>("btn_send");
		mReceiver = GetChildComponent<AocGUIText>("receiver_bk");
		mSubject = GetChildComponent<AocGUIText>("subject_bk");
		mContent = GetChildComponent<AocGUIText>("content_bk");

		AddChildComponentMouseClick("btn_send", OnSend);
		AddChildComponentMouseClick("btn_close", OnClose);
	}
	
	public void Init_UI_Data()
	{
		lbl_title.text = GameData.Language["UI_MessageComposeForm_Title"];
		
		lbl_receiver.text = GameData.Language["UI_Message_To"];
		
		lbl_subject.text = GameData.Language["UI_Message_Subject"];
	}
	
	public void SetData(int receiverID, string receiverName, string subject)
	{
		mPlayer = receiverID;
		lbl_receiver_data.text = receiverName;
		Subject = subject;
	}
	
	public string Subject
	{
		set{
			// The receiver input is disabled on every call; the receiver comes from SetData.
			mReceiver.enabled = false;
			lbl_subject_data.text = value;

			// An empty subject shows the editable subject field; any other value is shown as fixed
			// label text with the field disabled. A null subject takes the second branch.
			if (value == string.Empty)
			{
				lbl_subject_data.gameObject.SetActiveRecursively(false);
				mSubject.enabled = true;
			}
			else
			{
				lbl_subject_data.gameObject.SetActiveRecursively(true);
				mSubject.enabled = false;
			}
			// The content is cleared and made editable on every call.
			mContent.mContent = string.Empty;
			mContent.enabled = true;
		}
	}

	/// <summary>
	/// Close form
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	protected void OnClose(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();
	}

	/// <summary>
	/// Send Button click
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	protected void OnSend(object obj, UIMouseClick.ClickArgs args)
	{
		// Returns silently if the input components were not found.
		if (null == mSubject) return;
		if (null == mContent) return;
		
		// 检测短信标题是否为空值
		if (mSubject.enabled)
		{
			if (string.IsNullOrEmpty(mSubject.mContent))
			{
				TUI.Msg(string.Format("Subject cannot be empty!"));
				return;
			}
		}
		else if (string.IsNullOrEmpty(lbl_subject_data.text))
		{
			TUI.Msg(string.Format("Subject cannot be empty!"));
			return;
		}

		// 检测短信内容是否为空值
		if (string.IsNullOrEmpty(mContent.mContent))
		{
			TUI.Msg(string.Format("Content cannot be empty!"));
			return;
		}
		
		// Sends the subject from the same source validated above: the input field if enabled,
		// otherwise the fixed label.
		if (mSubject.enabled)
		{
			GameData.GameLogic.mUser.mSession.ComposeMessage(mPlayer, mSubject.mContent, mContent.mContent);
		}
		else
		{
			GameData.GameLogic.mUser.mSession.ComposeMessage(mPlayer, lbl_subject_data.text, mContent.mContent);
		}
		
		// The window hides only after a send; any failed check leaves it open.
		HideWindow();
	}
}
