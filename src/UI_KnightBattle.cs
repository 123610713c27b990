/*
 * Shows a battle screen with what is known about a target building: the player's own avatar, the
 * enemy's avatar, the enemy commander and the enemy troop counts. On show, it uses a scout report
 * already held for the building's position, or otherwise sends a query by building ID.
 * UpdateUIData reapplies whatever report is held, even none. The write-only ScoutReport property
 * drives both the troop grid and the enemy avatar. While shown, the window listens for player info
 * changes and refreshes the enemy avatar when they happen.
 */
using System;
using UnityEngine;

public class UI_KnightBattle : UI_KnightBattleBase
{
    /// <summary>
    /// One grid row holding a troop type's sprite and its displayed count.
    /// </summary>
    private class EnemyMilitary : UITableItem
    {
        private UILabel num;
        private UISprite military;
        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
            this.military = this.transform.FindChild("military").GetComponent<UISprite>();
            this.num = this.transform.FindChild("num").GetComponent<UILabel>();
        }

        public string Number
        {
            set
            {
                this.num.text = value.ToString();
            }
        }

        public string SpriteName
        {
            set
            {
                this.military.spriteName = value;
            }
        }
    }

    private UIGrid enemy_military_grid;
    /// <summary>
    /// Rows come from the "military_item" template under the grid; Count sets how many rows there
    /// are and the indexer returns a row.
    /// </summary>
    private UITableItemManager<UI_KnightBattle.EnemyMilitary> enemyMilitary = new UITableItemManager<UI_KnightBattle.EnemyMilitary>();
    private UILabel lbl_tips;

    private UIFilledTexture avatar;
    private UIFilledTexture enemy_avatar;
    private KnightAvatar enemy_knight_avatar = new KnightAvatar();

    public override void OnCreate()
    {
        base.OnCreate();
        this.DeleteAfterHideInSmallMemMode = true;
        this.avatar = this.mUIObject.transform.FindChild("my").FindChild<UIFilledTexture>("avatar");
        this.enemy_avatar = this.mUIObject.transform.FindChild("enemy").FindChild<UIFilledTexture>("avatar");

        Transform enemy_military = this.mUIObject.transform.FindChild("enemy_military");
        this.enemy_knight_avatar.OnCreate(enemy_military.FindChild("knight_avatar"));
        this.enemy_knight_avatar.Knight = null;

        this.enemy_military_grid = enemy_military.transform.FindChild("enemy_military_grid").GetComponent<UIGrid>();
        this.lbl_tips = UIToolkits.GetChildComponent<UILabel>(enemy_military, "lbl_tips");
        // The tip shows only when no scout report is present.
        this.lbl_tips.enabled = false;
        this.enemyMilitary.Init(this.enemy_military_grid.transform.FindChild("military_item"));

        this.UpdateLanguage();
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();

        DateTime time = DateTime.MinValue;
        // Assigning a null report clears the troop rows and the commander, and shows the tip.
        this.ScoutReport = GameData.GameLogic.CurrentTerritory.GetScoutByLocation(this.Building.Position, out time);
    }

    private void InitScoutReport()
    {
        DateTime time = DateTime.MinValue;
        var report = GameData.GameLogic.CurrentTerritory.GetScoutByLocation(this.Building.Position, out time);
        if (report != null)
        {
            this.ScoutReport = report;
        }
        else
        {
            // With no report held locally, the server is asked by building ID, and the enemy
            // display is left untouched here.
            GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_QueryReportDataForScout(this.Building.ID);
        }

        this.avatar.spriteName = "Avatar_" + GameData.GameLogic.mUser.mSession.mUserImage;
    }

    Report.Data_ReportScout ScoutReport
    {
        set
        {
            this.updateEnemyMilitary(value);
            this.updateEnemyAvatar();
        }
    }

    void updateEnemyAvatar()
    {
        // An enemy village of the barbarian type owned by the protagonist uses the default image,
        // as does an owner whose image is empty.
        if (GameData.Instance.mProtagonist.mID == this.Building.Owner &&
            this.Building.Type == BuildingType.BarbarianVillage)
        {
            this.enemy_avatar.spriteName = "Avatar_10000";
            return;
        }

        var image = GameData.GameLogic.mUser.GetPlayerImage(this.Building.Owner);
        if (!string.IsNullOrEmpty(image))
        {
            this.enemy_avatar.spriteName = "Avatar_" + image;
            return;
        }

        this.enemy_avatar.spriteName = "Avatar_10000";
    }

    /// <summary>
    /// The arguments are ignored, so a change to any player refreshes the avatar.
    /// </summary>
    void PlayerInfoChange(int playerID, string name, string image)
    {
        this.updateEnemyAvatar();
    }

    public override void OnShow()
    {
        base.OnShow();

        this.InitScoutReport();
        // Subscribed here and removed in OnHide, so one handler is attached per show.
        GameData.GameLogic.mUser.PlayerInfoChangeEvent += PlayerInfoChange;
    }

    public override void OnHide()
    {
        base.OnHide();
        GameData.GameLogic.mUser.PlayerInfoChangeEvent -= PlayerInfoChange;
    }

    void updateEnemyMilitary(Report.Data_ReportScout scout)
    {
        if (scout == null)
        {
            this.enemyMilitary.Count = 0;
            this.enemy_knight_avatar.Knight = null;
            this.lbl_tips.enabled = true;
            return;
        }
        this.lbl_tips.enabled = false;
        
        // Cleared first so that a commander from a previous report does not carry over.
        this.enemy_knight_avatar.Knight = null;
        if (scout.Knight != null)
        {
            // The commander avatar is only set when the report names a commander; otherwise
            // it stays cleared.
            this.enemy_knight_avatar.Avatar = scout.Knight.Portrait.ToString();
            this.enemy_knight_avatar.Level = scout.Knight.Level.ToString();
        }

        int i = 0;
        this.enemyMilitary.Count = 0;
        if (scout.ResTro != null)
        {
            Report.Data_BSResTroInfo enemy = scout.ResTro;
            // The leading 0 pads the array so the enum value, cast to int, indexes it directly,
            // from Swordsmen up to index 8.
            int[] enemy_armies = new int[] { 0, enemy.Swordsmen, enemy.Halbert, enemy.Archers, enemy.Crossbow, enemy.Cavalry, enemy.Knights, enemy.Cannons, enemy.Barbarians };
            for (Enum_MilitaryType mt = Enum_MilitaryType.Swordsmen; (int)mt <= 8; mt += 1)
            {
                if (enemy_armies[(int)mt] > 0)
                {
                    // Rows are added only for types with a positive count, so they stay packed:
                    // Halbert 50 and Cavalry 20 with the rest zero give exactly two rows, at 0 and
                    // 1.
                    this.enemyMilitary.Count = i + 1;
                    // The count goes to Global_Func.FormatArmyNumber together with the report's
                    // title score.
                    this.enemyMilitary[i].Number = Global_Func.FormatArmyNumber(enemy_armies[(int)mt], scout.Title.Score);
                    // The sprite name is a prefix chosen by building type plus the enum name, e.g.
                    // "UI-knight_Cavalry".
                    this.enemyMilitary[i].SpriteName = (this.Building.Type == BuildingType.BarbarianVillage ? "UI-Barbarians_" : "UI-knight_") + mt;
                    ++i;
                }
            }
        }
        // Runs even when ResTro is missing and Count is 0, so the grid layout matches the current
        // rows.
        this.enemy_military_grid.Reposition();
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();
        this.lbl_tips.text = GameData.Language["TEXT_Enemy_intelligence"];
    }
}
