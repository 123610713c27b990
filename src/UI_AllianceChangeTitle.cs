/*
 * Shows a dialog for choosing one alliance member's title with two checkboxes: Knight stands for
 * title 1 and Squrie for title 0. The Member setter writes the checkboxes, so it must run after
 * OnCreate, and OnShowEffectPlayOver applies the member's title again. OK reads the checkboxes
 * into CurrentTitle and closes without a request if nothing changed. Otherwise it sends
 * ChangeAllianceTitle and, on success, hides the window and raises OnChanged with the submitted
 * title. OnClose is raised on every hide.
 */
using System;
using UnityEngine;

/// <summary>
/// 设置联盟成员头衔
/// </summary>
public class UI_AllianceChangeTitle : UIGameWindow
{
	private UICheckbox Knight,Squrie;
	private UIImageButton Ok;
	private JsonSyn.AllianceMemberListResult.AllianceMember _Member;

	/// <summary>
	/// Copy of the title that was sent, reported through OnChanged when the reply arrives.
	/// </summary>
	private int WTitle;

	public event EventHandler<ChangedTitleArgs> OnChanged;

	public event System.EventHandler OnClose;

	public override void OnCreate()
	{
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;
		AddChildComponentMouseClick("Close",delegate(object s, UIMouseClick.ClickArgs e)
		                                      {
		                                      	HideWindow();
		                                      });
		
		AddChildComponentMouseClick("OK",delegate(object s, UIMouseClick.ClickArgs e)
		{
			// If neither box is checked, CurrentTitle keeps its previous value, which starts at 0.
			if (Knight.isChecked) CurrentTitle = 1;
			if (Squrie.isChecked) CurrentTitle = 0;

			// An unchanged title just closes the dialog without any server call.
			if(CurrentTitle==Member.Title)
			{
				HideWindow();
				return;
			}

			WTitle = CurrentTitle;
			 
			// The OK button stays hidden until the request completes, which blocks repeat submits.
			Ok.gameObject.SetActiveRecursively(false);

			SessionMessage.GSRequester requester=new SessionMessage.GSRequester("ChangeAllianceTitle",GameData.GameLogic.CurrentTerritory.Session);

			// The alliance ID comes from the local player's own data, not from Member.
			requester.Paramater.AddParam("allianceID",GameData.GameLogic.CurrentTerritory.mProtagonist.mData.AllianceID.ToString())
				.AddParam("memberID",Member.PlayerID.ToString())
				.AddParam("title",CurrentTitle.ToString());
			requester.Completed+=delegate(object rsender, SessionMessage.RequestCompletedArgs re)
			{
				// Re-shown on both outcomes; on failure the dialog stays open so the player can
				// try again.
				Ok.gameObject.SetActiveRecursively(true);
				if(re.Success)
				{
					HideWindow();
					if(OnChanged!=null)
					{
						OnChanged(this, new ChangedTitleArgs(){Title = WTitle});
					}
				}
			};
			requester.Request();
		});
		
		// These are assigned after the click handlers are registered; the handlers only read them
		// when clicked.
		Knight = GetChildComponent<UICheckbox>("Knight");
		Squrie = GetChildComponent<UICheckbox>("Squrie");
		Ok = GetChildComponent<UIImageButton>("OK");
	}

	public override void OnShowEffectPlayOver()
	{
		base.OnShowEffectPlayOver();
		if(Member!=null)
		{
			setTitle(Member.Title);
		}
	}

	public int CurrentTitle { get; set; }

	/// <summary>
	/// 玩家头衔
	/// </summary>
	public JsonSyn.AllianceMemberListResult.AllianceMember Member
	{
		get { return _Member; }
		set
		{
			_Member = value;
			// Needs a non-null value and the checkboxes already looked up in OnCreate.
			setTitle(_Member.Title);
		}
	}


	#region 显示和隐藏

	public override void OnShow()
	{
		base.OnShow();
		UpdateLanguage();
	}
	
	private void setTitle(int title)
	{
		// A title other than 0 or 1, for example 2, leaves both boxes unchecked.
		Knight.isChecked = title == 1;
		Squrie.isChecked = title == 0;

		SetChecked(Knight);
		SetChecked(Squrie);
	}


	/// <summary>
	/// 语言版本更新
	/// </summary>
	public override void UpdateLanguage()
	{
		base.UpdateLanguage();

		var label = Knight.gameObject.transform.FindChild<UILabel>("Label");
		var label1 = Squrie.gameObject.transform.FindChild<UILabel>("Label");

		label.text = GameData.Language["UI_ALLIANCE_Check_Knight"];
		label1.text = GameData.Language["UI_ALLIANCE_Check_Squire"];
	}

	void SetChecked(UICheckbox checkbox)
	{
		UISprite sprite = checkbox.gameObject.transform.FindChild<UISprite>("Checkmark");
		// The checkmark sprite is made fully visible when checked and fully transparent otherwise.
		var al = checkbox.isChecked ? 1 : 0;
		sprite.Alpha(al);
	}

	public override void OnHide()
	{
		base.OnHide();
		if (OnClose != null)
		{
			OnClose(this, new EventArgs());
		}
	}
	#endregion


	public class ChangedTitleArgs : EventArgs
	{
		public int Title { get; set; }
	}
}
