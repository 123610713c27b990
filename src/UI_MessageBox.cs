/*
 * A one-button message box. A static ShowWindow fills the shared instance held by AOCApplication
 * with text, width and callback, then shows it as a dialog or as a child window. OnShow sizes the
 * background and places the OK button from the label's measured height. Clicking OK hides the box
 * and then runs the callback.
 */
using UnityEngine;


public class UI_MessageBox : UIGameWindow
{
	protected UILabel lbl_title;

	protected UISlicedSprite windows_bk;

	protected UIImageButton  Image_Button_ok;
	
	/// <summary>
	/// Text placed in the title label on each show; ShowWindow passes its title argument here.
	/// </summary>
	protected string errorCode;
	
	protected float width;
	protected System.Action action;
	protected readonly int mLableBorder = 30;
	protected readonly float mFontToTop = 50f;
	protected readonly float mFontToButton = 40f;
	protected readonly float mFontToBottom = 80f;
	public UI_MessageBox()
	{
	}
	
	public override void OnCreate()
	{
		// The panel's Z is set to -100 before the base creation runs.
		mNGUIPanel.LocalPositionZ(-100f);
		base.OnCreate();
		Init_UI_Form();
	}
	
	public override void OnShow()
	{
		base.OnShow();
		Init_UI_Data();	
	}
	
	/// <summary>
	/// 获取弹出信息ID
	/// </summary>
	/// <returns></returns>
	public string ErrorCode
	{
		get{ return errorCode; }
		set{ errorCode = value; }
	}
	
	public float Width
	{
		get{ return width; }
		set{ width = value; }
	}
	
	public System.Action Action
	{
		get{ return action;}
		set{ action = value;}
	}
	
	/// <summary>
	/// Initialize ui form
	/// </summary>
	protected void Init_UI_Form()
	{		
		lbl_title = GetChildComponent<UILabel>("lbl_title");

		windows_bk = GetChildComponent<UISlicedSprite>("windows_bk");

		Image_Button_ok = GetChildComponent<UIImageButton>("Image_Button_ok");
		
		AddChildComponentMouseClick("Image_Button_ok", OnOk);
	}
	
	protected void Init_UI_Data()
	{
		lbl_title.text = errorCode;
		
		// Layout: lineWidth = width - 30; label height = its X scale times its relative height;
		// the background is 50 + height + 80 tall; the button sits 50 + height + 40 below the
		// background. For width 400, scale 20 and relative height 3, this gives lineWidth 370,
		// height 60, a background 190 tall and the button 150 below.
		lbl_title.lineWidth = (int)width - mLableBorder;
		
		float messageHeight = lbl_title.gameObject.transform.localScale.x * lbl_title.relativeSize.y;
		
		float windowsHeight = mFontToTop + messageHeight + mFontToBottom;
		
		windows_bk.transform.LocalScaleX(width);
		windows_bk.transform.LocalScaleY(windowsHeight);
		
		Vector3 pos = windows_bk.transform.localPosition;
		
		pos.y -= mFontToTop + messageHeight + mFontToButton;
		Image_Button_ok.transform.localPosition = pos;
	}

	/// <summary>
	/// Ok button
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	private void OnOk(object obj, UIMouseClick.ClickArgs args)
	{
		// The callback runs after the box hides, so it may show the box again; it may be null.
		System.Action callback = action;
		HideWindow();
		if( null != callback) callback();
	}
	
	/// <summary>
	/// Shows the box as a child of the last shown window without hiding that window.
	/// </summary>
	public static void ShowWindow(float width, string title, System.Action action)
	{
		ShowWindow (width, title, action, false, UIGameWindow.LastShowWindow);
	}
	
	public static void ShowWindow(float width, string title, System.Action action, bool hide, UIGameWindow parent)
	{
		AOCApplication.Singleton.mMessageBox.ErrorCode = title;
		AOCApplication.Singleton.mMessageBox.Width = width;
		AOCApplication.Singleton.mMessageBox.Action = action;
		// With no parent, or when the box would be its own parent, it opens as a dialog.
		if (parent == null || parent == AOCApplication.Singleton.mMessageBox)
		{
			AOCApplication.Singleton.mMessageBox.ShowDialogWindow();
		} else {
			AOCApplication.Singleton.mMessageBox.ShowAsChildWindow(hide, parent);
		}
	}
}
