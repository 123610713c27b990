/*
 * Shows one report in a scrollable window, filling a summary, a troop list, a knight panel and a
 * resource list from the report's JSON content. InitUI hides the body, and InitContent then
 * reactivates it, picks a parser and an Init method by report type, and repositions the layout.
 * Each Init method calls InitArmy, InitResources, InitKnight and InitSumary, and these share two
 * flags: IsOverFlow, which any empty section clears, and HaveContent, which any filled section
 * sets. OnCreate must run first, because it looks up every widget that the later calls write to.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Report;
using org.vxwo.csharp.json;

public class UI_ReportScoutReport : ReportContentBase
{
    /// <summary>
    /// One row of the troop table; it sets its icon and count label when a Military is assigned.
    /// </summary>
    class MilitaryItem : UITableItem
    {

        private Military _Military;
        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
        }
        public Military Military
        {
            get
            {
                return _Military;
            }
            // The label format depends on ScoutResult: 100 or below calls FormatArmyNumber with
            // that value, and anything above calls plain FormatNumber. Callers pass 100 for
            // convoys, the scout score for scout reports, and 200 for the other cases, so those
            // other rows always show the plain number.
            set
            {

                GameObject m_Item = transform.gameObject;

                UISlicedSprite m_Icon = m_Item.transform.FindChild<UISlicedSprite>("ArmyIcon");


                UILabel m_Num = m_Item.transform.FindChild<UILabel>("Num");



                m_Icon.spriteName = Global_Func.GetArmyIconStr(value.Type, value.BType);
                if (value.ScoutResult <= 100)
                    m_Num.text = Global_Func.FormatArmyNumber(value.Number, value.ScoutResult);
                else
                    m_Num.text = Global_Func.FormatNumber(value.Number);
                _Military = value;

            }
        }
    }
    /// <summary>
    /// Plain data for one troop row, built by InitArmy and only for types whose count is positive.
    /// </summary>
    public class Military
    {
        public int Number { get; set; }
        public string Name { get; set; }

        public int ScoutResult { get; set; }

        public Enum_MilitaryType Type { get; set; }

        public BuildingType BType { get; set; }
    }
    /// <summary>
    /// Plain data for one resource row; Icon holds the sprite name shown in the row.
    /// </summary>
    public class Resource
    {
        public int Number { get; set; }

        public Enum_ResourceType Type { get; set; }
        public string Icon { get; set; }
    }
    /// <summary>
    /// One row of the resource table, showing an icon and a formatted amount.
    /// </summary>
    class ResourcesItem : UITableItem
    {

        private Resource _resource;
        public override void OnCreate(Transform trans)
        {
            base.OnCreate(trans);
        }
        public Resource Resource
        {
            get
            {
                return _resource;
            }
            set
            {
                _resource = value;
                GameObject m_Item = transform.gameObject;

                UISlicedSprite m_Icon = m_Item.transform.FindChild<UISlicedSprite>("Icon");


                UILabel m_Num = m_Item.transform.FindChild<UILabel>("Label");


                m_Icon.spriteName = value.Icon;
                m_Num.text = Global_Func.FormatNumber(value.Number);

            }
        }

        /// <summary>
        /// Rewrites the label from the stored Resource, so Resource must have been assigned first.
        /// When true, the text gets an NGUI red colour tag in front of the number; when false, the
        /// plain number comes back, which lets a reused row be cleared.
        /// </summary>
        public bool Lost
        {
            set
            {
                UILabel m_Num = transform.FindChild<UILabel>("Label");

                string text = Global_Func.FormatNumber(_resource.Number);
                if (value)
                {
                    text = string.Format("[ff0000]{0}", Global_Func.FormatNumber(_resource.Number));

                }

                m_Num.text = text;
            }
        }
    }
    UIPanel BodyPanel;
    UITable Body;
    Transform _1_SumaryPanel;
    UILabel Date;
    UILabel Detail;
    UILabel Sumary;
    Transform _2_EnemiesPanel;
    UILabel Enemies;
    UITable EnemiesTable;
    Transform EnemiesItem;
    Transform _3_KnightPanel;
    Transform knight_avatar;
    Transform _4_ResourecesPanel;
    UITable TableSpoils;
    Transform SpoilsItem;
    UISlicedSprite Icon;
    UILabel Label;
    UILabel Title;
    /// <summary>
    /// Row pools for the troop and resource tables; setting Count resizes the pool, and rows are
    /// then filled by index.
    /// </summary>
    UITableItemManager<MilitaryItem> MilitaryTable = new UITableItemManager<MilitaryItem>();
    UITableItemManager<ResourcesItem> ResourcesTable = new UITableItemManager<ResourcesItem>();
    UIDragObject dragObject;
    /// <summary>
    /// Turns on the whole body first, so the Init methods can then hide only the panels that turn
    /// out empty. IsOverFlow starts as true, and each section may clear it. Report types with no
    /// case here leave the body showing whatever was last filled.
    /// </summary>
    public override void InitContent(Data_ReportData report)
    {
        base.InitContent(report);
        BodyPanel.gameObject.SetActiveRecursively(true);
        IsOverFlow = true;
        switch (report.Type)
        {
            case ReportType.ScoutReport:
                Data_ReportScout scoutReport = JsonTool.Deserialize<Data_ReportScout>(report.Content);
                InitScoutReport(scoutReport);
                break;
            case ReportType.ConvoyArrival:
                Data_ReportConvoyArrival arrivalreport = JsonTool.Deserialize<Data_ReportConvoyArrival>(report.Content);
                InitConvoyArrival(arrivalreport);
                break;
            case ReportType.ArmyRelocatedAtFort:
            case ReportType.ArmyRelocatedAtHarvester:
                Data_ReportArmyArrived part = JsonTool.Deserialize<Data_ReportArmyArrived>(report.Content);

                InitRelocated(part);
                break;
            case ReportType.CollectedTreasure:
                Data_ReportCollect collectedReport = JsonTool.Deserialize<Data_ReportCollect>(report.Content);
                InitCollected(collectedReport);
                break;
            default:
                break;
        }
        // The window title comes from the report header type, whatever subject line the Init
        // method wrote.
        SetTitle(UI_Reports.GetSubject(ReportTitle.Type));
        Body.repositionNow = true;
        // Dragging is limited to the vertical axis only when IsOverFlow is still true, which means
        // the troop, resource and knight sections all had content; otherwise dragging is switched
        // off.
        if (IsOverFlow)
            dragObject.scale = new Vector3(0, 1);
        else
            dragObject.scale = Vector3.zero;
    }
    /// <summary>
    /// Set by any section that shows content; InitScoutReport resets it and reads it to add the "no
    /// enemies" line.
    /// </summary>
    bool HaveContent;
    public override void OnCreate()
    {
        // Looks up every widget by its path under the window, so the prefab must keep these child
        // names. The row templates become the pools' item prototypes, and Count 0 starts both
        // tables empty.
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        BodyPanel = mNGUIPanel.transform.FindChild<UIPanel>("BodyPanel");
        dragObject = BodyPanel.gameObject.GetComponent<UIDragObject>();
        Body = BodyPanel.transform.FindChild<UITable>("Body");

        _1_SumaryPanel = Body.transform.FindChild("_1_SumaryPanel");

        Date = _1_SumaryPanel.transform.FindChild<UILabel>("Date");

        Detail = _1_SumaryPanel.transform.FindChild<UILabel>("Detail");

        Sumary = _1_SumaryPanel.transform.FindChild<UILabel>("Sumary");

        _2_EnemiesPanel = Body.transform.FindChild("_2_EnemiesPanel");

        Enemies = _2_EnemiesPanel.transform.FindChild<UILabel>("Enemies");

        EnemiesTable = _2_EnemiesPanel.transform.FindChild<UITable>("EnemiesTable");

        EnemiesItem = EnemiesTable.transform.FindChild("EnemiesItem");


        _3_KnightPanel = Body.transform.FindChild("_3_KnightPanel");

        knight_avatar = _3_KnightPanel.transform.FindChild("knight_avatar");

        _4_ResourecesPanel = Body.transform.FindChild("_4_ResourecesPanel");

        TableSpoils = _4_ResourecesPanel.transform.FindChild<UITable>("TableSpoils");

        SpoilsItem = TableSpoils.transform.FindChild("SpoilsItem");


        Title = mNGUIPanel.transform.FindChild<UILabel>("Title");
        MilitaryTable.Init(EnemiesItem);
        MilitaryTable.Count = 0;
        ResourcesTable.Init(SpoilsItem);
        ResourcesTable.Count = 0;

        AddChildComponentMouseClick("Close", (sender, e) =>
            {
                HideWindow();
            });
    }

    /// <summary>
    /// A collected-treasure report shows only resources. Zero troops and knight level 0 hide those
    /// panels, and the detail line names the building type and the map position.
    /// </summary>
    void InitCollected(Data_ReportCollect collectedReport)
    {
        InitArmy(0, 0, 0, 0, 0, 0, 0, 0, 200, BuildingType.Fortress);
        InitResources(collectedReport.Food, collectedReport.Gold, collectedReport.Ore, collectedReport.Wood, collectedReport.PreciousStone,
            collectedReport.Population, 0);
        InitKnight(0, 0, string.Empty);

        string detail = String.Format("You have collected a {0} at ({1}).",
            Global_Func.GetBuildingName(collectedReport.BuildingType),
            UI_Reports.GetPosition(collectedReport.Position));
        InitSumary(UI_Reports.GetSubject(ReportTitle.Type), string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime), detail);
    }

    /// <summary>
    /// Result 1 picks the success texts, and any other value picks the failed ones.
    /// </summary>
    private void InitScoutReport(Data_ReportScout scoutReport)
    {
        Data_BSTitle scoutTitle = scoutReport.Title;
        string subject = GameData.Language[scoutTitle.Result == 1 ? "TEXTID_LABEL_Success" : "TEXTID_LABEL_Failed"];
        HaveContent = false;
        string BuildingType = string.Empty;
        // A failed building lookup is swallowed, which leaves the building name empty in the
        // detail text.
        try
        {
            BuildingType = GameData.Instance.FindBuildingTypeInfoInList((global::BuildingType)scoutTitle.BuildingType).GetDisplayName();
        }
        catch
        {
        }
        Enemies.text = "Enemies";
        // Localised format arguments: {0} is the score, {1} the building name, {2} the name of the
        // selected territory, and {3} the position in brackets.
        string detail = string.Format(GameData.Language[(scoutTitle.Result == 1 ? "Report_Score_Success" : "Report_Score_Failed")],
            scoutTitle.Score, BuildingType, GameData.GameLogic.mUser.GetTerritoryName(SelectedTerritory), string.Format("({0})", UI_Reports.GetPosition(scoutTitle.Position)));

        InitSumary(subject, string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime), detail);
        // With no troop and resource block, everything is zeroed and both panels are hidden.
        if (scoutReport.ResTro != null)
        {
            // The scout score is passed as the row format value, so scores of 100 or less change
            // how each troop count is shown.
            InitArmy(scoutReport.ResTro.Swordsmen, scoutReport.ResTro.Halbert,
                     scoutReport.ResTro.Archers, scoutReport.ResTro.Crossbow, scoutReport.ResTro.Cavalry,
                     scoutReport.ResTro.Knights, scoutReport.ResTro.Cannons, scoutReport.ResTro.Barbarians, scoutReport.Title.Score, (global::BuildingType)scoutReport.Title.BuildingType);
            InitResources(scoutReport.ResTro.Food, scoutReport.ResTro.Gold, scoutReport.ResTro.Ore,
                scoutReport.ResTro.Wood, scoutReport.ResTro.PreciousStone, scoutReport.ResTro.Population, scoutReport.ResTro.Experience);
        }
        else
        {
            InitArmy(0, 0, 0, 0, 0, 0, 0, 0, 200, global::BuildingType.Fortress);
            InitResources(0, 0, 0, 0, 0, 0, 0);
        }
        if (scoutReport.Knight != null)
        {
            InitKnight(scoutReport.Knight.Level, scoutReport.Knight.Portrait, scoutReport.Knight.Name);
        }
        else
        {
            // Level -1 hides the knight panel and clears IsOverFlow.
            InitKnight(-1, 0, string.Empty);
        }

        // HaveContent is only known once all three sections are filled, so the summary is written
        // again here with the extra line added when nothing was found.
        if(!HaveContent)
        {
            
            detail+="\nNo enemies there.";
        }
        InitSumary(subject, string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime), detail);
    }

    /// <summary>
    /// A convoy report lists the delivered troops and resources, then marks in red each shown
    /// resource that also had a loss.
    /// </summary>
    private void InitConvoyArrival(Data_ReportConvoyArrival arrival)
    {


        InitArmy(arrival.Swordsmen, arrival.Halbert, arrival.Archers, arrival.Crossbow, arrival.Cavalry,
            arrival.Knights, arrival.Cannons, 0, 100, BuildingType.Fortress);
        InitResources(arrival.Food, arrival.Gold, arrival.Ore, arrival.Wood, arrival.PreciousStone,
            arrival.Population, 0);
        InitKnight(arrival.KnightLevel, arrival.Profire, arrival.KnightName);
        Resource[] lostResource = new Resource[]{

           new Resource{Type = Enum_ResourceType.Food, Number= arrival.LostFood},
           new Resource{ Type = Enum_ResourceType.Ore, Number = arrival.LostOre},
           new Resource{Type = Enum_ResourceType.Population, Number = arrival.LostPopulation},
           new Resource{Type = Enum_ResourceType.PreciousStone, Number = arrival.LostPreciousStone},
           new Resource{Type = Enum_ResourceType.Wood, Number = arrival.LostWood}

        };
        // Clears the red mark on every row first, because rows are pooled and could keep the mark
        // from an earlier report.
        for (int i = 0; i < ResourcesTable.Count; i++)
        {
            ResourcesTable[i].Lost = false;
        }
        bool IsLost = false;
        // A row is marked only when its type has a positive lost amount and the resource itself
        // was delivered, since InitResources builds rows only for amounts above zero. Example:
        // LostWood 5 with 300 wood delivered turns the wood label red, while LostOre 5 with no ore
        // delivered marks nothing.
        foreach (var item in lostResource)
        {
            for (int j = 0; j < ResourcesTable.Count; j++)
            {
                if (ResourcesTable[j].Resource.Type == item.Type && item.Number > 0)
                {
                    ResourcesTable[j].Lost = true;
                    IsLost = true;
                }
            }
        }

        // The first arrival shows TimeAfter divided by 60 (90 gives 1.5). Later arrivals switch to
        // the "arrived to" text, or to the "lost" text when a row was marked. A first arrival with
        // losses keeps the time message.
        string detail = string.Format(GameData.Language["UI_Report_Convoy_arrived"], arrival.TimeAfter / 60f);
        Enemies.text = "Military";
        if (!arrival.IsFirst)
        {
            detail = GameData.Language["UI_Report_Convoy_arrived_To"];
        }
        if (!arrival.IsFirst && IsLost)
        {
            detail = GameData.Language["UI_Report_Convoy_arrived_lost"];
        }
        InitSumary(UI_Reports.GetSubject(ReportTitle.Type), string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime), detail);
    }

    /// <summary>
    /// The detail line is the localised army-arrived text with the building name, its level and the
    /// bracketed position. Relocation carries no resources, so that panel is hidden.
    /// </summary>
    private void InitRelocated(Data_ReportArmyArrived arrived)
    {
        string subject = string.Format(GameData.Language["UI_Report_Army_Arrived"],
            Global_Func.GetBuildingName((global::BuildingType)arrived.BuildType), arrived.Level, string.Format("({0})", UI_Reports.GetPosition(arrived.Position)));
        Enemies.text = "Military";
        InitSumary(UI_Reports.GetSubject(ReportTitle.Type), string.Format("{0:yyyy/MM/dd HH:mm:ss}", ReportTitle.CreateTime), subject);
        InitArmy(arrived.Swordsmen, arrived.Halbert,
                     arrived.Archers, arrived.Crossbow, arrived.Cavalry,
                     arrived.Knights, arrived.Cannons, 0, 200, global::BuildingType.Fortress);
        InitResources(0, 0, 0, 0, 0, 0, 0);
        InitKnight(arrived.KnightLevel, arrived.Profire, arrived.KnightName);
    }

    /// <summary>
    /// Lists the troop types in a fixed display order and keeps only those with a positive count.
    /// Lancers are stored under the Knights military type. The table is resized to the kept count
    /// before the rows are filled by index.
    /// </summary>
    private void InitArmy(int swordsmen, int haldbertmen, int archers, int crossbow, int cavalry,
        int lancers, int cannons, int barbarians, int result, global::BuildingType type)
    {
        ScoutTroopRow<string, int, string, Enum_MilitaryType>[] ordreOfDisplayArms = new ScoutTroopRow<string, int, string, Enum_MilitaryType>[]{
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Swordsmen", swordsmen, string.Empty, Enum_MilitaryType.Swordsmen),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Halbertmen", haldbertmen, string.Empty, Enum_MilitaryType.Halbert),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Archers", archers, string.Empty, Enum_MilitaryType.Archers),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Crossbow", crossbow, string.Empty, Enum_MilitaryType.Crossbow),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Cavalry", cavalry, string.Empty, Enum_MilitaryType.Cavalry),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Lancers", lancers, string.Empty, Enum_MilitaryType.Knights),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Cannons", cannons, string.Empty, Enum_MilitaryType.Cannons),
            new ScoutTroopRow<string, int, string, Enum_MilitaryType>("Barbarians", barbarians, string.Empty, Enum_MilitaryType.Barbarians)

        };
        List<Military> militaries = new List<Military>();

        foreach (ScoutTroopRow<string, int, string, Enum_MilitaryType> item in ordreOfDisplayArms)
        {
            if (item.Number > 0)
            {
                militaries.Add(new Military
                {
                    BType = type,
                    Name = item.Name,
                    ScoutResult = result,
                    Number = item.Number,
                    Type = item.Type
                });
            }
        }
        // An empty troop list hides the panel and clears IsOverFlow; a non-empty one sets
        // HaveContent.
        bool have = militaries.Count > 0;
        _2_EnemiesPanel.gameObject.SetActiveRecursively(have);
        MilitaryTable.Count = militaries.Count;
        int i = 0;
        foreach (Military item in militaries)
        {
            MilitaryTable[i].Military = item;
            i++;
        }
        EnemiesTable.repositionNow = true;
        ResetWidget();
        if (!have)
        {
            IsOverFlow = false;
        }
        else
        {
            HaveContent = true;
        }
    }

    /// <summary>
    /// Builds resource rows in a fixed order, and only amounts above zero get a row. Experience has
    /// no resource icon lookup: it uses a fixed sprite name and the Unknown type, so the convoy
    /// loss check never matches it.
    /// </summary>
    private void InitResources(int food, int gold, int ore, int wood, int preciousStone, int population, int exp)
    {
        ScoutResourceRow<string, int, Enum_ResourceType>[] ordreOfResources = new ScoutResourceRow<string, int, Enum_ResourceType>[]{

            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.Food), food,Enum_ResourceType.Food),
            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.Gold), gold,Enum_ResourceType.Gold),
            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.Ore), ore,Enum_ResourceType.Ore),
            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.Wood), wood,Enum_ResourceType.Wood),
            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.PreciousStone), preciousStone,Enum_ResourceType.PreciousStone),
            new ScoutResourceRow<string, int,Enum_ResourceType>(Global_Func.GetResourceIcon(Enum_ResourceType.Population), population,Enum_ResourceType.Population),
            new ScoutResourceRow<string, int,Enum_ResourceType>("Experience_Earned", exp,Enum_ResourceType.Unknown),


        };
        List<Resource> resources = new List<Resource>();

        foreach (ScoutResourceRow<string, int, Enum_ResourceType> item in ordreOfResources)
        {
            if (item.Number > 0)
            {
                resources.Add(new Resource
                {
                    Icon = item.Icon,
                    Number = item.Number,
                    Type = item.Type
                });
            }

        }
        // Showing or hiding the panel follows the same rule as InitArmy: no rows hides it and
        // clears IsOverFlow, while any row sets HaveContent.
        bool have = resources.Count > 0;
        _4_ResourecesPanel.gameObject.SetActiveRecursively(have);
        int i = 0;
        // Count is set before the loop so that the pool holds exactly as many rows as resources,
        // and surplus rows from a previous report are removed.
        ResourcesTable.Count = resources.Count;
        foreach (var item in resources)
        {
            ResourcesTable[i].Resource = item;
            i++;
        }
        TableSpoils.repositionNow = true;
        ResetWidget();
        if (have)
        {
            HaveContent = true;
        }
        if (!have)
        {
            IsOverFlow = false;
        }
    }

    /// <summary>
    /// Only a level above zero shows the knight panel; zero or below hides it, clears IsOverFlow
    /// and stops there. A new avatar helper is bound to the avatar transform on every call, and the
    /// portrait value is passed as its Portrait.
    /// </summary>
    private void InitKnight(int level, int profire, string knightName)
    {
        _3_KnightPanel.gameObject.SetActiveRecursively(level > 0);
        if (level <= 0)
        {
            IsOverFlow = false;
            return;
        }
        ReportKnightAvatar knightAvatar = new ReportKnightAvatar();
        knightAvatar.OnCreate(knight_avatar);
        knightAvatar.Knight = new Data_Knight { Level = level, Portrait = profire, Name = knightName };
        HaveContent = true;
    }
    /// <summary>
    /// Title goes to the Sumary label, and the summary text goes to the Detail label.
    /// </summary>
    private void InitSumary(string title, string date, string sumary)
    {
        Sumary.text = title;
        Date.text = date;
        Detail.text = sumary;
    }
    private void SetTitle(string titleName)
    {
        Title.text = titleName;
    }

    /// <summary>
    /// True only while every section filled so far has content; InitContent reads it to enable or
    /// disable dragging.
    /// </summary>
    bool IsOverFlow { get; set; }

    /// <summary>
    /// Starts with the body hidden; InitContent reactivates it once a report is loaded.
    /// </summary>
    public override void InitUI()
    {
        base.InitUI();
        BodyPanel.gameObject.SetActiveRecursively(false);
    }
}
