/*
 * Tracks one building's construction or upgrade timer against server time, plays periodic progress
 * effects on the building's scene object, and reports completion to the server. Procedure is
 * polled: it moves the status from START to COMPLETE once progress reaches 1, then resends the
 * completion once after five seconds. End removes the upgrade frame, shows the finish effect and
 * notifies the owner. Process drives the effects and does nothing without both a union and a
 * surface.
 */
using System;
using UnityEngine;

public class BuildingUpgrading
{
	/// <summary>
	/// The status values are START, 0 by default, then COMPLETE 1 and END 2.
	/// </summary>
	public static int BUILDINGUPGRADING_START;

	public static int BUILDINGUPGRADING_COMPLETE = 1;

	public static int BUILDINGUPGRADING_END = 2;

	public BuildingUnion mUnion;

	public Data_BuildingUpgrading mData;

	public int mStatus;

	/// <summary>
	/// Holds the server elapsed time of the last completion send, which starts the five second
	/// resend wait.
	/// </summary>
	public float mRecord;

	public int mRetryCount;

	public int mEffectEndNum;

	public float mEffectDurationTime;

	/// <summary>
	/// Re-armed in each effect cycle, so the progress effect fires once per cycle and not on every
	/// frame of that cycle's first second.
	/// </summary>
	public bool mIsPlayOnce = true;

	public bool mIsEnter = true;

	public BuildingUpgrading(BuildingUnion union, Data_BuildingUpgrading data)
	{
		this.mUnion = union;
		// Registers on the union so that BeUpgrading returns true.
		this.mUnion.SetUpgrading(this);
		this.mData = data;
		this.mStatus = BuildingUpgrading.BUILDINGUPGRADING_START;
		this.mEffectEndNum = 0;
	}

	public void Complete(BrowseSession session)
	{
		this.mStatus = BuildingUpgrading.BUILDINGUPGRADING_COMPLETE;
		this.mRecord = SafeTime.ServerElapseTime;
		Debug.Log("send RPC_C2GS_BuildingUpgradeCompleted:" + this.mUnion.mData.ID);
		// Only the owning player sends the completion RPC; for anyone else, only the status and
		// the time record change.
		if (this.mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
		{
			session.RPC_C2GS_BuildingUpgradeCompleted(this.mUnion.mData.ID, this.mUnion.mData.Level);
			Debug.Log(string.Concat(new object[]
			{
				" BuildingID : ",
				this.mUnion.mData.ID,
				" Owner: ",
				this.mUnion.mData.Owner,
				" BuildingType: ",
				this.mUnion.mData.Type,
				" Level: ",
				this.mUnion.mData.Level
			}));
		}
	}

	public void Process()
	{
		if (this.mUnion == null)
		{
			return;
		}
		if (this.mUnion.mSurface == null)
		{
			return;
		}
		float num = (float)(TerritoryTime.GetServerTime() - this.mData.BeginTime).TotalSeconds;
		if (this.mUnion.mData.Level >= 1)
		{
			if (null == this.mUnion.mSurface.mUpgradingEffect)
			{
				this.mUnion.mSurface.CreateEffect(Enum_BuildingEffect.UpgradingBegin);
			}
			// Upgrades cycle every 6 seconds and first construction every 9. At 12.4 s elapsed,
			// 12.4 % 6 = 0.4, so the effect plays; at 13.2 s the remainder is 1.2 and the flag
			// re-arms.
			if (num % 6f <= 1f)
			{
				if (this.mIsPlayOnce)
				{
					this.mUnion.mSurface.CreateEffect(Enum_BuildingEffect.UpgradingProcess);
					this.mIsPlayOnce = false;
				}
			}
			else
			{
				this.mIsPlayOnce = true;
			}
		}
		else if (num % 9f <= 1f)
		{
			if (this.mIsPlayOnce)
			{
				this.mUnion.mSurface.CreateEffect(Enum_BuildingEffect.BuildingProcess);
				this.mIsPlayOnce = false;
			}
		}
		else
		{
			this.mIsPlayOnce = true;
		}
	}

	public void End()
	{
		this.Remove(true);
		this.mStatus = BuildingUpgrading.BUILDINGUPGRADING_END;
		string name = Enum.GetName(typeof(BuildingType), this.mUnion.mData.Type);
		if (this.mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer)
		{
			if (this.mUnion.mData.Level == 0)
			{
				GameData.Instance.ShowNotifyText("Your [" + name + "] construction has completed");
			}
			else if (this.mUnion.mData.Level > 0)
			{
				// Level is still the level before the upgrade here, so the message shows Level +
				// 1.
				GameData.Instance.ShowNotifyText("Your [" + name + "] has been upgraded to Lv" + (this.mUnion.mData.Level + 1));
			}
		}
	}

	public float GetLeftTime()
	{
		if (this.mData == null)
		{
			return 0f;
		}
		float num = (float)(TerritoryTime.GetServerTime() - this.mData.BeginTime).TotalSeconds;
		float num2 = this.mData.Duration - num;
		if (num2 < 0f)
		{
			num2 = 0f;
		}
		return num2;
	}

	public float GetLeftTime1()
	{
		if (this.mData == null)
		{
			return 0f;
		}
		float num = (float)(TerritoryTime.GetServerTime() - this.mData.BeginTime).TotalSeconds;
		float num2 = this.mData.Duration - num;
		if (num2 < 0f)
		{
			num2 = 0f;
		}
		return num2;
	}

	public float GetProgress()
	{
		// A missing record or a duration under one second counts as finished. Otherwise, 15 s into
		// a 60 s duration gives 0.25, and the result is capped at 1.
		if (this.mData == null || this.mData.Duration < 1f)
		{
			return 1f;
		}
		float num = (float)(TerritoryTime.GetServerTime() - this.mData.BeginTime).TotalSeconds;
		if (num > this.mData.Duration)
		{
			return 1f;
		}
		return num / this.mData.Duration;
	}

	public void Procedure(BrowseSession session)
	{
		if (this.mStatus == BuildingUpgrading.BUILDINGUPGRADING_START)
		{
			float progress = this.GetProgress();
			if (progress >= 1f)
			{
				this.mRetryCount = 0;
				this.Complete(session);
			}
		}
		else if (this.mStatus == BuildingUpgrading.BUILDINGUPGRADING_COMPLETE)
		{
			// Allows a single resend: five seconds after the first send, Complete runs again and
			// mRetryCount becomes 1, which blocks further resends.
			if (SafeTime.ServerElapseTime > this.mRecord + 5f && this.mRetryCount < 1)
			{
				this.mRetryCount++;
				this.Complete(session);
			}
		}
	}

	public void Remove(bool showCompleteEffect)
	{
		if (this.mUnion == null)
		{
			return;
		}
		if (this.mUnion.mSurface == null)
		{
			return;
		}
		this.mUnion.mSurface.RemoveUpgradeFrame();
		if (!showCompleteEffect)
		{
			return;
		}
		// Level 1 or higher means an upgrade and level 0 a new construction, which decides the
		// finish effect.
		if (this.mUnion.mData.Level >= 1)
		{
			this.mUnion.mSurface.CreateEffect(Enum_BuildingEffect.UpgradingComplete);
		}
		else
		{
			this.mUnion.mSurface.CreateEffect(Enum_BuildingEffect.BuildingComplete);
		}
	}
}
