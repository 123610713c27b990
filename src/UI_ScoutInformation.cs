/*
 * Builds the contents of a scouting window for one building and redraws them as stacked panels.
 * The public SetData remembers the target and routes it. Buildings the local player owns, other
 * than barbarian villages, are filled from live territory data by SetMyScout. Any other building
 * sends a report query to the server and is filled from the stored scout report by SetScoutData.
 * Both paths fill four shared lists (knights, troops, resources, buildings), with Fill supplying
 * the building list; OnScoutDataUpdate then destroys Body's old children and lays out one panel
 * per non-empty list, while UpdateUIData repeats the routing without sending the query again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TerritoryMessage;
/// <summary>
/// 侦查信息窗口。
/// </summary>
public class UI_ScoutInformation : UIGameWindow
{
    //成员
    public List<ScoutKnight> mScoutKnightList = new List<ScoutKnight>();
    /// <summary>
    /// These lists are cleared at the start of each private SetData call and refilled by
    /// SetScoutData or SetMyScout. OnScoutDataUpdate draws one panel for each list that has
    /// entries.
    /// </summary>
    public List<ScoutMilitary> mScoutMilitaryList = new List<ScoutMilitary>();
    public List<ScoutResource> mScoutResourceList = new List<ScoutResource>();
    public List<ScoutBuilding> mScoutBuildingList = new List<ScoutBuilding>();
    /// <summary>
    /// Chooses which branch Fill takes and which panels OnScoutDataUpdate may draw. Building panels
    /// appear only for Fortress and Castle.
    /// </summary>
    public ScoutType mScoutType;
    /// <summary>
    /// Read while drawing troop icons, to switch to the Barbarians_ sprites when the target is a
    /// barbarian village.
    /// </summary>
    BuildingSuper mBuildingSuper;

    //面板信息。
    UILabel Title;
    UILabel NoContact;
    UILabel TimeLabel;
    UIPanel BodyPanel;
    UISlicedSprite ScoutInfo_windows;
    /// <summary>
    /// Template for building icons. Like the other templates, OnCreate moves it out of Body so the
    /// clearing step never destroys it.
    /// </summary>
    UIFilledTexture Icon1; 
    //脚本中用到的物体
    Transform ScoutPanel;
    Transform Item0;
    Transform knightAvatar;
    /// <summary>
    /// Every child of Body is destroyed at the start of each redraw, so only generated panels may
    /// live under it.
    /// </summary>
    Transform Body;//用于装描述的物体。 

    //常量
    readonly int PanelTitleInterval = 35;
    /// <summary>
    /// Horizontal step between the two columns in every panel. It is also the vertical row step in
    /// the knight, troop and building panels.
    /// </summary>
    readonly int KnightIconInterval = 105;
    /// <summary>
    /// Vertical row step used only by the resource panel, whose rows are shorter than icon rows.
    /// </summary>
    readonly int ResourceIconInterval = 35;  

    //变量
    List<GameObject> items = new List<GameObject>();//用于清除子物体。

    //接口
    /// <summary>
    /// 拿到建筑的侦察报告的数据
    /// </summary>
    private void GetScoutData(BuildingSuper buildingSuper, ScoutType scoutType)
    {
        // Only sends the request by building ID and does not wait for a reply. SetScoutData,
        // called right after, reads whatever report is already stored.
        GameData.GameLogic.CurrentTerritory.Session.RPC_C2GS_QueryReportDataForScout(buildingSuper.ID);
    }

    /// <summary>
    /// 设置侦查信息。
    /// </summary>
    protected void SetScoutData(BuildingSuper buildingSuper, ScoutType scoutType)
    {
        // Kept for the barbarian-village check when troop icons are drawn.
        mBuildingSuper = buildingSuper;
        DateTime dateTime = DateTime.MinValue;
        // Looks up the stored report by target ID. dateTime receives the report's time, and
        // MinValue there is treated below as an unknown time.
        Report.Data_ReportScout data = GameData.GameLogic.CurrentTerritory.GetScoutByTargetID(buildingSuper.ID, out dateTime);
        // A report whose title names a different building is discarded, which leads to the
        // collapsed no-contact layout.
        if (data != null && data.Title.Building != buildingSuper.ID)
            data = null;      
        // The time label is switched on here, and each branch below hides or moves it as needed.
        TimeLabel.gameObject.SetActiveRecursively(true);
        NoContact.text = GameData.Language["UI_ScoutInformation_NoContact2"];        
        Title.text = GameData.Language["UI_ScoutInformation_Title1"];        
        mScoutType = scoutType;
        // Collapsed layout: the window frame is shrunk to 110 high and moved down to -190, leaving
        // only the title and the no-contact text.
        if (data == null)
        {
            TimeLabel.gameObject.SetActiveRecursively(false);
            BodyPanel.gameObject.SetActiveRecursively(false);            
            ScoutInfo_windows.transform.LocalScaleY(110);
            ScoutInfo_windows.transform.LocalPositionY(-190);
            Title.transform.LocalPositionY(-210);
            NoContact.gameObject.SetActiveRecursively(true);
        }
        else if (data.Knight == null && buildingSuper.mUnion.mData.Type != BuildingType.BarbarianVillage)
        {
            TimeLabel.gameObject.SetActiveRecursively(true);
            TimeLabel.transform.LocalPositionY(-225);
            BodyPanel.gameObject.SetActiveRecursively(false);
            ScoutInfo_windows.transform.LocalScaleY(110);
            ScoutInfo_windows.transform.LocalPositionY(-190);
            Title.transform.LocalPositionY(-210);
            NoContact.text = GameData.Language["UI_ScoutInformation_NoContact3"];
            NoContact.gameObject.SetActiveRecursively(true);
        }
        else
        {
            // Full layout: the frame is 450 high at y 0, and the time label sits near the top at
            // -35.
            TimeLabel.transform.LocalPositionY(-35);           
            TimeLabel.gameObject.SetActiveRecursively(true);
            // A MinValue time hides the label instead of showing an age.
            if (dateTime != DateTime.MinValue)
            {
                double deltaTime = 0;
                deltaTime = (TerritoryTime.GetServerTime() - dateTime).TotalSeconds;
                TimeSpan time = TimeSpan.FromSeconds(deltaTime);
                // The 1.5 thresholds match the "{0:0}" rounding. For example, 5400 s is 1.5 hours
                // and prints "2" with the plural, while 90000 s is about 1.04 days and prints "1"
                // with the singular. The suffix keeps two spaces before "ago".
                if (deltaTime >= 24 * 3600)
                {
                    TimeLabel.text = string.Format("{0:0} {1}", time.TotalDays, (time.TotalDays >= 1.5 ? " days" : " day") + "  ago");
                }
                else if (deltaTime >= 3600)
                {
                    TimeLabel.text = string.Format("{0:0} {1}", time.TotalHours, (time.TotalHours >= 1.5 ? " hours" : " hour") + "  ago");
                }
                else if (deltaTime >= 60)
                {
                    TimeLabel.text = string.Format("{0:0} {1}", time.TotalMinutes, (time.TotalMinutes >= 1.5 ? " minutes" : " minute") + "  ago");
                }
                else
                {
                    // Reports under 60 seconds old always read as one minute.
                    TimeLabel.text = string.Format("{0:0} {1}", 1, " minute ago");
                }
            }
            else
            {
                TimeLabel.gameObject.SetActiveRecursively(false);
            }              
            // The no-contact text is hidden and the body panel restored, because an earlier call
            // may have collapsed the window.
            NoContact.gameObject.SetActiveRecursively(false);
            BodyPanel.gameObject.SetActiveRecursively(true);           
            ScoutInfo_windows.transform.LocalScaleY(450);
            ScoutInfo_windows.transform.LocalPositionY(0);
            Title.transform.LocalPositionY(-20);

            // At most one knight comes from a report.
            mScoutKnightList.Clear();
            if (data.Knight != null)
            {
                ScoutKnight knight = new ScoutKnight();
                knight.level = data.Knight.Level;
                knight.name = data.Knight.Name;
                knight.portrait = data.Knight.Portrait.ToString();
                mScoutKnightList.Add(knight);
            }
            ScoutMilitary mary = new ScoutMilitary();
            if (data.ResTro != null)
            {
                // Indexed by the integer value of Enum_MilitaryType, so slot 0 is filler and the
                // order must follow the enum from Swordsmen to Barbarians. A new troop type needs
                // both an entry here and a wider loop bound.
                int[] mary_num = { 0, data.ResTro.Swordsmen, data.ResTro.Halbert, data.ResTro.Archers, data.ResTro.Crossbow, data.ResTro.Cavalry, data.ResTro.Knights, data.ResTro.Cannons, data.ResTro.Barbarians };
                // Types with zero or negative counts are skipped, so an empty troop report draws
                // no troop panel.
                for (Enum_MilitaryType type = Enum_MilitaryType.Swordsmen; type <= Enum_MilitaryType.Barbarians; ++type)
                {
                    if (mary_num[(int)type] <= 0)
                        continue;
                    mary = new ScoutMilitary();
                    mary.type = type;
                    // Counts go through FormatArmyNumber together with the report title's Score
                    // instead of being shown raw.
                    mary.count = Global_Func.FormatArmyNumber(mary_num[(int)type], data.Title.Score);
                    mScoutMilitaryList.Add(mary);
                }
            }
            ScoutResource resource = new ScoutResource();
            mScoutResourceList.Clear();
            if (data.ResTro != null)
            {
                // Laid out the same way as the troop array, with slot 0 as filler and Wood through
                // Population at their enum values.
                int[] res = { 0, data.ResTro.Wood, data.ResTro.Food, data.ResTro.Ore, data.ResTro.Gold ,data.ResTro.PreciousStone,data.ResTro.Population};
                for (Enum_ResourceType type = Enum_ResourceType.Wood; type <= Enum_ResourceType.Population; ++type)
                {
                    if (res[(int)type] <= 0)
                        continue;
                    resource = new ScoutResource();
                    resource.type = type;
                    resource.count = Global_Func.FormatNumber(res[(int)type]);
                    mScoutResourceList.Add(resource);
                }
            }
                       
            // The building list is rebuilt from current territory data by Fill, not from the
            // report.
            mScoutBuildingList.Clear();
            Fill(buildingSuper);
            OnScoutDataUpdate();
        }
    }

    /// <summary>
    /// Adds one entry per matching building type. For Castle it takes the owner's buildings in the
    /// Castle scene, and for Fortress the owner's buildings whose scene number equals this
    /// fortress's ID; other scout types leave the list empty. A null result from FindAllBuilding
    /// also adds nothing.
    /// </summary>
    private void Fill(BuildingSuper buildingSuper)
    {
        if (mScoutType == ScoutType.Castle)
        {
            List<Data_Building> AllBuilding = GameData.GameLogic.CurrentTerritory.FindAllBuilding(i => i.Owner == buildingSuper.mUnion.mData.Owner && i.Scene == Enum_Scene.Castle);
            if (AllBuilding != null)
            {
                foreach (var item in AllBuilding)
                {
                    ScoutBuilding scoutBuilding = new ScoutBuilding();
                    scoutBuilding.type = item.Type;
                    mScoutBuildingList.Add(scoutBuilding);
                }
            }
        }
        if (mScoutType == ScoutType.Fortress)
        {
            // Here the fortress's building ID is compared with each building's scene value cast to
            // int.
            List<Data_Building> AllBuilding = GameData.GameLogic.CurrentTerritory.FindAllBuilding(i => i.Owner == buildingSuper.mUnion.mData.Owner && (int)i.Scene == buildingSuper.mUnion.mData.ID);
            if (AllBuilding != null)
            {
                foreach (var item in AllBuilding)
                {
                    ScoutBuilding scoutBuilding = new ScoutBuilding();
                    scoutBuilding.type = item.Type;
                    mScoutBuildingList.Add(scoutBuilding);
                }
            }
        }
    }
    /// <summary>
    /// Fills the lists for the player's own building from live data rather than a report.
    /// Harvesters show their quartered knight, that knight's troops and hourly upkeep. The upgraded
    /// town center shows empire knights and the protagonist's troops, and a fortress shows its
    /// stationed knights and troops. Every path ends with Fill and a redraw.
    /// </summary>
    protected void SetMyScout(BuildingSuper buildingSuper, ScoutType scoutType)
    {
        mScoutType = scoutType;
        NoContact.text = GameData.Language["UI_ScoutInformation_NoContact1"];
        Title.text = GameData.Language["UI_ScoutInformation_Title2"];
        int position = -1;
        // The harvester knight is matched by this position together with the current scene.
        position = buildingSuper.mUnion.mData.Position;
        if (GameData.GameLogic.CurrentTerritory.isHarvester(buildingSuper.mUnion.mData.Type))
        {
            // Only a knight of the local player quartered at this position in the current scene
            // counts. Without one, the window collapses and shows NoContact1.
            Data_Knight owner_Knight = GameData.GameLogic.CurrentTerritory.KnightList.Find(i => i.Master == GameData.GameLogic.mUser.mPlayer && i.QuarteredPosition == position && i.QuarteredScene == (int)GameData.GameLogic.CurrentScene);
            TimeLabel.gameObject.SetActiveRecursively(true);
            NoContact.gameObject.SetActiveRecursively(false);
            BodyPanel.gameObject.SetActiveRecursively(true);
            ScoutInfo_windows.transform.LocalScaleY(450);
            ScoutInfo_windows.transform.LocalPositionY(0);
            Title.transform.LocalPositionY(-20);

            if (owner_Knight == null)
            {
                TimeLabel.gameObject.SetActiveRecursively(false);
                BodyPanel.gameObject.SetActiveRecursively(false);
                ScoutInfo_windows.transform.LocalScaleY(110);
                ScoutInfo_windows.transform.LocalPositionY(-190);
                Title.transform.LocalPositionY(-210);
                NoContact.gameObject.SetActiveRecursively(true);
            }
            else
            {
                mScoutKnightList.Clear();
                ScoutKnight knight = new ScoutKnight();
                knight.level = owner_Knight.Level;
                knight.name = owner_Knight.Name;
                knight.portrait = owner_Knight.Portrait.ToString();
                mScoutKnightList.Add(knight);

                // Each troop type with a non-zero count is listed, and its upkeep is added to the
                // totals below.
                ScoutMilitary mary = new ScoutMilitary();

                // Despite their names, these hold resource totals. swordsmanNumber holds gold,
                // halberterNumber food, archerNumber ore, crossbowNumber precious stone and
                // cavalryNumber wood.
                int swordsmanNumber = 0;
                int halberterNumber = 0;
                int archerNumber = 0;
                int crossbowNumber = 0;
                int cavalryNumber = 0;

                // Troop type data is chosen by both type ID and the territory's numerical model,
                // so the same type can carry different costs per territory.
                int territoryModel = GameData.GameLogic.CurrentTerritory.TerritoryData.TerritoryModel;
                foreach (Enum_MilitaryType type in Data_Military.KnigthMilitary)
                {
                    int number = owner_Knight.GetMilitaryNumber(type);
                    if (number == 0)
                    {
                        continue;
                    }
                    mary = new ScoutMilitary();
                    mary.type = type;
                    mary.count = number.ToString();
                    mScoutMilitaryList.Add(mary);

                    Data_MilitaryType typeData = GameData.Instance.mMilitaryTypeList.Find(i => i.NumericalModel == territoryModel && i.ID == type);
                    if (typeData != null)
                    {
                        // Each per-unit cost is multiplied by the count and by 3600, then
                        // truncated to int. For example, a gold cost of 0.01 with 10 units adds
                        // 360 to swordsmanNumber.
                        swordsmanNumber += (int)(typeData.KeepUp_GoldCost * number * 3600f);
                        halberterNumber += (int)(typeData.KeepUp_FoodCost * number * 3600f);
                        archerNumber += (int)(typeData.KeepUp_OreCost * number * 3600f);
                        crossbowNumber += (int)(typeData.KeepUp_PreciousStoneCost * number * 3600f);
                        cavalryNumber += (int)(typeData.KeepUp_WoodCost * number * 3600f);
                    }
                }

                mScoutResourceList.Clear();
                // Reorders the totals into the resource enum's slots: Wood, Food, Ore, Gold,
                // PreciousStone. The loop stops at PreciousStone, so six entries are enough.
                int[] res = { 0, cavalryNumber, halberterNumber, archerNumber, swordsmanNumber, crossbowNumber };
                ScoutResource resource = new ScoutResource();
                for (Enum_ResourceType type = Enum_ResourceType.Wood; type <= Enum_ResourceType.PreciousStone; ++type)
                {
                    if (res[(int)type] <= 0)
                        continue;
                    resource = new ScoutResource();
                    resource.type = type;
                    resource.count = res[(int)type].ToString();
                    mScoutResourceList.Add(resource);
                }
                // This draws once here, and the call after Fill at the end of the method redraws
                // everything again.
                OnScoutDataUpdate();
            }
        }
        else if (buildingSuper.mUnion.mData.Type == BuildingType.TownCenter_pro)
        {
            // Takes knights from the whole empire whose OriginalTerritory is 0, not only those in
            // the current territory.
            List<Data_Knight> knightList = GameData.GameLogic.GetEmpire().KnightList.FindAll(i => i.OriginalTerritory == 0);
            TimeLabel.gameObject.SetActiveRecursively(false);
            if (knightList.Count == 0)
            {
                BodyPanel.gameObject.SetActiveRecursively(false);
                ScoutInfo_windows.transform.LocalScaleY(110);
                ScoutInfo_windows.transform.LocalPositionY(-190);
                Title.transform.LocalPositionY(-210);
                NoContact.gameObject.SetActiveRecursively(true);
            }
            else
            {
                // Knights are ordered by name with String.Compare, which gives a stable display
                // order between redraws.
                knightList.Sort((l, r) => { return String.Compare(l.Name, r.Name); });
                NoContact.gameObject.SetActiveRecursively(false);
                BodyPanel.gameObject.SetActiveRecursively(true);
                ScoutInfo_windows.transform.LocalScaleY(450);
                ScoutInfo_windows.transform.LocalPositionY(0);
                Title.transform.LocalPositionY(-20);               
                mScoutKnightList.Clear();
                foreach (Data_Knight item in knightList)
                {
                    if (item == null)
                        continue;
                    ScoutKnight knight = new ScoutKnight();
                    knight.level = item.Level;
                    knight.name = item.Name;
                    knight.portrait = item.Portrait.ToString();
                    mScoutKnightList.Add(knight);
                }
            }

            // Troops are listed even when no knight was found, so the window can stay collapsed
            // while the troop list is filled.
            ScoutMilitary mary = new ScoutMilitary();
            foreach (Enum_MilitaryType type in Data_Military.KnigthMilitary)
            {
                int number = GameData.Instance.mProtagonist.mMilitary.GetMilitaryNumber(type);
                if (number == 0)
                {
                    continue;
                }
                mary = new ScoutMilitary();
                mary.type = type;
                mary.count = number.ToString();
                mScoutMilitaryList.Add(mary);
            }
        }
        else if (buildingSuper.mUnion.mData.Type == BuildingType.Fortress)
        {
            Data_Building targetData = buildingSuper.mUnion.mData;
            // A knight belongs to the fortress when its master is the fortress owner and its
            // BelongScene equals the fortress ID.
            List<Data_Knight> knightList = GameData.GameLogic.CurrentTerritory.KnightList.FindAll(i => i.Master == targetData.Owner && (int)i.BelongScene == targetData.ID);
            TimeLabel.gameObject.SetActiveRecursively(false);
            if (knightList.Count == 0)
            {
                BodyPanel.gameObject.SetActiveRecursively(false);
                ScoutInfo_windows.transform.LocalScaleY(110);
                ScoutInfo_windows.transform.LocalPositionY(-190);
                Title.transform.LocalPositionY(-210);
                NoContact.gameObject.SetActiveRecursively(true);
            }
            else
            {
                knightList.Sort((l, r) => { return String.Compare(l.Name, r.Name); });
                NoContact.gameObject.SetActiveRecursively(false);
                BodyPanel.gameObject.SetActiveRecursively(true);
                ScoutInfo_windows.transform.LocalScaleY(450);
                ScoutInfo_windows.transform.LocalPositionY(0);
                Title.transform.LocalPositionY(-20);               
                mScoutKnightList.Clear();
                foreach (Data_Knight item in knightList)
                {
                    if (item == null)
                        continue;
                    ScoutKnight knight = new ScoutKnight();
                    knight.level = item.Level;
                    knight.name = item.Name;
                    knight.portrait = item.Portrait.ToString();
                    mScoutKnightList.Add(knight);
                }

                ScoutMilitary mary = new ScoutMilitary();
                // Troops come from the single military record whose building ID and owner match
                // the fortress. If no record exists, no troop panel is drawn.
                Data_Military military = GameData.GameLogic.CurrentTerritory.MilitaryList.Find(i => i.BuildingID == targetData.ID && i.Owner == targetData.Owner);
                if (military != null)
                {
                    foreach (Enum_MilitaryType type in Data_Military.KnigthMilitary)
                    {
                        int number = military.GetMilitaryNumber(type);
                        if (number == 0)
                        {
                            continue;
                        }
                        mary = new ScoutMilitary();
                        mary.type = type;
                        mary.count = number.ToString();
                        mScoutMilitaryList.Add(mary);
                    }
                }
            }
        }
        // Runs after every branch, including building types that matched none. The building list
        // is refilled and all panels are redrawn, and the time label is hidden last, so
        // own-building views never show a time.
        Fill(buildingSuper);
        OnScoutDataUpdate();
        TimeLabel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Redraws with isUpdate true, so a stored target is re-read without sending another report
    /// query. Nothing happens until SetData has run once.
    /// </summary>
    public override void UpdateUIData()
    {
        base.UpdateUIData();
        if (building != null)
        {
            SetData(building, scoutType, true);
        }
    }

    /// <summary>
    /// Remembered by the public SetData so that UpdateUIData can repeat the same view.
    /// </summary>
    BuildingSuper building;
    ScoutType scoutType;

    public void SetData(BuildingSuper buildingSuper, ScoutType scoutType)
    {
        building = buildingSuper;
        this.scoutType = scoutType;
        SetData(buildingSuper, scoutType, false);
    }

    /// <summary>
    /// Clears all four lists first, because SetScoutData appends troops without clearing them
    /// itself. It then routes own buildings, except barbarian villages, to live data and everything
    /// else to the stored report.
    /// </summary>
    private void SetData(BuildingSuper buildingSuper, ScoutType scoutType, bool isUpdate)
    {
        mBuildingSuper = buildingSuper;
        mScoutKnightList.Clear();
        mScoutMilitaryList.Clear();
        mScoutResourceList.Clear();
        mScoutBuildingList.Clear();
        if (buildingSuper.mUnion.mData.Owner == GameData.GameLogic.mUser.mPlayer && buildingSuper.mUnion.mData.Type != BuildingType.BarbarianVillage)
        {
            SetMyScout(buildingSuper, scoutType);
        }
        else
        {
            // The server query is sent only on the first display and not on refreshes.
            if (!isUpdate)
            {
                GetScoutData(buildingSuper, scoutType);
            }
            SetScoutData(buildingSuper, scoutType);
        }
    }

    /// <summary>
    /// Rebuilds Body from the four lists. Panels are stacked downward in a fixed order (knights,
    /// troops, resources, buildings), starting 60 below Body's origin. Each panel takes the running
    /// offset, and the offset then grows by the panel height plus 3.
    /// </summary>
    private void OnScoutDataUpdate()
    {
        //计算出窗口的上下边缘。
        int currResourcesLoc = 60;

        //清除上一次绘制的图标
        for (int index = 0; index < Body.GetChildCount(); ++index)
        {
            // Children are collected first and then destroyed, so the index loop is not walking a
            // child list that is being changed.
            items.Add(Body.GetChild(index).gameObject);
        }
        foreach (GameObject item in items)
        {
            UnityEngine.Object.Destroy(item);
        }
        items.Clear();
        
        //绘制面板。
        if (mScoutType == ScoutType.Fortress || mScoutType == ScoutType.Castle || mScoutType == ScoutType.Harvest || mScoutType == ScoutType.NormalBuilding)
        {
            // Knight, troop and resource panels are drawn for these four scout types, and only
            // when their list has entries.
            if (mScoutKnightList.Count > 0)
            {
                //绘制骑士框。
                Transform mainPanel = null;
                // Each panel is a copy of the hidden ScoutPanel template, made visible and
                // parented under Body.
                GameObject knightPanel = UnityEngine.Object.Instantiate(ScoutPanel.gameObject) as GameObject;
                knightPanel.SetActiveRecursively(true);
                knightPanel.transform.parent = Body.gameObject.transform;
                mainPanel = knightPanel.GetComponent<Transform>();
                int index = 0;
                Vector3 pos;
                pos = new Vector3();
                foreach (ScoutKnight item in mScoutKnightList)
                {
                    //绘制头像
                    ReportKnightAvatar reportKnightAvatar = new ReportKnightAvatar();
                    GameObject fullKnight = (GameObject)UnityEngine.Object.Instantiate(knightAvatar.gameObject);
                    fullKnight.SetActiveRecursively(true);
                    reportKnightAvatar.OnCreate(fullKnight.transform);
                    // Two-column grid: x is 105 for odd indexes and 0 for even ones, and y drops
                    // 105 every two items. Index 3, for example, lands at (105, -105).
                    pos = new Vector3(KnightIconInterval * (index % 2), -KnightIconInterval * (index / 2));
                    fullKnight.transform.parent = knightPanel.transform;
                    fullKnight.transform.localPosition = pos;
                    fullKnight.transform.localScale = Vector3.one;
                    // A temporary knight is built from the stored fields so the avatar can show
                    // portrait, name and level. The portrait was stored as a string and is parsed
                    // back with Convert.ToInt32.
                    Data_Knight tempKnight = new Data_Knight();
                    tempKnight.Portrait = Convert.ToInt32(item.portrait);
                    tempKnight.Name = item.name;
                    tempKnight.Level = item.level;
                    reportKnightAvatar.Knight = tempKnight;
                    index++;
                }
                //设置标题。
                int frameSize = PanelTitleInterval + (mScoutKnightList.Count + 1) / 2 * KnightIconInterval;
                UILabel title = knightPanel.transform.transform.FindChild("PanelTitle").GetComponent<UILabel>();
                title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel1"];
                //设置大小。
                Transform frame = knightPanel.transform.transform.FindChild("PanelBG");
                if (frame != null)
                {
                    // Frame height is 35 + ((count + 1) / 2) * 105. For 3 knights that gives 2
                    // rows and a height of 245.
                    frame.LocalScaleY(frameSize);
                }
                knightPanel.transform.LocalPositionX(0);
                // Panels are placed at the negated running offset. After a 245-high first panel,
                // the next one starts at -(60 + 245 + 3) = -308.
                knightPanel.transform.LocalPositionY(-currResourcesLoc);
                knightPanel.transform.LocalScaleX(1);
                knightPanel.transform.LocalScaleY(1);
                knightPanel.transform.LocalScaleZ(1);
                //向下调整位置
                currResourcesLoc += frameSize + 3;
            }
        }
        if (mScoutType == ScoutType.Fortress || mScoutType == ScoutType.Castle || mScoutType == ScoutType.Harvest || mScoutType == ScoutType.NormalBuilding)
        {
            if (mScoutMilitaryList.Count > 0)
            {
                Transform mainPanel = null;
                GameObject militaryPanel = UnityEngine.Object.Instantiate(ScoutPanel.gameObject) as GameObject;
                militaryPanel.SetActiveRecursively(true);
                militaryPanel.transform.parent = Body.gameObject.transform;
                mainPanel = militaryPanel.GetComponent<Transform>();
                int index = 0;
                Vector3 pos;
                pos = new Vector3();

                // The troop atlas is loaded from Resources on every redraw and assigned to each
                // icon.
                UIAtlas mainAtlas = ((GameObject)Resources.Load("MainButtonAtlasPrefab", typeof(GameObject))).GetComponent<UIAtlas>();
                foreach (ScoutMilitary item in mScoutMilitaryList)
                {
                    GameObject itemObject = (GameObject)UnityEngine.Object.Instantiate(Item0.gameObject);
                    itemObject.SetActiveRecursively(true);
                    itemObject.transform.parent = militaryPanel.gameObject.transform;
                    // Each troop item is a copy of the Item0 template, whose children Icon0 and
                    // Num0 hold the sprite and the count text.
                    UISlicedSprite icon = itemObject.transform.FindChild<UISlicedSprite>("Icon0");
                    icon.atlas = mainAtlas;
                    UILabel num = itemObject.transform.FindChild<UILabel>("Num0");
                    num.gameObject.SetActiveRecursively(true);
                    switch (item.type)
                    {
                        case Enum_MilitaryType.Archers: 
                            {
                                // Barbarian villages use the Barbarians_ sprite set for every
                                // troop type except Barbarians, which always uses
                                // military_Barbarians.
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Archers";
                                else
                                    icon.spriteName = "military_Archers";
                            } break;
                        case Enum_MilitaryType.Barbarians: 
                            {
                                icon.spriteName = "military_Barbarians";
                            } break;
                        case Enum_MilitaryType.Cannons:
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Cannons";
                                else
                                    icon.spriteName = "military_Cannons";
                            } break;
                        case Enum_MilitaryType.Cavalry:
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Cavalry";
                                else
                                    icon.spriteName = "military_Cavalry";
                            } break;
                        case Enum_MilitaryType.Crossbow:
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Crossbow";
                                else
                                    icon.spriteName = "military_Crossbow";
                            } break;
                        case Enum_MilitaryType.Halbert:
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Halbert";
                                else
                                    icon.spriteName = "military_Halbert";
                            } break;
                        case Enum_MilitaryType.Knights: 
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Knights";
                                else
                                    icon.spriteName = "military_Knights";
                            } break;
                        case Enum_MilitaryType.Swordsmen: 
                            {
                                if (mBuildingSuper.GetBuildingType() == BuildingType.BarbarianVillage)
                                    icon.spriteName = "Barbarians_Swordsmen";
                                else
                                    icon.spriteName = "military_Swordsmen";
                            } break;
                    }
                    // The count is already formatted, so it is shown as stored.
                    num.text = item.count;
                   
                    pos = new Vector3(KnightIconInterval * (index % 2), -KnightIconInterval * (index / 2));
                    itemObject.transform.localPosition = pos;
                    itemObject.transform.localScale = Vector3.one;
                    index++;
                }
                //设置标题。
                int frameSize = PanelTitleInterval + (mScoutMilitaryList.Count + 1) / 2 * KnightIconInterval;
                UILabel title = militaryPanel.transform.transform.FindChild("PanelTitle").GetComponent<UILabel>();
                // Harvest views get their own title for the troop panel, and every other type
                // shares one title.
                if (mScoutType == ScoutType.Harvest)
                {
                    title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel2"];
                }
                else
                {
                    title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel3"];
                }
                //设置大小。
                Transform frame = militaryPanel.transform.transform.FindChild("PanelBG");
                if (frame != null)
                {
                    // Uses the same frame formula as the knight panel. For example, 5 troop types
                    // give 3 rows and a height of 35 + 315 = 350.
                    frame.LocalScaleY(frameSize);
                }
                militaryPanel.transform.LocalPositionX(0);
                militaryPanel.transform.LocalPositionY(-currResourcesLoc);
                militaryPanel.transform.LocalScaleX(1);
                militaryPanel.transform.LocalScaleY(1);
                militaryPanel.transform.LocalScaleZ(1);
                //向下调整位置
                currResourcesLoc += frameSize + 3;
            }
        }
        if (mScoutType == ScoutType.Fortress || mScoutType == ScoutType.Castle || mScoutType == ScoutType.Harvest || mScoutType == ScoutType.NormalBuilding)
        {
            if (mScoutResourceList.Count > 0)
            {
                Transform mainPanel = null;
                GameObject resPanel = UnityEngine.Object.Instantiate(ScoutPanel.gameObject) as GameObject;
                resPanel.SetActiveRecursively(true);
                resPanel.transform.parent = Body.gameObject.transform;
                mainPanel = resPanel.GetComponent<Transform>();
                int index = 0;
                Vector3 pos;
                pos = new Vector3();
                // Resource icons come from the common atlas, not from the troop atlas.
                UIAtlas commonAtlas = ((GameObject)Resources.Load("CommonAtlasPrefab", typeof(GameObject))).GetComponent<UIAtlas>();
                foreach (ScoutResource item in mScoutResourceList)
                {
                    GameObject itemObject = (GameObject)UnityEngine.Object.Instantiate(Item0.gameObject);
                    itemObject.SetActiveRecursively(true);
                    itemObject.transform.parent = resPanel.gameObject.transform;
                    UISlicedSprite icon = itemObject.transform.FindChild<UISlicedSprite>("Icon0");
                    UILabel num = itemObject.transform.FindChild<UILabel>("Num0");
                    icon.atlas = commonAtlas;
                    num.gameObject.SetActiveRecursively(true);
                    switch (item.type)
                    {
                        // Each handled resource type has its own sprite name.
                        case Enum_ResourceType.Food: icon.spriteName = "Icon_Food"; break;
                        case Enum_ResourceType.Gold: icon.spriteName = "Icon_Gold"; break;
                        case Enum_ResourceType.Ore: icon.spriteName = "Icon_Ore"; break;
                        case Enum_ResourceType.PreciousStone: icon.spriteName = "Icon_PreciousStone"; break;
                        case Enum_ResourceType.Wood: icon.spriteName = "Icon_Wood"; break;
                        case Enum_ResourceType.Population: icon.spriteName = "Topbar_left_icon_population"; break;
                    }

                    num.text = item.count;
                    // Keeps the two-column x step of 105, but rows are only 35 apart.
                    pos = new Vector3(KnightIconInterval * (index % 2), -ResourceIconInterval * (index / 2));
                    itemObject.transform.localPosition = pos;
                    itemObject.transform.localScale = Vector3.one;
                    // Icon and count are resized and moved inside each item to fit the shorter
                    // resource rows.
                    icon.transform.localScale = new Vector3(31,27,1);
                    icon.transform.localPosition = new Vector3(23, -30, 0);
                    num.transform.localPosition = new Vector3(90, -46, 0);
                    index++;
                }
                //设置标题。
                int frameSize = PanelTitleInterval + (mScoutResourceList.Count + 1) / 2 * ResourceIconInterval;
                UILabel title = resPanel.transform.transform.FindChild("PanelTitle").GetComponent<UILabel>();
                if (mScoutType == ScoutType.Harvest)
                {
                    title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel4"];
                }
                else
                {
                    title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel5"];
                }
                //设置大小。
                Transform frame = resPanel.transform.transform.FindChild("PanelBG");
                if (frame != null)
                {
                    // Frame height uses the 35 row step. For example, 5 resources give 3 rows and
                    // a height of 35 + 105 = 140.
                    frame.LocalScaleY(frameSize);
                }
                resPanel.transform.LocalPositionX(0);
                resPanel.transform.LocalPositionY(-currResourcesLoc);
                resPanel.transform.LocalScaleX(1);
                resPanel.transform.LocalScaleY(1);
                resPanel.transform.LocalScaleZ(1);
                //向下调整位置
                currResourcesLoc += frameSize + 3;
            }
        }
        // Building panels are drawn only for Fortress and Castle views, matching the cases Fill
        // handles.
        if (mScoutType == ScoutType.Fortress || mScoutType == ScoutType.Castle)
        { 
            if(mScoutBuildingList.Count > 0)
            {
                Transform mainPanel = null;
                GameObject BuildingPanel = UnityEngine.Object.Instantiate(ScoutPanel.gameObject) as GameObject;
                BuildingPanel.SetActiveRecursively(true);
                BuildingPanel.transform.parent = Body.gameObject.transform;
                mainPanel = BuildingPanel.GetComponent<Transform>();
                items.Add(BuildingPanel);
                int index = 0;
                Vector3 pos;
                pos = new Vector3();
                foreach (ScoutBuilding item in mScoutBuildingList)
                {
                    // Building icons are copies of Icon1, with the sprite name chosen from the
                    // building type by GetBuildingSpriteName.
                    GameObject icon = (GameObject)UnityEngine.Object.Instantiate(Icon1.gameObject);
                    icon.SetActiveRecursively(true);
                    icon.transform.parent = BuildingPanel.gameObject.transform;
                    icon.GetComponent<UIFilledTexture>().spriteName = Global_Func.GetBuildingSpriteName(item.type);
                    // Same two-column grid, shifted by (30, -36) and placed at z -2. Index 2, for
                    // example, lands at (30, -141).
                    pos = new Vector3(KnightIconInterval * (index % 2) + 30, -KnightIconInterval * (index / 2) - 36 , -2);
                    icon.transform.localPosition = pos;
                    icon.transform.LocalScaleX(100);
                    icon.transform.LocalScaleY(100);
                    // Each building icon also restores the full 450-high layout, so a view
                    // collapsed earlier for lack of knights reopens whenever buildings are found.
                    NoContact.gameObject.SetActiveRecursively(false);
                    BodyPanel.gameObject.SetActiveRecursively(true);
                    ScoutInfo_windows.transform.LocalScaleY(450);
                    ScoutInfo_windows.transform.LocalPositionY(0);
                    Title.transform.LocalPositionY(-20);               
                    index++;
                }
                //设置标题。
                int frameSize = PanelTitleInterval + (mScoutBuildingList.Count + 1) / 2 * KnightIconInterval;
                UILabel title = BuildingPanel.transform.transform.FindChild("PanelTitle").GetComponent<UILabel>();
                title.text = GameData.Language["UI_ScoutInformation_panelTitleLabel6"];
                //设置大小。
                Transform frame = BuildingPanel.transform.transform.FindChild("PanelBG");
                if (frame != null)
                {
                    frame.LocalScaleY(frameSize);
                }
                BuildingPanel.transform.LocalPositionX(0);
                BuildingPanel.transform.LocalPositionY(-currResourcesLoc);
                // Unlike the other panels, the whole scale is reset in one assignment.
                BuildingPanel.transform.localScale = Vector3.one;
                //向下调整位置
                currResourcesLoc += frameSize + 3;
            }
        }
      
    }

    //实现
    public override void OnCreate()
    {
        // Finds the window's parts and moves every template out of Body. Because OnScoutDataUpdate
        // destroys all of Body's children, a template left inside would be lost on the first
        // redraw.
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;

        
        //获取页面物体的脚本。
        BodyPanel = this.GetChildComponent<UIPanel>("BodyPanel");
        ScoutInfo_windows = this.GetChildComponent<UISlicedSprite>("ScoutInfo_Windows");
        // ScoutPanel is the template for all four panel types. It is reparented to the window root
        // and hidden.
        ScoutPanel = this.GetChildComponent<Transform>("ScoutPanel");
        Body = this.GetChildComponent<Transform>("Body");     
        ScoutPanel.parent = mNGUIPanel.transform;
        ScoutPanel.gameObject.SetActiveRecursively(false);
        TimeLabel = mNGUIPanel.transform.FindChild<UILabel>("TimeLabel");
        Title = mNGUIPanel.transform.FindChild<UILabel>("Title");
        NoContact = mNGUIPanel.transform.FindChild<UILabel>("NoContact");
        // knight_avatar, Item0 and Icon1 are found under Body, so each one is moved to the window
        // root before being hidden.
        knightAvatar = Body.transform.FindChild("knight_avatar");
        knightAvatar.parent = mNGUIPanel.transform;
        knightAvatar.gameObject.SetActiveRecursively(false);
        Item0 = Body.transform.FindChild("Item0");
        Item0.parent = mNGUIPanel.transform;
        Item0.gameObject.SetActiveRecursively(false);
        Icon1 = Body.transform.FindChild("Icon1").GetComponent<UIFilledTexture>();
        Icon1.transform.parent = mNGUIPanel.transform;
        Icon1.gameObject.SetActiveRecursively(false);
    }

    public override void OnShow()
    {
        base.OnShow();       
        // ShowWindow turns on the whole window, the templates too, so they are hidden again.
        ScoutPanel.gameObject.SetActiveRecursively(false);
        knightAvatar.gameObject.SetActiveRecursively(false);
        Item0.gameObject.SetActiveRecursively(false);
        Icon1.gameObject.SetActiveRecursively(false);
        // Body's vertical offset goes back to 0 each time the window is shown, so the stacked
        // panels start at their first position.
        Body.gameObject.transform.LocalPositionY(0);
    }
}
