/*
 * Lets the player pick another alliance member to take over the lord role. Setting AllianceID
 * clears the table and requests the member list from the server. On success it fills the table
 * with one row per member except the local player, each cloned from a hidden template row.
 * Clicking a row's Selected button resets every row's look, marks that row and stores its
 * PlayerID. OK sends AllianceChangeLord with that ID, and nothing is sent while PlayerID is still
 * -1, the value set on each show. When the list holds a single member, the window hides and opens
 * the disband window as a child of the alliance main page, and a disband there also hides that
 * main page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_AllianceChangeLord : UIGameWindow
{
	private UIPanel MemberList;
	private UIPanel SubPanel;
	private UITable Table;

	/// <summary>
	/// Template row found under the table in OnCreate, then moved out of it; CreateItem clones it
	/// for every member row.
	/// </summary>
	private GameObject DataItem;
	/// <summary>
	/// Backing field written only through AllianceID, so every assignment reloads the member list.
	/// </summary>
	private int _allianceID;
	/// <summary>
	/// Taken from the template button's hover and normal sprites; a selected row swaps the two so
	/// it shows the selected look while not hovered.
	/// </summary>
	private string selectedSprite,unselectedSprite;

	public UI_AllianceChangeLord()
	{
	}

	public event System.EventHandler OnClose;

	public override void OnCreate()
	{
		base.OnCreate();
		DeleteAfterHideInSmallMemMode = true;

		MemberList=GetChildComponent<UIPanel>("MemberList");
		SubPanel=MemberList.gameObject.transform.FindChild("SubPanel").GetComponent<UIPanel>();
		Table=SubPanel.gameObject.transform.FindChild("Table").GetComponent<UITable>();

		DataItem = Table.gameObject.transform.FindChild("DataItem").gameObject;

		// Moving the template out of the table, under the window and hidden, keeps ClearTable from
		// destroying it and keeps it out of the list that Table.Reposition lays out.
		DataItem.transform.parent=mNGUIPanel.transform;
		DataItem.SetActiveRecursively(false);


		AddChildComponentMouseClick("Close", delegate(object s, UIMouseClick.ClickArgs e)
		{
			HideWindow();
		});

		AddChildComponentMouseClick("OK", delegate(object s, UIMouseClick.ClickArgs e)
		{
			//发送请求
			SendRequest(); 
			
		});

		// Read from the template before any clone exists, so every row starts from the same pair
		// of sprites.
		UIImageButton btn =DataItem.transform.FindChild("Selected").gameObject.GetComponent<UIImageButton>();
		selectedSprite =btn.hoverSprite;
		unselectedSprite =btn.normalSprite;
	}

	public override void OnShow()
	{
		// Reset before base.OnShow so a selection from an earlier showing cannot be submitted.
		PlayerID = -1;
		base.OnShow();
		// ShowWindow turns on the whole window, the template too, so it is hidden again.
		DataItem.SetActiveRecursively(false);
	}

	public int AllianceID
	{
		get { return _allianceID; }
		set 
		{
			// Assigning, even the same value again, clears the rows and sends a fresh member-list
			// request.
			_allianceID = value; InitData();
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		if (OnClose != null)
		{
			// Raised after every hide, including the hides done by the request callbacks and the
			// single-member case.
			OnClose(this, new EventArgs());
		}
	}

	
	public void InitData()
	{
		// Old rows are removed at once, so they are not shown while the request is pending.
		ClearTable();

		SessionMessage.GSRequester requester = new SessionMessage.GSRequester("AllianceMemberList", GameData.GameLogic.CurrentTerritory.Session);
		requester.Paramater
			.AddParam("AllianceID",string.Format("{0}",AllianceID))
			.AddParam("TerritoryID", string.Format("{0}", GameData.GameLogic.CurrentTerritory.ID));
		requester.Completed += delegate(object sender, SessionMessage.RequestCompletedArgs e)
		{
			if (e.Success)
			{
				var result = org.vxwo.csharp.json.JsonTool.Deserialize<JsonSyn.AllianceMemberListResult>(e.JsonValue);
				// The local player is skipped when rows are built, so with one member who is the
				// local player the table would stay empty.
				if (result.Members.Count==1)//当联盟中只有盟主1人时
				{
					//隐藏窗口
					HideWindow();
					var win=UIWindowManager.Singleton.GetUIWindow<UI_AllianceMainPage>() ;
					if(win!=null)
					{
						// Reuses an existing disband window if there is one, otherwise creates it.
						var w = UIWindowManager.Singleton.GetUIWindow<UI_DisbandAlliance>() ?? UIWindowManager.Singleton.CreateWindow<UI_DisbandAlliance>();
						w.AllianceID = AllianceID;
						w.ShowAsChildWindow(true,win);

						// Removing before adding keeps exactly one subscription per handler even
						// when this path runs again on a reused window.
						w.OnDisband-=HandlePageOnDisband;
						w.OnClose-=CloseDisbandWindow;

						w.OnDisband+=HandlePageOnDisband;
						w.OnClose+=CloseDisbandWindow;

					}
				}
				// Runs on every successful reply, the single-member case included.
				ListData(result);
			}
		};
		requester.Request();
	}

	void CloseDisbandWindow(object sender, EventArgs e)
	{
		
	}

	void HandlePageOnDisband (object sender, EventArgs e)
	{
		// After a disband, the alliance main page is hidden as well, if it is open.
		var win=UIWindowManager.Singleton.GetUIWindow<UI_AllianceMainPage>();
		if(win!=null)
		{
			win.HideWindow();
		}
	}

	/// <summary>
	/// ID of the member chosen as the new lord; -1 means no row has been clicked yet.
	/// </summary>
	private int PlayerID { get; set; }

	/// <summary>
	/// Puts every row back to the unselected look (normal sprite unselected, hover sprite
	/// selected); the click handler then marks only the clicked row.
	/// </summary>
	private void Selected()
	{
		for (var i = 0; i < Table.gameObject.transform.GetChildCount(); i++)
		{
			var obj = Table.gameObject.transform.GetChild(i).gameObject;
			var btn = obj.transform.FindChild("Selected").GetComponent<UIImageButton>();
			var sprite = btn.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
			sprite.spriteName =unselectedSprite;
			btn.normalSprite =unselectedSprite;
			btn.hoverSprite=selectedSprite;
		}
	}

	/// <summary>
	/// 清空DataTable
	/// </summary>
	private void ClearTable()
	{
		// Children are copied to a list first, because reparenting removes them from the table and
		// would shift the indices of a loop over GetChild.
		List<GameObject> list = new List<GameObject>();
		for (var i=0;i<Table.gameObject.transform.GetChildCount();i++)
		{
			list.Add(Table.gameObject.transform.GetChild(i).gameObject);
		}

		foreach (var obj in list)
		{
			// Destroy only takes effect later in the frame, so rows are detached first; otherwise
			// they would still be counted when new rows are added and Reposition lays them out.
			obj.transform.parent = null;
			UnityEngine.Object.Destroy(obj);
		}
	}
	/// <summary>
	/// 创建Item存放数据
	/// </summary>
	private void ListData(JsonSyn.AllianceMemberListResult result)
	{
		ClearTable();

		foreach (var member in result.Members)
		{
			// The local player cannot pick themselves, so their own entry gets no row.
			if (member.PlayerID == GameData.GameLogic.CurrentTerritory.mProtagonist.mData.PlayerID)
			{
				continue;
			}
			CreateItem(member);
		}
		// Called once after all rows are added so the table lays out the full set.
		Table.Reposition();
	}

	/// <summary>
	/// 查找子节点里控件
	/// </summary>
	private T GetInnerChildComponent<T>(string name,Transform trans) where T : Component
	{
		// Searches only the direct children of trans and returns null when no child has that name
		// or it lacks a T.
		GameObject child = GetInnerChild(name,trans);
		if (child != null)
		{
			return child.GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// 查找子节点
	/// </summary>
	private GameObject GetInnerChild(string name,Transform trans)
	{
		for (var i = 0; i < trans.GetChildCount(); i++)
		{
			var child = trans.GetChild(i);
			// The first direct child with a matching name wins; grandchildren are never searched.
			if (child.name == name) return child.gameObject;
		}
		return null;
	}

	//动态创建对象items
	private GameObject CreateItem(JsonSyn.AllianceMemberListResult.AllianceMember member)
	{
		var newItem = (GameObject)UnityEngine.Object.Instantiate(DataItem);
		// The template is inactive, so the clone starts inactive and must be switched on.
		newItem.SetActiveRecursively(true);
		newItem.transform.parent = Table.gameObject.transform;
		
		newItem.transform.localScale = Vector3.one;
		newItem.transform.localPosition = DataItem.transform.position;

		var Donation=GetInnerChildComponent<UILabel>("Donation",newItem.transform);
		var Name=GetInnerChildComponent<UILabel>("Name",newItem.transform);
		var Title=GetInnerChildComponent<UISprite>("Title",newItem.transform);
		var Vp = GetInnerChildComponent<UILabel>("Vp", newItem.transform);

		Donation.text=Global_Func.FormatNumber(member.Donation);
		Name.text=member.Name;
		Vp.text=string.Format("{0}",member.VictoryPointTotal);


		//盟主，骑士，封臣
		switch (member.Title)
		{
			case 2:
				Title.spriteName="lord";
				break;
			case 1:
				Title.spriteName="knight";
				break;
			default:
				// Any other title value, for example 0, hides the title icon on that row.
				Title.gameObject.SetActiveRecursively(false);
				break;
		}

		var selectedButton = GetInnerChildComponent<UIImageButton>("Selected", newItem.transform);
		
		// The member is attached to the returned callback as UserState below and read back from
		// e.UserState when the button is clicked.
		var cb = selectedButton.gameObject.AddChildComponentMouseClick(delegate(object s, UIMouseClick.ClickArgs e)
		{
			Selected();
			var item = s as MonoBehaviour;
			// If the sender is not a MonoBehaviour, the rows are already reset but no new row is
			// marked and PlayerID keeps its old value.
			if (item == null) return;
			
			var sprite = item.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
			sprite.spriteName = selectedSprite;

			var btn=item.GetComponent<UIImageButton>();
			// Mirrors the reset in Selected, so this row shows the selected sprite at rest and the
			// unselected one on hover.
			btn.hoverSprite=unselectedSprite;
			btn.normalSprite=selectedSprite;

			var itemMember = e.UserState as JsonSyn.AllianceMemberListResult.AllianceMember;
			PlayerID = itemMember.PlayerID;
		});
		cb.UserState = member;

		return newItem;
	}

	private void SendRequest()
	{
		// With no row chosen, OK does nothing and the window stays open.
		if (PlayerID == -1)
		{
			return;
		}

		SessionMessage.GSRequester requester=new SessionMessage.GSRequester("AllianceChangeLord",GameData.GameLogic.CurrentTerritory.Session);
		requester.Paramater
			.AddParam("AllianceID",string.Format("{0}",AllianceID))
			.AddParam("LordID",string.Format("{0}",PlayerID));
		requester.Completed+=delegate(object sender, SessionMessage.RequestCompletedArgs e)
		{
			// Success hides this window and the alliance main page; failure hides only this
			// window.
			if(e.Success)
			{
				//隐藏窗口
				HideWindow();
				var win = UIWindowManager.Singleton.GetUIWindow<UI_AllianceMainPage>() ;
				if (win != null)
				{
					win.HideWindow();
				}
			}
			else
			{
				HideWindow();
			}
		};
		requester.Request();
	}
	
}
