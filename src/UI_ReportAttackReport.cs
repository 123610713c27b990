/*
 * Renders a battle report. InitContent deserializes the report's JSON content into a battle
 * record, then fills a summary header, a spoils table and two army columns. For defence reports
 * the defending side goes on the left, and for every other type the attacking side does. OnCreate
 * must run first, since it resolves every widget by child name and binds the three table managers
 * to their template rows. InitUI hides the body until InitContent shows it again, and
 * UpdateLanguage rebuilds everything from the stored Report. The nested row classes hold plain
 * data, and their Item setters push values into each row's labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using org.vxwo.csharp.json;
using Report;

public class UI_ReportAttackReport : ReportContentBase
{
    // Body
    private UIPanel BodyPanel;
    private Transform Body;
    // Sumany
    private UILabel lb_datetime;
    private UILabel lb_title;
    private UILabel Title;
    // Left
    private Transform BattleItemLeft;
    // Right
    private Transform BattleItemRight;
    // Spoils
    private UITable TableSpoils;
    /// <summary>
    /// Template row that SpoilsTable is bound to in OnCreate.
    /// </summary>
    private GameObject SpoilsItem;
    // Report detail sumany
    private UILabel lb_vsPlayer;
    private UILabel lb_result;
    private UILabel lb_losses;
    private UILabel lb_CaptureMessage;
    private UILabel lb_battlebuilding;
    private UIFilledTexture PlayerAvater;
    // Left knight and army
    private Transform ArmyItemLeft;
    // Right knight and army
    private Transform ArmyItemRight;

    // left table
    public UITableItemManager<UIForceItem> LeftTable = new UITableItemManager<UIForceItem>();
    // right table
    public UITableItemManager<UIForceItem> RightTable = new UITableItemManager<UIForceItem>();
    // spoils
    public UITableItemManager<UISpoilsItem> SpoilsTable = new UITableItemManager<UISpoilsItem>();

    public UI_ReportAttackReport()
        : base()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();

        DeleteAfterHideInSmallMemMode = true;

        // Every lookup below is by child name, so renaming a node in the prefab leaves the
        // matching field unresolved. Body, the two battle columns and TableSpoils are resolved
        // first because the later lookups start from them.
        BodyPanel = mNGUIPanel.transform.FindChild<UIPanel>("BodyPanel");
        Body = BodyPanel.transform.FindChild("Body");
        BattleItemLeft = Body.transform.FindChild("BattleItemLeft");
        BattleItemRight = Body.transform.FindChild("BattleItemRight");
        // Each army column holds its own ArmyTable with one ArmyItem row, and that row becomes the
        // template for that side's table manager.
        ArmyItemLeft = BattleItemLeft.FindChild("ArmyTable").FindChild("ArmyItem");
        ArmyItemRight = BattleItemRight.FindChild("ArmyTable").FindChild("ArmyItem");
        TableSpoils = Body.transform.FindChild<UITable>("TableSpoils");
        SpoilsItem = TableSpoils.transform.FindChild("SpoilsItem").gameObject;
        lb_title = Body.transform.FindChild<UILabel>("lb_title");
        lb_datetime = Body.transform.FindChild<UILabel>("lb_datetime");
        Title = mNGUIPanel.transform.FindChild<UILabel>("Title");
        lb_vsPlayer = Body.transform.FindChild<UILabel>("lb_vsPlayer");
        lb_result = Body.transform.FindChild<UILabel>("lb_result");
        lb_losses = Body.transform.FindChild<UILabel>("lb_losses");
        lb_CaptureMessage = Body.transform.FindChild<UILabel>("lb_CaptureMessage");
        lb_battlebuilding = Body.transform.FindChild<UILabel>("lb_battlebuilding");
        PlayerAvater = Body.transform.FindChild<UIFilledTexture>("PlayerAvater");

        // The managers are bound to their template rows and emptied, so no placeholder rows show
        // before a report is loaded.
        SpoilsTable.Init(SpoilsItem.transform);
        LeftTable.Init(ArmyItemLeft);
        RightTable.Init(ArmyItemRight);

        LeftTable.Count = 0;
        RightTable.Count = 0;
        SpoilsTable.Count = 0;

        AddChildComponentMouseClick("Close", (sender, e) =>
        {
            HideWindow();
        });
    }

    public override void UpdateLanguage()
    {
        base.UpdateLanguage();

        // Before any report has been loaded there is nothing to rebuild; otherwise the whole
        // content is rebuilt so localised strings are looked up again.
        if (Report == null)
        {
            return;
        }

        InitContent(Report);
    }

    public override void InitContent(Report.Data_ReportData report)
    {
        base.InitContent(report);

        // Undoes InitUI, which hides the body.
        BodyPanel.gameObject.SetActiveRecursively(true);

        // The report's Content is a JSON string, and its Title, force, knight and resource records
        // drive everything below.
        Data_ReportBattle content = JsonTool.Deserialize<Data_ReportBattle>(report.Content);
        InitSumany(content);
        // Spoils come from the defender's resource record for a defence report and from the
        // attacker's for every other type.
        InitResouces(report.Type == ReportType.DefenseReport ? content.DefenceResTro : content.AttackResTro, TableSpoils, SpoilsItem);

        // win is true only when Title.Result equals 2, and it is used only to decide whether the
        // right column's counts are masked.
        bool win = content.Title.Result == 2;
        Data_BSBattleForce left, right;
        Data_BSKnightInfo leftKnight, rightKnight;

        if (report.Type == ReportType.DefenseReport)
        {
            left = content.DefenceForce;
            right = content.AttackForce;
            leftKnight = content.DefenceKnight;
            rightKnight = content.AttackKnight;
        }
        else
        {
            right = content.DefenceForce;
            left = content.AttackForce;
            rightKnight = content.DefenceKnight;
            leftKnight = content.AttackKnight;
        }

        // Cleared here because InitArmyList leaves a table untouched when its force is null, so
        // rows from a previously shown report would otherwise remain.
        LeftTable.Count = 0;
        RightTable.Count = 0;

        // The left column always names troops as if at a fortress, while the right uses the
        // fought-over building's type. The right column's numbers become "?" only for a
        // non-defence report whose result is 2.
        InitArmyList(left, leftKnight, BattleItemLeft, LeftTable, BuildingType.Fortress, false);
        InitArmyList(right, rightKnight, BattleItemRight, RightTable, (BuildingType)content.Title.BuildingType, report.Type == ReportType.DefenseReport ? false : win);

        ResetWidget();
    }
    /// <summary>
    /// Builds the spoils rows from a resource record, keeping only non-zero entries followed by any
    /// items. A null record empties the table and asks it to reposition.
    /// </summary>
    void InitResouces(Data_BSResTroInfo res, UITable table, GameObject item)
    {
        if (res != null)
        {
            // One row per resource in fixed display order. Each icon string is the sprite name for
            // that resource, and experience uses the literal sprite name Experience_Earned.
            ReportResourceRow<string, int>[] reses = new ReportResourceRow<string, int>[]
            {
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.Food), res.Food),
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.Gold), res.Gold),
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.Ore), res.Ore),
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.Wood), res.Wood),
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.PreciousStone), res.PreciousStone),
                new ReportResourceRow<string, int> (Global_Func.GetResourceIcon(Enum_ResourceType.Population), res.Population),
                new ReportResourceRow<string,int>("Experience_Earned", res.Experience),
            };

            List<SpoilsData> datas = new List<SpoilsData>();

            foreach (var e in reses)
            {
                // Zero amounts are dropped, so a report that carried only gold shows a single
                // resource row; negative amounts are kept.
                if (e.Number == 0)
                {
                    continue;
                }

                datas.Add(new SpoilsData()
                {
                    Icon = e.Icon,
                    Number = e.Number
                });
            }

            // Items follow the resources. Each icon is found by turning ItemID into an item key
            // through the session, then looking up ITEM_LANGUAGE_ICON_<key> in the language table.
            // Item rows are added even when Count is zero.
            if (res.Items != null && res.Items.Count > 0)
            {
                foreach (var e in res.Items)
                {
                    string item_icon = GameData.GameLogic.mUser.mSession.GetItemKey(e.ItemID);

                    datas.Add(new SpoilsData()
                    {
                        Icon = GameData.Language[string.Format("ITEM_LANGUAGE_ICON_{0}", item_icon)],
                        Number = e.Count
                    });
                }
            }



            int i = 0;

            // The row count is set before indexing, so SpoilsTable[i] exists for every i below
            // datas.Count. Rows are written through the SpoilsTable field, while repositioning
            // uses the table argument.
            SpoilsTable.Count = datas.Count;

            foreach (var e in datas)
            {
                SpoilsTable[i].Item = e;
                i++;
            }

            // Asks the UITable to lay the rows out again after their number changed.
            table.repositionNow = true;
        }
        else
        {
            // With no resource record, the spoils list is emptied rather than left showing rows
            // from an earlier report.
            SpoilsTable.Count = 0;
            table.repositionNow = true;
        }
    }

    void InitArmyList(Data_BSBattleForce force, Data_BSKnightInfo knight, Transform root, UITableItemManager<UIForceItem> uiTable, BuildingType type, bool hide)
    {
        // The UITable is looked up from the column root on each call so its layout can be
        // refreshed after the rows change.
        var armyTable = UI_Extensions.FindChild<UITable>(root, "ArmyTable");

        if (force != null)
        {
            // Eight troop rows, each with losses, total and remaining = total - losses. For
            // example, 120 swordsmen with 45 lost give 45, 120 and 75.
            var reses = new BattleTroopRow<string, Enum_MilitaryType, int, int, int>[]
           {
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Swordsmen",Enum_MilitaryType.Swordsmen, force.SwordsmenLose, force.Swordsmen, force.Swordsmen - force.SwordsmenLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Halbertmen",Enum_MilitaryType.Halbert, force.HalbertLose, force.Halbert, force.Halbert - force.HalbertLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Archers",Enum_MilitaryType.Archers, force.ArchersLose, force.Archers, force.Archers - force.ArchersLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Crossbow",Enum_MilitaryType.Crossbow, force.CrossbowLose, force.Crossbow, force.Crossbow - force.CrossbowLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Cavalry",Enum_MilitaryType.Cavalry, force.CavalryLose, force.Cavalry, force.Cavalry - force.CavalryLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Lancers",Enum_MilitaryType.Knights, force.KnightsLose, force.Knights, force.Knights - force.KnightsLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Cannons",Enum_MilitaryType.Cannons, force.CannonsLose, force.Cannons, force.Cannons - force.CannonsLose),
               new BattleTroopRow<string,Enum_MilitaryType,int,int,int>("Barbarians",Enum_MilitaryType.Barbarians, force.BarbariansLose, force.Barbarians, force.Barbarians - force.BarbariansLose),
           };


            List<ForceItem> list = new List<ForceItem>();

            foreach (var e in reses)
            {
                // Only troop types that fielded at least one unit get a row; a type with Total 0
                // is skipped even if it has losses.
                if (e.Total > 0)
                {
                    list.Add(new ForceItem()
                    {
                        Losses = e.Losses,
                        Name = e.Name,
                        Remaining = e.Remaining,
                        Total = e.Total,
                        Type = e.Type,
                    });
                }
            }

            // The row count is set before indexing. Hide and Type must be assigned before Item,
            // because the Item setter reads both while writing the labels.
            uiTable.Count = list.Count;

            int i = 0;

            foreach (var e in list)
            {
                uiTable[i].Hide = hide;
                uiTable[i].Type = type;
                uiTable[i].Item = e;

                i++;
            }


            armyTable.repositionNow = true;
        }

        // The knight avatar is filled even when force is null. A missing knight falls back to
        // level 0, portrait 10000 and an empty name.
        ReportKnightAvatar avatar = new ReportKnightAvatar();
        avatar.OnCreate(root.FindChild("knight_avatar"));
        avatar.Knight = new Data_Knight()
        {
            Level = knight == null ? 0 : knight.Level,
            Portrait = knight == null ? 10000 : knight.Portrait,
            Name = knight == null ? string.Empty : knight.Name
        };
    }

    /// <summary>
    /// Fills the header labels from the battle record's Title and capture flags, taking the date
    /// and report type from the inherited ReportTitle.
    /// </summary>
    void InitSumany(Data_ReportBattle report)
    {
        lb_datetime.text = string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime);
        Title.text = UI_Reports.GetSubject(ReportTitle.Type);
        lb_title.text = ReportTitle.Type == ReportType.AttackReport ? GameData.Language["TEXT_Report_Attack_SummaryAttack"] : GameData.Language["TEXT_Report_Attack_DefenseAttack"];

        // A positive DefencePlayerID leads to a player lookup; the opponent queried is the
        // defender in an attack report and the attacker otherwise. Name and avatar arrive later
        // through the QueryUserInfo callback, so those widgets keep their previous content until
        // it runs. The avatar changes only if the player is in SimplePlayerList.
        if (report.Title.DefencePlayerID > 0)
        {
            var session = GameData.GameLogic.mUser.mSession;

            List<int> ids = new List<int>();
            ids.Add(ReportTitle.Type == ReportType.AttackReport ? report.Title.DefencePlayerID : report.Title.AttackPlayerID);

            session.QueryUserInfo(ids, (players) =>
            {

                if (players != null && players.Count > 0)
                {
                    this.lb_vsPlayer.text = players[0].PlayerName;

                    if (GameData.GameLogic.mUser.SimplePlayerList.ContainsKey(players[0].PlayerID))
                    {
                        PlayerAvater.spriteName = "Avatar_" + GameData.GameLogic.mUser.SimplePlayerList[players[0].PlayerID].image;
                    }
                }
            });
        }
        else
        {
            // A non-positive defender ID is shown as a barbarian village with its own head sprite
            // and name.
            PlayerAvater.spriteName = "UI_Barbarians_head";
            lb_vsPlayer.text = GameData.Language["TEXT_Report_Attack_BarbarianVillageName"];
        }

        // Hidden by default, and shown again only for a capture attempt that failed.
        lb_CaptureMessage.gameObject.SetActiveRecursively(false);

        if (report.Title != null)
        {
            // The arguments are passed in this order: captured or lost wording by report type,
            // building name, building level, position, and a failure note that is empty when the
            // capture succeeded.
            if (report.Captured)
            {
                lb_battlebuilding.text = string.Format(
                   GameData.Language["TEXT_Report_Attack_BattleBuilding"],
                   ReportTitle.Type == ReportType.AttackReport ? GameData.Language["TEXT_Report_Attack_Captured"] : GameData.Language["TEXT_Report_Attack_Lost"],
                   Global_Func.GetBuildingName((BuildingType)report.Title.BuildingType),
                   report.Title.BuildingLevel,
                   UI_Reports.GetPosition(report.Title.Position),
                   report.CaptureSuccess ? string.Empty : GameData.Language["TEXT_Report_Attack_CaptureFailed"]
                   );

                // Fortresses and other buildings get different limit messages.
                if (!report.CaptureSuccess)
                {
                    lb_CaptureMessage.gameObject.SetActiveRecursively(true);
                    // A fortress selects the fort-limit text; every other type selects the
                    // harvester-limit text.
                    lb_CaptureMessage.text = report.Title.BuildingType == (int)BuildingType.Fortress ? GameData.Language["TEXT_Report_Attack_FortLimit"] : GameData.Language["TEXT_Report_Attack_HarvesterLimit"];
                }

            }
            else
            {
                // Without a capture, the wording argument is empty and no failure note is passed.
                lb_battlebuilding.text = string.Format(
                   GameData.Language["TEXT_Report_Attack_BattleBuilding"],
                  string.Empty,
                   Global_Func.GetBuildingName((BuildingType)report.Title.BuildingType),
                   report.Title.BuildingLevel,
                   UI_Reports.GetPosition(report.Title.Position)
                   );

            }
        }

        // Losses are the sum of all eight loss fields, taken from the attacker for an attack
        // report and from the defender for any other type.
        lb_losses.text = string.Format(GameData.Language["TEXT_Report_Attack_Losses"], Global_Func.FormatNumber(GetLost(ReportTitle.Type == ReportType.AttackReport ? report.AttackForce : report.DefenceForce)));

        string result = string.Empty;

        // Victory and defeat values map to fixed English strings; Draw, Default and any unlisted
        // value leave the result label empty.
        switch ((BattleResult)report.Title.Result)
        {
            case BattleResult.AbsoluteDefeat:
                result = "Total Defeat!";
                break;
            case BattleResult.AbsoluteVictory:
                result = "Total Victory!";
                break;
            case BattleResult.MinorDefeat:
                result = "Defeat!";
                break;
            case BattleResult.MinorVictory:
                result = "Victory!";
                break;
            case BattleResult.Draw:
            case BattleResult.Default:
                break;
            default:
                break;
        }

        lb_result.text = result;
    }

    /// <summary>
    /// Totals the eight per-type loss fields with plain int addition, and a null force counts as
    /// zero losses.
    /// </summary>
    int GetLost(Data_BSBattleForce fore)
    {
        if (fore == null)
        {
            return 0;
        }

        return fore.ArchersLose + fore.BarbariansLose
            + fore.CannonsLose + fore.CavalryLose + fore.CrossbowLose
            + fore.HalbertLose + fore.SwordsmenLose + fore.KnightsLose;
    }

    public override void InitUI()
    {
        base.InitUI();

        // Keeps the body hidden until InitContent activates it.
        BodyPanel.gameObject.SetActiveRecursively(false);
    }

    #region ForceItem

    /// <summary>
    /// One displayed troop row. Remaining is computed by InitArmyList rather than read from the
    /// report.
    /// </summary>
    public class ForceItem
    {
        #region Data Structor

        public string Name { get; set; }
        public Enum_MilitaryType Type { get; set; }
        public int Losses { get; set; }
        public int Total { get; set; }
        public int Remaining { get; set; }

        #endregion
    }

    /// <summary>
    /// Table row for one troop type. Hide and Type are plain settings read by the Item setter.
    /// </summary>
    public class UIForceItem : UITableItem
    {
        private ForceItem _item;

        public bool Hide { get; set; }
        public BuildingType Type { get; set; }

        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);


        }

        public ForceItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                // Setting Item redraws the row at once by finding its child labels by name. When
                // Hide is set, only the type name is shown and the three counts become "?".
                _item = value;

                var m = Item;

                UILabel Losses = transform.FindChild<UILabel>("lb_losses");
                UILabel Remaining = transform.FindChild<UILabel>("lb_remaining");
                UILabel Total = transform.FindChild<UILabel>("lb_total");
                UILabel Type = transform.FindChild<UILabel>("lb_type");

                Losses.text = Hide ? "?" : Global_Func.FormatNumber(m.Losses);
                Remaining.text = Hide ? "?" : Global_Func.FormatNumber(m.Remaining);
                Total.text = Hide ? "?" : Global_Func.FormatNumber(m.Total);
                // The displayed name depends on the building type as well as the troop type.
                Type.text = Global_Func.GetArmyNameStr(m.Type, this.Type);
            }
        }
    }

    #endregion

    #region Spoils

    /// <summary>
    /// One spoils row: a sprite name and an amount.
    /// </summary>
    public class SpoilsData
    {
        #region Data Structor

        public string Icon { get; set; }

        public int Number { get; set; }

        #endregion
    }

    public class UISpoilsItem : UITableItem
    {
        private SpoilsData _item;

        public SpoilsData Item
        {
            get
            {
                return _item;
            }
            set
            {
                // Setting Item redraws the row at once: the sprite name goes to Icon and the
                // formatted amount goes to Label.
                _item = value;

                UISprite icon = transform.FindChild<UISprite>("Icon");
                UILabel Label = transform.FindChild<UILabel>("Label");

                icon.spriteName = value.Icon;
                Label.text = Global_Func.FormatNumber(value.Number);
            }
        }
    }

    #endregion
}
