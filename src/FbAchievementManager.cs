/*
 * Builds feed posts for building upgrades and completed quests from templates in GameData. The
 * posts go to the hosting web page through Application.ExternalCall with the postFeed function.
 * Bracketed placeholders in each template's text are filled through ReplaceCommands, and only the
 * first matching template is posted per event. The instance is a lazily created singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FbAchievementManager
{
	public class ReplaceCommand
	{
		public enum ReplaceType
		{
			BuildingName,
			BuildingLevel,
			TabletName,
			Quantity,
			PlayerName
		}

		public FbAchievementManager.ReplaceCommand.ReplaceType Type
		{
			get;
			set;
		}

		public string Command
		{
			get;
			set;
		}
	}

	private static FbAchievementManager _Singleton;

	public static FbAchievementManager Singleton
	{
		get
		{
			// The constructor stores itself in _Singleton, so the new object needs no assignment
			// here.
			if (FbAchievementManager._Singleton == null)
			{
				new FbAchievementManager();
			}
			return FbAchievementManager._Singleton;
		}
		private set
		{
			FbAchievementManager._Singleton = value;
		}
	}

	public List<FbAchievementManager.ReplaceCommand> ReplaceCommands
	{
		get;
		private set;
	}

	public FbAchievementManager()
	{
		// A second construction throws, so other code should reach the instance through Singleton.
		if (FbAchievementManager._Singleton == null)
		{
			FbAchievementManager._Singleton = this;
			// Each entry pairs a placeholder token with the kind of value that replaces it.
			List<FbAchievementManager.ReplaceCommand> list = new List<FbAchievementManager.ReplaceCommand>();
			list.Add(new FbAchievementManager.ReplaceCommand
			{
				Type = FbAchievementManager.ReplaceCommand.ReplaceType.BuildingLevel,
				Command = "[BuildingLevel]"
			});
			list.Add(new FbAchievementManager.ReplaceCommand
			{
				Type = FbAchievementManager.ReplaceCommand.ReplaceType.BuildingName,
				Command = "[BuildingName]"
			});
			list.Add(new FbAchievementManager.ReplaceCommand
			{
				Type = FbAchievementManager.ReplaceCommand.ReplaceType.TabletName,
				Command = "[TabletName]"
			});
			list.Add(new FbAchievementManager.ReplaceCommand
			{
				Type = FbAchievementManager.ReplaceCommand.ReplaceType.Quantity,
				Command = "[Quantity]"
			});
			this.ReplaceCommands = list;
		}
		else
		{
			throw new Exception("Singleton is exists!");
		}
	}

	public void AchBuildingUpgrade(Data_Building buildingData)
	{
		List<FbBuildingUpgradeInfo> mFbBuList = GameData.Instance.mFbBuList;
		foreach (FbBuildingUpgradeInfo current in mFbBuList)
		{
			// A template matches when its buildingType string equals the type's enum name and its
			// level equals the record's Level.
			if (!(current.buildingType != buildingData.Type.ToString()))
			{
				if (current.buildingLevel == buildingData.Level)
				{
					string text = current.text;
					// [BuildingName] and [BuildingLevel] become the type name and level, and
					// [TabletName] and [Quantity] take the reward name and item count.
					foreach (FbAchievementManager.ReplaceCommand current2 in this.ReplaceCommands)
					{
						switch (current2.Type)
						{
						case FbAchievementManager.ReplaceCommand.ReplaceType.BuildingName:
							text = text.Replace(current2.Command, buildingData.Type.ToString());
							break;
						case FbAchievementManager.ReplaceCommand.ReplaceType.BuildingLevel:
							text = text.Replace(current2.Command, buildingData.Level.ToString());
							break;
						case FbAchievementManager.ReplaceCommand.ReplaceType.TabletName:
							text = text.Replace(current2.Command, current.rewardName);
							break;
						case FbAchievementManager.ReplaceCommand.ReplaceType.Quantity:
							text = text.Replace(current2.Command, current.itemQuantity.ToString());
							break;
						}
					}
					// Passes id, title, filled text and icon to the page function, in that order.
					Application.ExternalCall("postFeed", new object[]
					{
						current.id,
						current.title,
						text,
						current.icon
					});
					// Stops after the first match, so one upgrade posts at most once.
					break;
				}
			}
		}
	}

	public void AchQuestComplete(Data_Quest quest)
	{
		List<FbQuestCompleteInfo> mFbQcList = GameData.Instance.mFbQcList;
		foreach (FbQuestCompleteInfo current in mFbQcList)
		{
			// Quest templates match on the quest's nameKey and fill only the reward placeholders.
			if (!(current.questID != quest.nameKey))
			{
				string text = current.text;
				foreach (FbAchievementManager.ReplaceCommand current2 in this.ReplaceCommands)
				{
					switch (current2.Type)
					{
					case FbAchievementManager.ReplaceCommand.ReplaceType.TabletName:
						text = text.Replace(current2.Command, current.rewardName);
						break;
					case FbAchievementManager.ReplaceCommand.ReplaceType.Quantity:
						text = text.Replace(current2.Command, current.itemQuantity.ToString());
						break;
					}
				}
				Application.ExternalCall("postFeed", new object[]
				{
					current.id,
					current.title,
					text,
					current.icon
				});
				break;
			}
		}
	}
}
