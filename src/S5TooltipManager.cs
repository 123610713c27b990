/*
 * Keeps a singleton that creates one tooltip window when it is constructed. ShowTooltips fills in
 * the text and places the window next to a UI object's screen rectangle; HideTooltips hides it.
 */
using UnityEngine;
using System;

public class S5TooltipManager
{
	UIWindow mToolTipWnd;
	
	UILabel mTipContent;
	
	public S5TooltipManager ()
	{
		// A second construction throws, so Init runs only for the first instance.
		if (Singleton == null) {
			Singleton = this;
			Init();
		} else {
			throw new System.Exception ();
		}
	}
	
	public static S5TooltipManager Singleton {
		get ;
		private set ;
	}
	
	public void Init() {
		
		mToolTipWnd = UIWindowManager.Singleton.CreateNGUIWindow(
			"Tip_UIToolTip", UIWindowManager.Anchor.TopLeft);
		
		UIWindowManager.Singleton.CreatePrefab(mToolTipWnd);
		
		mTipContent = mToolTipWnd.mUIObject.transform.FindChild("ToolTip").GetComponent<UILabel>();
	}
	
	public void ShowTooltips(string tooltipsContent, Transform objTrans)
	{
		Rect objRect = UIToolkits.GetUIObjectScreenRect(objTrans);
		
		mTipContent.text = tooltipsContent;
		
		// Offsets the tooltip 30 units in y from the rect origin, so y 200 becomes 170.
		mToolTipWnd.SetPosition(new Vector2(objRect.x, objRect.y - 30));
		
		mToolTipWnd.ShowWindow();
	}
	
	public void HideTooltips()
	{
		mToolTipWnd.HideWindow();
	}
	
}
