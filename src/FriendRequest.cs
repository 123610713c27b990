/*
 * Polls the user state for pending friend requests, caches new ones, and shows them one at a time
 * in an accept or reject window. alreadyUse holds the IDs of requests whose window is open or
 * whose answer is still pending. A refresh during that time cannot queue them again, and each ID
 * is dropped once the server replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FriendRequest : MonoBehaviour
{
	private List<Network.WSRFriendRequestList.WSRFriendRequestItem> request = new List<Network.WSRFriendRequestList.WSRFriendRequestItem>();

	private List<int> alreadyUse = new List<int>();

	public void UpdateRequestList(Action<int> action)
	{
		GameData.GameLogic.mUser.mSession.GetUserState(delegate(bool success, int request, int reponse)
		{
			if (!success)
			{
				return;
			}
			// request and reponse are counts from the user state: a positive request count fetches
			// the request list, and a positive response count refreshes the friend list.
			if (request > 0)
			{
				this.getFriendRequestList(action);
			}
			if (reponse > 0)
			{
				GameData.GameLogic.mUser.GetFriendList();
			}
		});
	}

	private void getFriendRequestList(Action<int> action)
	{
		GameData.GameLogic.mUser.mSession.GetFriendRequestList(delegate(Network.WSRFriendRequestList list)
		{
			foreach (Network.WSRFriendRequestList.WSRFriendRequestItem current in list.players)
			{
				Network.WSRFriendRequestList.WSRFriendRequestItem i = current;
				// Skips players already shown or already queued, so repeated polls do not
				// duplicate entries.
				if (!this.alreadyUse.Contains(i.playerID))
				{
					if (this.request.Find((Network.WSRFriendRequestList.WSRFriendRequestItem x) => x.playerID == i.playerID) == null)
					{
						this.request.Add(i);
					}
				}
			}
			// Reports the queue length after the merge.
			action.Invoke(this.request.Count);
		});
	}

	public int UpdateUI()
	{
		if (this.request.Count == 0)
		{
			return 0;
		}
		UI_AddFriendRequest uI_AddFriendRequest = UIWindowManager.Singleton.GetUIWindow<UI_AddFriendRequest>();
		// While a request window is open, nothing new is shown and the queue length is returned
		// unchanged.
		if (uI_AddFriendRequest != null)
		{
			return this.request.Count;
		}
		// The OK and CANCEL callbacks capture requestPlayerID, because they run after the entry
		// has left the queue below.
		int requestPlayerID = this.request[0].playerID;
		this.alreadyUse.Add(requestPlayerID);
		uI_AddFriendRequest = UIWindowManager.Singleton.CreateWindow<UI_AddFriendRequest>();
		uI_AddFriendRequest.Title = GameData.Language["TEXTID_AddFriendRequest"];
		uI_AddFriendRequest.Content = string.Format(GameData.Language["TEXTID_AddFriendRequestContent"], this.request[0].name, this.request[0].message);
		uI_AddFriendRequest.Image = "Avatar_" + this.request[0].image;
		uI_AddFriendRequest.OK = delegate
		{
			GameData.GameLogic.mUser.mSession.AcceptFriendRequest(requestPlayerID, delegate(bool success)
			{
				this.alreadyUse.Remove(requestPlayerID);
				if (success)
				{
					GameData.GameLogic.mUser.GetFriendList();
				}
				else
				{
					Debug.LogWarning(string.Format("AcceptFriendRequest error PlayerID={0},Request={1}", GameData.GameLogic.mUser.mPlayer, requestPlayerID));
				}
				// The message to the requester is sent whether or not accepting succeeded.
				GameData.GameLogic.mUser.mSession.ComposeMessage(requestPlayerID, string.Format(GameData.Language["TEXT_AccpetFriendRequest_Subject"], GameData.GameLogic.mUser.mUserName), string.Format(GameData.Language["TEXT_AccpetFriendRequest_Content"], GameData.GameLogic.mUser.mUserName));
			});
		};
		uI_AddFriendRequest.CANCEL = delegate
		{
			GameData.GameLogic.mUser.mSession.RejectFriendRequest(requestPlayerID, delegate(bool success)
			{
				this.alreadyUse.Remove(requestPlayerID);
				if (success)
				{
					GameData.GameLogic.mUser.GetFriendList();
				}
				else
				{
					Debug.LogWarning(string.Format("RejectFriendRequest error PlayerID={0},Request={1}", GameData.GameLogic.mUser.mPlayer, requestPlayerID));
				}
			});
		};
		// The shown request leaves the queue, so the returned count is what still waits.
		this.request.RemoveAt(0);
		uI_AddFriendRequest.ShowWindow();
		return this.request.Count;
	}
}
