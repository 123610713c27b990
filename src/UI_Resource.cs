/*
 * Top-bar window showing five resource amounts, with a detail panel that can be expanded. OnCreate
 * finds each resource's widgets by names built from resourceName and wires clicks that toggle
 * Expand. About once per second, OnUpdate fills the cached int arrays from the protagonist:
 * current amounts, caps, hourly consumption and hourly growth. It then writes those arrays into
 * the labels. Expand drives position and alpha tweens on the panel, and OnCallWhenFinish
 * deactivates the panel after a collapse and swaps the arrow icon.
 */
using UnityEngine;
using System;

/// <summary>
/// 资源领域
/// </summary>
public class UI_Resource : UIGameWindow
{
	/// <summary>
	/// Every per-resource array is sized by this. OnCreate loops over resourceName.Length and
	/// GetIconLocalPosition uses a literal 5, so all three must agree.
	/// </summary>
	private const int ResourceCount = 5;
	UISprite mainBG;
	UISprite expad_icon;

	Transform expad_panel;

	/// <summary>
	/// Time of the last refresh. It starts at 0, so the first refresh happens on the first frame
	/// after Time.time passes 1.
	/// </summary>
	float LastUpTime;

	/// <summary>
	/// Target state of the latest Expand assignment. OnCallWhenFinish reads it to decide whether
	/// the panel is deactivated once the tween ends.
	/// </summary>
	bool visibleToTween = false;

	/// <summary>
	/// This order fixes the index of each resource everywhere: 0 gold, 1 food, 2 wood, 3 ore, 4
	/// gem. That matches ResNum, Grow, Consume, MaxResource and the reward mapping in
	/// PlayIconAnime.
	/// </summary>
	readonly string[] resourceName = new string[] { "gold", "food", "wood", "ore", "gem" };
	UISprite[] ResourceIcon = new UISprite[ResourceCount];
	UISprite[] resourceMaxWarning = new UISprite[ResourceCount];
	UILabel[] resource = new UILabel[ResourceCount];
	UILabel[] resourceGrow = new UILabel[ResourceCount];
	UILabel[] resourceConsume = new UILabel[ResourceCount];
	UILabel[] resourceIncome = new UILabel[ResourceCount];
	UILabel[] resourceMax = new UILabel[ResourceCount];
	UISprite[] resourceMaxIcon = new UISprite[ResourceCount];

	/// <summary>
	/// Red marks consumption and a negative net income; normal marks a net income of zero or more.
	/// </summary>
	private Color red = GlobalStyle.MakeColor(233, 45, 45);
	private Color normal = GlobalStyle.MakeColor(203, 250, 250);

	private int[] ResNum = new int[ResourceCount];
	/// <summary>
	/// Index 0 (gold) is never written and stays 0, so OnUpdate skips the gold cap label and
	/// warning.
	/// </summary>
	private int[] MaxResource = new int[ResourceCount];

	private int[] Consume = new int[ResourceCount];
	private int[] Grow = new int[ResourceCount];

	public override void OnCreate()
	{
		base.OnCreate();
		
		mainBG = GetChildComponent<UISprite>("res_mainBG");
		expad_icon = GetChildComponent<UISprite>("expad_icon");

		expad_panel = mNGUIPanel.transform.FindChild("expad_panel");

		// For "food" this finds "Icon_food", "food_warning" and "food" on the window, and
		// "food_grow", "food_consume", "food_income", "food_limit" and "food_limit_icon" under
		// expad_panel.
		for(int i = 0; i < resourceName.Length; i++)
		{
            ResourceIcon[i] = GetChildComponent<UISprite>("Icon_" + resourceName[i]);
            resourceMaxWarning[i] = GetChildComponent<UISprite>(resourceName[i] + "_warning");

            resource[i] = GetChildComponent<UILabel>(resourceName[i]);
			
			resourceGrow[i] = expad_panel.GetChildComponent<UILabel>(resourceName[i] + "_grow");
            resourceConsume[i] = expad_panel.GetChildComponent<UILabel>(resourceName[i] + "_consume");
			resourceConsume[i].color = red;
            resourceIncome[i] = expad_panel.GetChildComponent<UILabel>(resourceName[i] + "_income");
            resourceMax[i] = expad_panel.GetChildComponent<UILabel>(resourceName[i] + "_limit");
            resourceMaxIcon[i] = expad_panel.GetChildComponent<UISprite>(resourceName[i] + "_limit_icon");
		}

		// 全屏点击关展开
        var box = expad_panel.GetComponent<BoxCollider>();
		// With this center and size, the box spans x from -Screen.width to 0 and y from
		// -Screen.height to 0 in the panel's local space.
		box.size = new Vector3(Screen.width, Screen.height,0);
        box.center = new Vector3(-Screen.width / 2, -Screen.height / 2, box.center.z);
		expad_panel.gameObject.AddChildComponentMousePress(delegate(object o, UIMousePress.ClickArgs b)
		{
			Expand = false;
		});

		mainBG.MouseClick(delegate(System.Object s, UIMouseClick.ClickArgs e)
		{
			Expand = !Expand;
		});
		// The Expand setter returns early unless IsVisible is true, so this only has an effect
		// when the window is already visible.
		Expand = false;
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		// Throttles the refresh: with LastUpTime 10.0, the next refresh runs on the first frame
		// where Time.time exceeds 11.0.
		if (Time.time > LastUpTime + 1)
		{
			LastUpTime = Time.time;
			// If the territory or protagonist is null, Calc returns false and leaves ResNum
			// unchanged. The result is ignored, so the labels keep their previous amounts.
			Calc();
			CalcMaxResource();

			CalcConsume();
			CalcGrow();
			for(int i = 0; i < ResourceCount; i++)
			{
				resource[i].text = Global_Func.FormatNumber(ResNum[i]);//资源树量

				// A char plus a string concatenates, so a Grow of 1200 shows as "+" followed by
				// the formatted number.
				resourceGrow[i].text = '+' + Global_Func.FormatNumber(Grow[i]);

				resourceConsume[i].text = '-' + Global_Func.FormatNumber(Consume[i]);

				// Net hourly income: Grow 500 and Consume 800 shows -300 in red, while Grow 800
				// and Consume 800 shows 0 in normal color.
				resourceIncome[i].text = Global_Func.FormatNumber(Grow[i] - Consume[i]);
				resourceIncome[i].color = ((Grow[i] >= Consume[i]) ? normal : red);

				if(i > 0)	//资源非黄金
				{
					resourceMax[i].text = Global_Func.FormatNumber(MaxResource[i]);
                    // The warning shows once the amount reaches the cap. With cap 1000 and amount
                    // 1000 it is visible. A cap of 0 (no protagonist) also shows it, since ResNum
                    // is never below 0.
                    resourceMaxWarning[i].Visible(MaxResource[i] <= ResNum[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the base property with new, so only calls made through a UI_Resource-typed reference
	/// also collapse the panel.
	/// </summary>
	public new bool Visible
	{
		get
		{
            return base.Visible;
		}
		set
		{
            base.Visible = value;
			Expand = false;
		}
	}

	/// <summary>
	/// Restarts every icon's scale tween from its start; icons that are missing or have no
	/// AocTweenScale are skipped.
	/// </summary>
	public void PlayIconAnime()
	{
		foreach (var icon in ResourceIcon)
		{
			if (null == icon) continue;
			var anime = icon.GetComponent<AocTweenScale>();
			if (null != anime)
			{
				anime.Reset();
				anime.Play(false);
			}
		}
	}

	/// <summary>
	/// Maps each quest reward to its icon by resourceName order. Population uses the tween returned
	/// by the player UI, and any other type leaves anime null so nothing plays.
	/// </summary>
	public void PlayIconAnime(FlyEffectType flyType)
	{
		AocTweenScale anime = null;
		switch (flyType)
		{
			case FlyEffectType.Quest_Reward_Gold:
				anime = ResourceIcon[0].GetComponent<AocTweenScale>();
				break;
			case FlyEffectType.Quest_Reward_Food:
				anime = ResourceIcon[1].GetComponent<AocTweenScale>();
				break;
			case FlyEffectType.Quest_Reward_Wood:
				anime = ResourceIcon[2].GetComponent<AocTweenScale>();
				break;
			case FlyEffectType.Quest_Reward_Ore:
				anime = ResourceIcon[3].GetComponent<AocTweenScale>();
				break;
			case FlyEffectType.Quest_Reward_PreciousStone:
				anime = ResourceIcon[4].GetComponent<AocTweenScale>();
				break;
			case FlyEffectType.Quest_Reward_Population:
				anime = UI_Main.PlayerUI.PlayIconAnime();
				break;
		}
		if (null != anime)
		{
			anime.Reset();
			anime.Play(false);
		}
	}

	public override void OnShowEffectPlayOver()
	{
        base.OnShowEffectPlayOver();
        UIToolkits.ChangePositionZ(mNGUIPanel.transform, 100);
	}
	
	private void PlayParticlesEffect()
	{
	}

	/// <summary>
	/// Returns a new array each call holding the five icons' local positions in resourceName order.
	/// </summary>
	public Vector3[] GetIconLocalPosition()
	{
		Vector3[] vectorList = new Vector3[5];
		for (int i = 0; i < vectorList.Length; ++i)
		{
			vectorList[i] = ResourceIcon[i].transform.localPosition;
		}
		return vectorList;
	}

    public override void OnHide()
    {
        // The Expand setter does nothing unless IsVisible is true.
        Expand = false;
    }

	/// <summary>
	/// 控制资源详情面板的展开
	/// </summary>
	public bool Expand
	{
		get
		{
			// Reads the panel's active flag. That flag stays true during the collapse tween until
			// OnCallWhenFinish turns it off, so Expand reads true while collapsing.
			return expad_panel.gameObject.active;
		}
		set
		{
            if (!IsVisible) return;

            var ui = UIWindowManager.Singleton.GetUIWindow<UI_PlayerInfo>();
            if (ui != null)
            {
                ui.SetKingdomNameVisible(!value);
            }

			var TPos = expad_panel.GetComponent<AocTweenPosition>();
			// Reassigned on every set, so the finish callback always points at OnCallWhenFinish.
			TPos.CallWhenFinished = OnCallWhenFinish;

			// The panel is activated before an expand tween so it can be seen. On collapse it
			// stays active until the tween finishes, so the closing animation shows.
			if(value)
			{
				expad_panel.gameObject.SetActiveRecursively(true);
			}
			TPos.Play(value);

			var alpha = expad_panel.GetComponent<AocTweenAlpha>();
			alpha.Play(value);

            visibleToTween = value;
		}
	}

	public void OnCallWhenFinish()
	{
        if (!visibleToTween)
        {
            // Deactivates only if the latest request was a collapse. Re-expanding before the tween
            // ends keeps the panel active.
            expad_panel.gameObject.SetActiveRecursively(false);
        }
		expad_icon.spriteName = expad_panel.gameObject.active ? "Topbar_right_up_icon" : "Topbar_right_down_icon";
	}
	
	/// <summary>
	/// Reads the five current amounts in resourceName order and clamps negatives to 0, for example
	/// -50 becomes 0.
	/// </summary>
	private bool Calc()
	{
		if (GameData.GameLogic.CurrentTerritory == null || GameData.Instance.mProtagonist == null) return false;

		ResNum[0] = Gold;
		ResNum[1] = Food;
		ResNum[2] = Wood;
		ResNum[3] = Ore;
		ResNum[4] = PreciousStone;
		
		// 资源非负处理
		for(int i = 0; i < ResNum.Length; ++i)
		{
			if(ResNum[i] < 0) ResNum[i] = 0;
		}

		return true;
	}

	// = 上限
	int[] CalcMaxResource()
	{
		// 因为资源不存在资源上限,第一个为金币
		MaxResource[1] = MaxFood;
		// Only indices 1 to 4 are set, and OnUpdate ignores the returned array because it uses the
		// field directly.
		MaxResource[2] = MaxWood;
		MaxResource[3] = MaxOre;
		MaxResource[4] = MaxPreciousStone;
		return MaxResource;
	}
	// <<	减产（-资源）
	int[] CalcConsume()
	{
		if( GameData.Instance.mProtagonist != null)
		{
			// Asks for consumption over 3600 seconds. When the protagonist is null, Consume keeps
			// its previous values.
			float[] resConsumes = GameData.Instance.mProtagonist.GetConsume(1 * 3600);

			/// 每小时消耗量
			Consume[0] = Convert.ToInt32(resConsumes[(int)Protagonist.ConsumeResourceType.Gold]);
			// Convert.ToInt32 on a float rounds to nearest with ties to even, so 2.5 gives 2 and
			// 3.5 gives 4. It throws OverflowException outside the int range.
			Consume[1] = Convert.ToInt32(resConsumes[(int)Protagonist.ConsumeResourceType.Food]);
			Consume[2] = Convert.ToInt32(resConsumes[(int)Protagonist.ConsumeResourceType.Wood]);
			Consume[3] = Convert.ToInt32(resConsumes[(int)Protagonist.ConsumeResourceType.Ore]);
			Consume[4] = Convert.ToInt32(resConsumes[(int)Protagonist.ConsumeResourceType.PreciousStone]);
		}

		return Consume;
	}
	
	// >>	加产（+资源）
	int[] CalcGrow()
	{
		if (GameData.Instance.mProtagonist != null && GameData.Instance.mProtagonist.mData != null)
		{
			// Gold growth comes from GetGoldGrow over an hour, and the cast truncates toward zero,
			// so 99.9 becomes 99. The other resources go through FixSpeed, which rounds.
			Grow[0] = (int)GameData.Instance.mProtagonist.GetGoldGrow(1 * 3600);
			Grow[1] = FixSpeed(GameData.Instance.mProtagonist.mData.FoodGrowSpeed);
			Grow[2] = FixSpeed(GameData.Instance.mProtagonist.mData.WoodGrowSpeed);
			Grow[3] = FixSpeed(GameData.Instance.mProtagonist.mData.OreGrowSpeed);
			Grow[4] = FixSpeed(GameData.Instance.mProtagonist.mData.PreciousStoneGrowSpeed);
		}
		return Grow;
	}


	// 每秒速度换算为每小时产量并取整
	public static int FixSpeed(float speed)
	{
		// Converts a per-second rate to an hourly amount: 0.25 gives 900, and 0.0003 gives 1.08,
		// which rounds to 1.
		return Mathf.RoundToInt(speed * 3600);
	}

	// = 上限
	int MaxWood { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.mData.MaxLimitWood : 0; } }
	/// <summary>
	/// Each cap is 0 when there is no protagonist, which makes OnUpdate show the cap warning.
	/// </summary>
	int MaxFood { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.mData.MaxLimitFood : 0; } }
	int MaxOre { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.mData.MaxLimitOre : 0; } }
	int MaxPreciousStone { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.mData.MaxLimitPreciousStone : 0; } }

	// 当前拥有的资源
	int Gold { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.GetGold() : 0; } }
	/// <summary>
	/// Each current amount is 0 when there is no protagonist.
	/// </summary>
	int Wood { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.GetWood() : 0; } }
	int Food { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.GetFood() : 0; } }
	int Ore { get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.GetOre() : 0; } }
	int PreciousStone{ get { return GameData.Instance.mProtagonist != null ? GameData.Instance.mProtagonist.GetPreciousStone() : 0; } }
}
