/*
 * Chat window. Every override only calls the base UIGameWindow, and ChatTable keeps its rows as
 * ChatItem entries.
 */
using UnityEngine;

public class UI_ChatWindows : UIGameWindow 
{


	public UITableItemManager<ChatItem> ChatTable = new UITableItemManager<ChatItem>();

	public override void OnCreate ()
	{
		base.OnCreate ();
	}

	public override void OnShowEffectPlayOver ()
	{
		base.OnShowEffectPlayOver ();
	}

	public override void OnShow ()
	{
		base.OnShow ();
	}

	#region ChatItem
	/// <summary>
	/// ChatItem is one table row, and its creation only goes through the base UITableItem.
	/// </summary>
	public class ChatItem : UITableItem
	{
		public	ChatItem()
		{
		}
		
		public override void OnCreate(Transform trans)
		{
			base.OnCreate(trans);
		}
		
	}
	#endregion
}
