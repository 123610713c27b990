/*
 * Runs the quest-completion dialog: it shows the quest texts and up to five reward slots, then
 * starts fly effects when the player confirms. The panel, label and pic entries are filled in
 * OnShow, so SetWindowItem relies on OnShow having run first. Each slot's icon comes from the
 * common atlas or the store atlas, chosen per reward by bStoreIcon. Pressing OK runs the OK
 * callback once, sends one fly effect per recognised reward toward its resource counter, marks the
 * press and hides the window. Closing without OK queues a QuestBlockReward for the current quest
 * key instead.
 */
using UnityEngine;
using System;

public class UI_TaskEnd : UIGameWindow
{
    /// <summary>
    /// Upper bound on reward slots; the prefab's children item0 to item4 supply one panel each.
    /// </summary>
    private const int MaxPanelCount = 5;
    protected UILabel title;
    protected UIFilledTexture npc;
    protected UILabel title2;
    protected UILabel content;
    protected UILabel title3;
    protected Transform[] panel = new Transform[MaxPanelCount];
    protected UILabel[] label = new UILabel[MaxPanelCount];
    protected UISprite[] pic = new UISprite[MaxPanelCount];
    /// <summary>
    /// Reset in OnShow and set in OnOK; OnHide reads it to tell a confirmed close from any other
    /// close.
    /// </summary>
    private bool bPressedOK;
    private string curQuestKey;
    private int RewardCount;
    private UIAtlas mStoreAtlas;
    private UIAtlas mCommonAtlas;
    private GameObject mStoreAtlasObj;
    public Action OK;
    public override void OnCreate()
    {
        base.OnCreate();
        title = GetChildComponent<UILabel>("title");
        npc = GetChildComponent<UIFilledTexture>("npc");
        title2 = GetChildComponent<UILabel>("title2");
        content = GetChildComponent<UILabel>("content");
        title3 = GetChildComponent<UILabel>("title3");
        AddChildComponentMouseClick("TaskEndBtn_OK", OnOK);

        // FindObjectsOfTypeAll also returns loaded assets that are not in the scene, so the common
        // atlas is found by name alone; mCommonAtlas is null if no atlas has that name.
        UIAtlas[] atlasu = Resources.FindObjectsOfTypeAll(typeof(UIAtlas)) as UIAtlas[];
        mCommonAtlas = Array.Find(atlasu, (e) => { return e.name == "CommonAtlasPrefab"; });
    }

    public override void OnShow()
    {
        base.OnShow();
        for (int i = 0; i < panel.Length; i++)
        {
            // Slot i is the child named "item" + i; its label and sprite are the first UILabel and
            // UISprite found beneath it.
            panel[i] = mNGUIPanel.transform.FindChild("item" + i);
            label[i] = panel[i].GetComponentInChildren<UILabel>();
            pic[i] = panel[i].GetComponentInChildren<UISprite>();
        }
        GameState.Instance.mUIHideController.SetDialogMode(true);

        // The cross-sell button appears only when the build is not the paid version; OnHide hides
        // it in every case.
        if (!AOCSettings.Singleton.mBPaidVersion)
        {
            SWavesUnity.Instance.CrossSellButtonAtPosition(SWXSellPosition.ATPOSITION_MID);
            SWavesUnity.Instance.ShowCrossSellButton();
        }

        AddSurroundEffect();
        bPressedOK = false;
    }

	public override void OnHide()
	{
		base.OnHide();
		// The window was closed some other way than OK, so the quest's reward is queued as a block
		// action under curQuestKey.
		if (!bPressedOK)
		{
			QuestBlockReward blockReward = new QuestBlockReward();
			blockReward.questKey = curQuestKey;
			QuestManager.Singleton.AddBlockAction(blockReward);
		}
		GameState.Instance.mUIHideController.SetDialogMode(false);
		SWavesUnity.Instance.HideCrossSellButton();
		RemoveSurroundEffect();
		// Drops the store atlas references taken in SetWindowItem, so the next call loads the
		// atlas again only if it needs it.
		if (mStoreAtlasObj != null)
		{
			mStoreAtlasObj = null;
			mStoreAtlas = null;
		}
	}
    /// <summary>
    /// 设置窗体显示的数据
    /// </summary>
    /// <param name="questKey">任务key值</param>
    /// <param name="picImage">npc图片</param>
    /// <param name="title1Text">标题1</param>
    /// <param name="contentText">任务完成描述</param>
    /// <param name="title2Text">标题2</param>
    /// <param name="iconPicture">奖励icon</param>
    /// <param name="iconNumber">奖励icon数量</param>
    public void SetWindowItem(string questKey, string picImage, string title1Text, string contentText, string title2Text, string[] iconPicture, int[] iconNumber, bool[] bStoreIcon)
    {
        // The store atlas is loaded once if any reward is flagged for it; the loop stops at the
        // first true flag.
        foreach (bool toStore in bStoreIcon)
        {
            if (toStore)
            {
                mStoreAtlasObj = Resources.Load("StoreAtlas") as GameObject;
                mStoreAtlas = mStoreAtlasObj.GetComponent<UIAtlas>();
                break;
            }
        }

        // questKey is kept for OnHide and is also used as the language key for the title. The
        // other text arguments are language keys, not display text.
        curQuestKey = questKey;
        title.text = GameData.Language[questKey];
        npc.spriteName = picImage;
        title2.text = GameData.Language[title1Text];
        content.text = GameData.Language[contentText];
        title3.text = GameData.Language[title2Text];
        RewardCount = iconPicture.Length;

        // All five slots are visited. Slots past the reward count are deactivated and cleared.
        // iconNumber and bStoreIcon are read at the same index as iconPicture, so they need at
        // least as many entries.
        for (int i = 0; i < MaxPanelCount; i++)
        {
            bool bActive = i < iconPicture.Length;
            panel[i].gameObject.SetActiveRecursively(bActive);

            if (bActive)
            {
                panel[i].transform.ChangePositionZ(-1);
            }

            pic[i].spriteName = bActive ? iconPicture[i] : string.Empty;
            if(bActive && bStoreIcon[i])
            {   
                pic[i].atlas = mStoreAtlas; 
            }
            else
            {
                pic[i].atlas = mCommonAtlas;
            }

            // NGUI colour markup around the "X"; for example, a count of 3 gives "[FF8F0B]X[-]3",
            // and a hidden slot gets 0.
            label[i].text = "[FF8F0B]X[-]" + (bActive ? iconNumber[i].ToString() : "0");
        }

        // Slots are spaced 100 apart and centred on zero. With 3 rewards the offset starts at -100
        // and gives -100, 0 and 100; with 1 reward it gives 0.
        int additional = (-50) * (iconPicture.Length - 1);
        for (int i = 0; i < iconPicture.Length; i++)
        {
            UIToolkits.ChangePositionX(panel[i].transform, additional);
            additional += 100;
        }
    }

    private void OnOK(object o, UIMouseClick.ClickArgs args)
    {
        // The callback runs at most once; clearing it means a repeated click cannot run it again.
        if (OK != null)
        {
            OK();
            OK = null;
        }
        
        // The fly effects start from the slot positions while the reward data is still in place.
        // bPressedOK is set before HideWindow, so OnHide does not queue a block reward for this
        // close.
        AddFinishEffect();
        bPressedOK = true;
        HideWindow();
    }

    protected void AddSurroundEffect()
    {
        FlyEffectManager.Singleton.AddSurroundEffect("Reward_ui");
    }

    protected void RemoveSurroundEffect()
    {
        FlyEffectManager.Singleton.RemoveSurroundEffect();
    }

    protected void AddFinishEffect()
    {
        // Effects play only for 1 to 5 rewards, which matches the number of slots.
        if (RewardCount > 0 && RewardCount <= 5)
        {
            // Entries 0 to 4 of iconPos are the counters for gold, food, wood, ore and gems, in
            // the order the branches below use them.
            Vector3[] iconPos = UI_Main.ResourceUI.GetIconLocalPosition();

            Vector3 fromPos = new Vector3();
            Vector3 toPos = new Vector3();

            //显示Resource图标的时候要注意，UIQuest有一个位移效果，因此UIQuest里的图标坐标要加上UIQuest的坐标
            Vector3 tempLocalPosition = GameObject.Find("TopRightAnchor").transform.localPosition;
            // Targets are placed 50 units above the TopRightAnchor's local position, plus each
            // counter's own position.
            tempLocalPosition = tempLocalPosition + new Vector3(0, 50, 0);

            String iconName = String.Empty;
            FlyEffectType feType = 0;

            for (int i = 0; i < RewardCount; i++)
            {
                fromPos = panel[i].transform.localPosition;

                // The slot's sprite name selects the target counter, the effect name and the
                // FlyEffectType.
                if (pic[i].spriteName == "Quest_Reward_Gold")
                {
                    toPos = tempLocalPosition + iconPos[0];
                    iconName = "Reward_ui_gold";
                    feType = FlyEffectType.Quest_Reward_Gold;
                }
                if (pic[i].spriteName == "Quest_Reward_Food")
                {
                    toPos = tempLocalPosition + iconPos[1];
                    iconName = "Reward_ui_food";
                    feType = FlyEffectType.Quest_Reward_Food;
                }
                if (pic[i].spriteName == "Quest_Reward_Wood")
                {
                    toPos = tempLocalPosition + iconPos[2];
                    iconName = "Reward_ui_wood";
                    feType = FlyEffectType.Quest_Reward_Wood;
                }
                if (pic[i].spriteName == "Quest_Reward_Ore")
                {
                    toPos = tempLocalPosition + iconPos[3];
                    iconName = "Reward_ui_ore";
                    feType = FlyEffectType.Quest_Reward_Ore;
                }
                if (pic[i].spriteName == "Quest_Reward_PreciousStone")
                {
                    toPos = tempLocalPosition + iconPos[4];
                    iconName = "Reward_ui_gems";
                    feType = FlyEffectType.Quest_Reward_PreciousStone;
                }
                if (pic[i].spriteName == "Quest_Reward_Population")
                {
					// Population flies to the TopLeftAnchor plus the player UI's population
					// counter, not to the resource bar.
					toPos = GameObject.Find("TopLeftAnchor").transform.localPosition + UI_Main.PlayerUI.GetPopulationLocalPosition();
                    iconName = "Reward_ui_population";
                    feType = FlyEffectType.Quest_Reward_Population;
                }

                if (iconName == String.Empty)
                    continue;

                // Both ends are put on z = -1, the same depth that SetWindowItem gives the active
                // slots.
                fromPos = new Vector3(fromPos.x, fromPos.y, -1);
                toPos = new Vector3(toPos.x, toPos.y, -1);
                FlyEffectManager.Singleton.AddEffect(fromPos, toPos, 1, iconName, feType);
            }
        }
    }
}
