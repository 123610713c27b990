/*
 * Loading window with a text label and an optional full-screen background, whose visibility is
 * read from ShowWindowBK on each show.
 */
using UnityEngine;

public class UI_Loading : UIWindowNGUI
{
	public UI_Loading() : base()
	{
	}

    /// <summary>
    /// Must be set before ShowWindow to take effect, because it is applied only in OnShow.
    /// </summary>
    public bool ShowWindowBK { get; set; }

    UILabel Label;

    UISlicedSprite windows_bk;

    BoxCollider boxCollider;

    public override void OnCreate()
    {
        mNGUIPanel.transform.ChangePositionZ(-200);
        base.OnCreate();

        Label = this.GetChildComponent<UILabel>("Label");
        windows_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("windows_bk");
        boxCollider = windows_bk.GetComponent<BoxCollider>();
    }

    public override void OnShow()
    {
        base.OnShow();

        windows_bk.gameObject.active = ShowWindowBK;
        // Scaled to 100 units past the screen size on each show, so it covers the display at the
        // current resolution.
        windows_bk.transform.localScale = new Vector3(Screen.width + 100, Screen.height + 100, 1);
        boxCollider.center = new Vector3(0, 0, -500);
    }

    public string Text
    {
        get
        {
            return Label.text;
        }

        set
        {
            Label.text = value;
        }
    }
}
