/*
 * A two-button confirm box. The static ShowWindow overloads fill the shared AOCApplication
 * instance with title, content, OK and cancel callbacks and a context object, show it, and then
 * set whether cancel is visible. On show, the background height and the button row follow the
 * content label's height. Each button hides the box and runs its callback at most once with the
 * stored context.
 */
using UnityEngine;



public class UI_MessageBox2 : UIGameWindow
{
	protected UILabel lbl_title;
	protected UILabel lbl_content;
	
	protected UISlicedSprite windows_bk;
	
	protected UIImageButton Image_Button_ok;
	protected UIImageButton Image_Button_cancel;
	
	protected Transform button;
	
	protected readonly float mFontToTop = 60f;
	protected readonly float mFontToButton = 40f;
	protected readonly float mFontToBottom = 80f;

	public UI_MessageBox2()
	{
	}
	
	public override void OnCreate()
	{
		// Z is set to -420 on creation and again after the show effect ends, so the box ends at
		// that depth whatever position the effect left.
		mNGUIPanel.transform.ChangePositionZ(-420);
		base.OnCreate();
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
	}
	
	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		mNGUIPanel.transform.ChangePositionZ(-420);
	}

	public string Title
	{
		get
		{
			return lbl_title.text;
		}
		set
		{
			lbl_title.text = value;
		}
	}

	public string Content
	{
		get
		{
			return lbl_content.text;
		}
		set
		{
			lbl_content.text = value;
		}
	}

	public System.Action<object> OK { get; set; }
	public System.Action<object> CANCEL { get; set; }
	public object Context { get; set; }

	/// <summary>
	/// With cancel shown, OK moves to x = -80 beside it; otherwise OK is centred at 0 and cancel is
	/// deactivated.
	/// </summary>
	public bool ShowCancel
	{
		set
		{
			if (value)
			{
				Image_Button_ok.transform.LocalPositionX(-80);
			}
			else
			{
				Image_Button_ok.transform.LocalPositionX(0);
			}
			
			Image_Button_cancel.gameObject.SetActiveRecursively(value);
		}
	}
	
	/// <summary>
	/// Initialize ui form
	/// </summary>
	protected void Init_UI_Form()
	{		
		lbl_title = GetChildComponent<UILabel>("lbl_title");

		lbl_content = GetChildComponent<UILabel>("lbl_content");

		windows_bk = GetChildComponent<UISlicedSprite>("windows_bk");
		
		Image_Button_ok = GetChildComponent<UIImageButton>("Image_Button_ok");

		Image_Button_cancel = GetChildComponent<UIImageButton>("Image_Button_cancel");

		button = UIToolkits.FindChild(mUIObject.transform, "button");
		
		AddChildComponentMouseClick("Image_Button_ok", OnOk);
		AddChildComponentMouseClick("Image_Button_cancel", OnCancel);
	}
	
	protected void Init_UI_Data()
	{
		// Only the background's Y scale changes: height = 60 + content height + 80, and the button
		// row drops 60 + content height + 40 below the background. Content height 40 gives a
		// background 180 tall and buttons 140 down.
		float messageHeight = lbl_content.gameObject.transform.localScale.x * lbl_content.relativeSize.y;
		
		float windowsHeight = mFontToTop + messageHeight + mFontToBottom;

		Vector3 bkSize = windows_bk.transform.localScale;
		bkSize.y = windowsHeight;
		windows_bk.transform.localScale = bkSize;
		
		Vector3 pos = windows_bk.transform.localPosition;
		
		pos.y -= mFontToTop + messageHeight + mFontToButton;

		button.transform.localPosition = pos;
	}

	public override void OnHideEffectPlayOver()
	{
		base.OnHideEffectPlayOver();
	}

	/// <summary>
	/// Ok button
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	protected void OnOk(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();

		if (OK != null)
		{
			// The callback is cleared before it runs, so a repeat click cannot run it twice, and a
			// callback that reopens the box keeps the new OK it sets. CANCEL is left unchanged.
			var proc = OK; OK = null;
			proc(Context);
		}
	}
	
	/// <summary>
	/// Cancel button
	/// </summary>
	/// <param name="s"></param>
	/// <param name="e"></param>
	protected void OnCancel(object obj, UIMouseClick.ClickArgs args)
	{
		HideWindow();

		if (CANCEL != null)
		{
			var proc = CANCEL; CANCEL = null;
			proc(Context);
		}
	}
	
	/// <summary>
	/// Fills the fields only; it does not show the box.
	/// </summary>
	[System.Obsolete("Use static")]
	public void ShowMesageBox(string title, string content, System.Action<object> ok, System.Action<object> cancel)
	{
		Context = null;
		Title = title;
		Content = content;
		OK = ok;
		CANCEL = cancel;
	}
	
	public static void ShowWindow(string title, string content, System.Action<object> ok, System.Action<object> cancel, object context, bool value)
	{
		UI_MessageBox2 form = AOCApplication.Singleton.mMessageBox2;
		form.Context = context;
		form.Title = title;
		form.Content = content;
		form.OK = ok;
		form.CANCEL = cancel;
		// Opens as a child when another window was shown last, otherwise as a plain window;
		// ShowCancel is applied after showing.
		if ((UIGameWindow.LastShowWindow != null && UIGameWindow.LastShowWindow != form)) {
			form.ShowAsChildWindow(false);
		} else {
			form.ShowWindow();
		}
		form.ShowCancel = value;
	}

	//为按钮添加,调用了一个gui弹窗，此弹窗自带有了一个OK按钮，设置一个响应该按钮的回调函数用此接口
	public static void ShowWindow(string title, string content, System.Action<object>  ok)
	{
		// A null argument binds to the cancel-callback overload rather than the bool one, so this
		// form still shows a cancel button, which only hides the box.
		ShowWindow (title, content, ok, null);
	}

	public static void ShowWindow(string title ,string content , System.Action<object> ok, bool showCancel) 
	{
		ShowWindow (title, content, ok, null, null, showCancel);
	}

	public static void ShowWindow(string title, string content, System.Action<object>  ok, System.Action<object> cancel)
	{
		ShowWindow(title ,content, ok, cancel, null, true);
	}
	
	public static void ShowWindow(string title, string content, System.Action<object>  ok, System.Action<object> cancel, object context)
	{
		ShowWindow(title ,content, ok, cancel, context, true);
	}
}
