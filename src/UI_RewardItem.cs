using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_RewardItem : UIGameWindow
{
	private UITable Table;
	private GameObject Item;
	
	public override void OnCreate()
	{
		base.OnCreate();

        // In small-memory mode this window is destroyed after it is hidden.
        this.DeleteAfterHideInSmallMemMode = true;
		Table = mUIObject.transform.FindChild<UITable>("Table");
		Item = Table.gameObject.transform.FindChild("Item").gameObject;

		this.AddChildComponentMouseClick("OK", delegate(System.Object sender, UIMouseClick.ClickArgs e)
		{
			this.HideWindow();
		});
		this.AddChildComponentMouseClick("Close", delegate(System.Object sender, UIMouseClick.ClickArgs e)
		{
			this.HideWindow();
		});
		
		// Moves the template out of the table and hides it so that it is not wiped by the clearing
		// loop in SetData, and so that it is not laid out by the table.
		Item.transform.parent = mUIObject.transform;
		Item.SetActiveRecursively(false);
	}

	public override void OnShow()
	{
		base.OnShow();
		// ShowWindow turns on the whole window, the template too, so it is hidden again.
		Item.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// data has the form "id=count&amp;id=count". An entry without '=' or with a non-numeric count
	/// throws an exception.
	/// </summary>
	public void SetData(string data)
	{
		List<UI_RewardItemItem> lst = new List<UI_RewardItemItem>();
		
		string[] kvs = data.Split('&');
		foreach(string s in kvs)
		{
			string[] kv = s.Split('=');
			lst.Add(new UI_RewardItemItem(){ Count = Convert.ToInt32(kv[1]), Key = kv[0] });
		}
		
		List<GameObject> lstGameObject = new List<GameObject>();
		// Children are collected first and then destroyed. Destroy is deferred, so the old items
		// are detached from the table before they are destroyed.
		for(int i = 0 ; i < Table.gameObject.transform.GetChildCount() ; ++i)
		{
			lstGameObject.Add(Table.gameObject.transform.GetChild(i).gameObject);
		}
		
		foreach(GameObject go in lstGameObject)
		{
			go.transform.parent = null;
			GameObject.Destroy(go);
		}
		
		if(lst.Count > 0)
		{
			foreach(UI_RewardItemItem item in lst)
			{
				GameObject go = CreateItem(item.Key, item.Count);
				go.transform.parent = Table.gameObject.transform;
			}
			
			this.Table.repositionNow = true;
		}
	}
	
	GameObject CreateItem(string key, int count)
	{
		// The key must be a numeric item id; it is mapped to an item key to look up the icon
		// sprite name.
		int itemid = Convert.ToInt32(key);
		string itemkey = GameData.GameLogic.mUser.mSession.GetItemKey(itemid);
		
		GameObject newgo = (GameObject)GameObject.Instantiate(Item);
		newgo.SetActiveRecursively(true);
		string iconspr = GameData.Language[string.Format("ITEM_LANGUAGE_ICON_{0}", itemkey)];
		UISprite icon = newgo.transform.FindChild<UISprite>("Icon");
		UILabel lb = newgo.transform.FindChild<UILabel>("Label");
		icon.spriteName = iconspr;
		lb.text = string.Format("x{0}", count.ToString());
		
		return newgo;
	}

	private class UI_RewardItemItem
	{
		public int Count { set; get; }
		public string Key { set; get; }
	}
}
