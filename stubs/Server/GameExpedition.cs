// Stand-in for the game server: knights on the map (arrival, settling, return, recall), the harvesters they build, scout data, bounties and the fog of war.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// The expeditions run on the server's clock (OnTick): at BeginTime + Duration an outbound
/// expedition (Status 1) arrives and is settled, and the returning one (Status 2) is home after
/// its Duration again.
///
/// Settling, a plain rule in place of the real server's battle: the attacker's troops are the
/// knight's (all types together), the defender's are the barbarian village's row of
/// "barbarianVillages" for its level. The side with more troops wins (a tie goes to the
/// defender); the loser loses all its troops, the winner half as many as the loser had (rounded
/// down), taken from its troop types in Enum_MilitaryType order. A won attack brings the
/// village's resources and experience home and ends its bounty. Another player's building is
/// defended by its garrison (its Data_Military), which keeps what is left, and its owner gets the
/// defence report; such a win brings nothing home. A scout brings back what the
/// target holds; an expedition to uncharted land opens the fog on its cell.
///
/// Scouting, a plain rule too: the scout report's score (S, 0 to 100; the client shows its counts
/// exactly at 100, to tens from 50, else to hundreds) is 50 * (the knight's level - the target's
/// level + 1), kept within 0 and 100: a knight a level above the target counts it exactly, one of
/// its level to tens, a lower one to hundreds.
/// </summary>
public partial class GameConnection
{
    private static readonly string[] mForceKeys = { "S", "H", "A", "C", "CY", "K", "CS", "B" };

    /// <summary>
    /// The scene a dispatch goes to: its target building's, else the province (uncharted land).
    /// </summary>
    private int TargetScene(int position)
    {
        JObject target = mState.Buildings.Concat(OthersWorldBuildings()).FirstOrDefault(b => (int)b["Position"] == position && (int)b["Scene"] != 2);
        return target != null ? (int)target["Scene"] : 3;
    }

    /// <summary>
    /// The expedition's SchemaAction (ExpeditionSchemaAction) for a dispatch's schemaAction: the
    /// world map's fortress windows send Enum_BattleAction (Attack 0, Scout 1, Defend 5), the
    /// province's windows ExpeditionSchemaAction itself.
    /// </summary>
    private static int SchemaAction(int scene, int schemaAction)
    {
        if (scene != 1)
        {
            return schemaAction;
        }
        switch (schemaAction)
        {
            case 0: return 1;
            case 1: return 3;
            case 5: return 4;
            default: return schemaAction;
        }
    }

    /// <summary>
    /// Where a dispatch sets out: on the world map the player's fortress, else the province's town
    /// center.
    /// </summary>
    private JToken DispatchOrigin(int scene)
    {
        JObject fortress = mState.Buildings.FirstOrDefault(b => (int)b["Scene"] == 1 && (int)b["Type"] == 25);
        return scene == 1 && fortress != null ? fortress["Position"] : World.Data["provinceOrigin"];
    }

    /// <summary>
    /// An expedition against another player's building of the territory (its position before any
    /// turn back) reaches that player's sessions there too, whose client counts an outbound
    /// (Status 1) battle in its incoming-attack alert.
    /// </summary>
    private void PushToDefender(JObject expedition, int targetPosition)
    {
        JObject target = OthersWorldBuildings().FirstOrDefault(b => (int)b["Position"] == targetPosition);
        if (target == null)
        {
            return;
        }
        foreach (GameConnection connection in Sessions(mState.Territory, (int)target["Owner"]))
        {
            connection.Push("RPC_GS2C_LoadExpedition", "expedition", expedition.DeepClone());
        }
    }

    /// <summary>
    /// The other players' outbound battle expeditions against this player's buildings.
    /// </summary>
    private IEnumerable<JObject> IncomingAttacks()
    {
        return World.States.Where(s => s.Territory == mState.Territory && s.PlayerID != mState.PlayerID).SelectMany(s => s.Expeditions)
            .Where(e => (int)e["Status"] == 1 && (int)e["SchemaAction"] == 1
                && mState.Buildings.Any(b => (int)b["Scene"] == (int)e["Scene"] && (int)b["Position"] == (int)e["TargetPosition"]))
            .ToList();
    }

    /// <summary>
    /// The attacks on their way (Data_IncomingAttack): seconds to arrival, the attacker, the
    /// building attacked, where the attack comes from (a world map position: x * 32 + z, 32 the
    /// mapHeightCount of data/Config/WORLD_MapConfig.xml) and the knight's level and troops.
    /// </summary>
    private void Incoming(JObject q)
    {
        JArray list = new JArray();
        foreach (JObject expedition in IncomingAttacks())
        {
            TerritoryState attacker = World.States.First(s => s.Territory == mState.Territory && s.PlayerID == (int)expedition["PlayerID"]);
            JObject knight = attacker.Knights.FirstOrDefault(k => (int)k["ID"] == (int)expedition["Knight"]);
            JObject target = mState.Buildings.First(b => (int)b["Scene"] == (int)expedition["Scene"] && (int)b["Position"] == (int)expedition["TargetPosition"]);
            JObject item = new JObject();
            item["ETATime"] = (float)(((DateTime)expedition["BeginTime"]).AddSeconds((float)expedition["Duration"]) - DateTime.UtcNow).TotalSeconds;
            item["PlayerID"] = attacker.PlayerID;
            item["PlayerName"] = attacker.Player["PlayerName"];
            item["BuildingType"] = target["Type"];
            // The client shows the cell as (LocationX / 102, LocationX % 102).
            item["LocationX"] = (int)expedition["OriginPosition"] / 32 * 102 + (int)expedition["OriginPosition"] % 32;
            item["LocationY"] = (int)expedition["OriginPosition"] % 32;
            item["KnightLevel"] = knight != null ? knight["Level"] : 0;
            foreach (string name in World.MilitaryNames)
            {
                item[name] = knight != null ? knight[name] : 0;
            }
            list.Add(item);
        }
        Respond(q, 0);
        Push("RPC_GS2C_Incoming", "listIncoming", list);
    }

    /// <summary>
    /// The recalled knight turns back now: the expedition becomes its return leg (which the client
    /// draws from the target, the only point the record holds), as long as it has been on the road.
    /// </summary>
    private void RecallKnight(JObject q)
    {
        int knightID = (int)q["knight"];
        JObject expedition = mState.Expeditions.FirstOrDefault(e => (int)e["Knight"] == knightID && (int)e["Status"] == 1);
        if (expedition == null)
        {
            SetKnightStatus(q, knightID, 5);
            return;
        }
        DateTime now = DateTime.UtcNow;
        double elapsed = Math.Min((now - (DateTime)expedition["BeginTime"]).TotalSeconds, (float)expedition["Duration"]);
        int targetPosition = (int)expedition["TargetPosition"];
        TurnBack(expedition, now, (float)Math.Max(0, elapsed));
        PushToDefender(expedition, targetPosition);
        JObject knight = FindKnight(knightID);
        knight["Status"] = 5;
        Respond(q, 0);
        Push("RPC_GS2C_LoadExpedition", "expedition", expedition.DeepClone());
        Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
    }

    /// <summary>
    /// The march time, by the rule that the client's dispatch window shows
    /// (UIConditionManager.CalcKnightDispatchTime): the straight distance in cells from the
    /// knight's QuarteredPosition to the target (a position is x * 32 + z, 32 the mapHeightCount of
    /// the province's and the world's data/Config/*_MapConfig.xml) over the knight's speed, in
    /// whole seconds rounded down. The speed is the lowest MoveSpeed below 1 (listMilitaryType) of
    /// the troop types that the knight leads, else the knight's own Speed.
    /// </summary>
    private float MarchSeconds(JObject knight, int target)
    {
        int origin = (int)knight["QuarteredPosition"];
        double distance = Math.Sqrt(Math.Pow(origin / 32 - target / 32, 2) + Math.Pow(origin % 32 - target % 32, 2));
        double speed = Enumerable.Range(0, World.MilitaryNames.Length).Where(i => (int)knight[World.MilitaryNames[i]] > 0)
            .Select(i => World.MilitaryTypeRow(mState, i + 1)).Where(r => r != null && (float)r["MoveSpeed"] < 1)
            .Select(r => (double)(float)r["MoveSpeed"]).DefaultIfEmpty((double)knight["Speed"]).Min();
        return (float)Math.Floor(distance / speed);
    }

    /// <summary>
    /// Status 2 (on the way back): the client reads OriginPosition as where the knight is and
    /// TargetPosition as home.
    /// </summary>
    private static void TurnBack(JObject expedition, DateTime now, float duration)
    {
        JToken origin = expedition["OriginPosition"];
        expedition["OriginPosition"] = expedition["TargetPosition"];
        expedition["TargetPosition"] = origin;
        expedition["BeginTime"] = now;
        expedition["Duration"] = duration;
        expedition["Delay"] = 0f;
        expedition["Status"] = 2;
    }

    /// <summary>
    /// Called every second: arrivals are settled and returned knights are quartered again.
    /// </summary>
    private void UpdateExpeditions(DateTime now)
    {
        foreach (JObject expedition in mState.Expeditions.ToList())
        {
            if (((DateTime)expedition["BeginTime"]).AddSeconds((float)expedition["Duration"]) > now)
            {
                continue;
            }
            JObject knight = FindKnight((int)expedition["Knight"]);
            if ((int)expedition["Status"] == 1)
            {
                int targetPosition = (int)expedition["TargetPosition"];
                Arrive(expedition, knight);
                TurnBack(expedition, now, (float)expedition["Duration"]);
                PushToDefender(expedition, targetPosition);
            }
            else
            {
                mState.Expeditions.Remove(expedition);
                if (knight != null && (int)knight["Status"] != 7)
                {
                    knight["Status"] = 3;
                    Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
                }
            }
        }
    }

    private void Arrive(JObject expedition, JObject knight)
    {
        int scene = (int)expedition["Scene"];
        int position = (int)expedition["TargetPosition"];
        JObject target = mState.Buildings.Concat(OthersWorldBuildings()).FirstOrDefault(b => (int)b["Scene"] == scene && (int)b["Position"] == position);
        switch ((int)expedition["SchemaAction"])
        {
            case 1:
                if (target != null && knight != null)
                {
                    Attack(knight, target);
                }
                break;
            case 3:
                // A scout reads a barbarian village's row: the player's own province targets.
                if (target != null && knight != null && (int)target["Owner"] == mState.PlayerID)
                {
                    Scout(knight, target);
                }
                break;
            case 5:
                OpenFogCell(scene, position);
                break;
        }
    }

    private JObject VillageRow(JObject target)
    {
        return ((JArray)World.Data["barbarianVillages"]).OfType<JObject>().FirstOrDefault(r => (int)r["Level"] == (int)target["Level"])
            ?? new JObject(new JProperty("Barbarians", 0));
    }

    private static JObject ReportTitle(JObject target, int result, int attacker, int defender = 0)
    {
        JObject title = new JObject();
        title["R"] = result;
        title["S"] = 0;
        title["A"] = attacker;
        // A barbarian village has no defending player (0).
        title["D"] = defender;
        title["P"] = target["Position"];
        title["I"] = target["ID"];
        title["T"] = target["Type"];
        title["L"] = target["Level"];
        title["N"] = target["Name"];
        return title;
    }

    private static JObject KnightInfo(JObject knight)
    {
        return new JObject(new JProperty("P", knight["Portrait"]), new JProperty("L", knight["Level"]), new JProperty("N", knight["Name"]));
    }

    /// <summary>
    /// Takes a number of losses from a side's troops in type order; the force (S, SL, ...) of the
    /// report records each type's number before and its losses.
    /// </summary>
    private static JObject TakeLosses(int[] troops, int losses)
    {
        JObject force = new JObject();
        for (int i = 0; i < troops.Length; i++)
        {
            int lost = Math.Min(troops[i], losses);
            losses -= lost;
            force[mForceKeys[i]] = troops[i];
            force[mForceKeys[i] + "L"] = lost;
            troops[i] -= lost;
        }
        return force;
    }

    /// <summary>
    /// An attack on a barbarian village, or on another player's building (its garrison defends;
    /// no spoils; the defender gets the report as its defence report).
    /// </summary>
    private void Attack(JObject knight, JObject target)
    {
        TerritoryState defender = World.States.FirstOrDefault(s => s.Territory == mState.Territory && s.PlayerID == (int)target["Owner"] && s != mState);
        JObject row = VillageRow(target);
        int[] attack = World.MilitaryNames.Select(n => (int)knight[n]).ToArray();
        int[] defence = new int[World.MilitaryNames.Length];
        JObject garrison = defender == null ? null : World.GetMilitary(defender, (int)target["ID"]);
        if (garrison != null)
        {
            defence = World.MilitaryNames.Select(n => (int)garrison[n]).ToArray();
        }
        else
        {
            defence[7] = (int)row["Barbarians"];
        }
        int a = attack.Sum();
        int d = defence.Sum();
        bool won = a > d;
        JObject content = new JObject();
        content["T"] = ReportTitle(target, won ? 1 : 2, mState.PlayerID, defender == null ? 0 : defender.PlayerID);
        content["AK"] = KnightInfo(knight);
        content["AF"] = TakeLosses(attack, won ? d / 2 : a);
        content["DF"] = TakeLosses(defence, won ? d : a / 2);
        JObject spoils = new JObject();
        if (won && garrison == null)
        {
            foreach (string name in new[] { "Gold", "Food", "Wood", "Ore", "PreciousStone" })
            {
                int amount = row[name] != null ? (int)row[name] : 0;
                mState.Player[name] = (int)mState.Player[name] + amount;
                spoils[name == "PreciousStone" ? "PS" : name.Substring(0, 1)] = amount;
            }
            spoils["E"] = row["Experience"] ?? 0;
            knight["Experience"] = (int)knight["Experience"] + (int)spoils["E"];
            target["Bounty"] = 0;
            target["BountyCount"] = 0;
            target["BountyPlayer"] = string.Empty;
            Push("RPC_GS2C_UpdateBuilding", "building", target.DeepClone());
        }
        content["AR"] = spoils;
        // The knight's losses leave its troops and the garrison they were drawn from.
        for (int i = 0; i < attack.Length; i++)
        {
            string name = World.MilitaryNames[i];
            int lost = (int)knight[name] - attack[i];
            knight[name] = attack[i];
            JObject military = mState.Military.FirstOrDefault(m => (int)m[name] >= lost);
            if (lost > 0 && military != null)
            {
                military[name] = (int)military[name] - lost;
            }
        }
        if (garrison != null)
        {
            ScoreWin(won ? mState : defender);
            // The points changed: every player of the campaign online gets the standings at once.
            foreach (GameConnection connection in Sessions(mState.Territory, 0))
            {
                connection.Push("RPC_GS2C_SendRank", "mapState", MapState());
            }
        }
        AddReport(1, target, content);
        if (garrison != null)
        {
            // The garrison keeps what the battle left; its owner's sessions get the defence report.
            for (int i = 0; i < defence.Length; i++)
            {
                garrison[World.MilitaryNames[i]] = defence[i];
            }
            JObject defenceContent = (JObject)content.DeepClone();
            defenceContent["T"]["R"] = won ? 2 : 1;
            AddReport(2, target, defenceContent, defender);
            foreach (GameConnection connection in Sessions(defender.Territory, defender.PlayerID))
            {
                connection.Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(defender.Military)));
            }
        }
        PushPlayer();
        Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(mState.Military)));
        Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
    }

    /// <summary>
    /// Victory points, a plain rule in place of the real server's: the winner of a battle between
    /// two players of a campaign (attack or defence) earns "victoryPointsPerWin" (game.json). The
    /// one whose points reach "rankWinCondition" ends the campaign: each of its players gets the
    /// combat-end report (PVPEndReport, 16) with the standings of the stored states, listed and
    /// ranked by points with ties sharing a place, as GetRankVictory ranks them, and the end is
    /// recorded for GetRankVictory: the winner (its alliance if it has one, as the standings list
    /// it), the seconds from the campaign's start and State 1. The end report is written before the
    /// battle's reports.
    /// </summary>
    private void ScoreWin(TerritoryState winner)
    {
        float before = (float)(winner.Player["TerritoryPoint"] ?? 0);
        float points = before + (float)World.Data["victoryPointsPerWin"];
        float condition = (float)World.Data["rankWinCondition"];
        winner.Player["TerritoryPoint"] = points;
        if (before >= condition || points < condition)
        {
            return;
        }
        List<TerritoryState> players = World.States.Where(s => s.Territory == winner.Territory)
            .OrderByDescending(s => (float)(s.Player["TerritoryPoint"] ?? 0)).ToList();
        JObject territory = World.TerritoryData(winner.Territory);
        WebData.Territory campaign = WebData.Load().FindTerritory(winner.Territory);
        JArray standings = new JArray();
        foreach (TerritoryState player in players)
        {
            JObject row = new JObject();
            row["I"] = player.PlayerID;
            row["N"] = player.Player["PlayerName"];
            row["TI"] = player.Territory;
            row["PI"] = player.PlayerID;
            // Fortresses, and the player's other world-map buildings as its harvesters.
            row["F"] = player.Buildings.Count(b => (int)b["Scene"] == 1 && (int)b["Type"] == 25);
            row["H"] = player.Buildings.Count(b => (int)b["Scene"] == 1 && (int)b["Type"] != 25);
            row["PT"] = player.Player["TerritoryPoint"] ?? 0;
            row["PP"] = players.Count(o => (float)(o.Player["TerritoryPoint"] ?? 0) > (float)(player.Player["TerritoryPoint"] ?? 0)) + 1;
            row["AI"] = player.Player["AllianceID"] ?? 0;
            row["TY"] = 0;
            standings.Add(row);
        }
        DateTime now = DateTime.UtcNow;
        int alliance = (int)(winner.Player["AllianceID"] ?? 0);
        World.Ends[winner.Territory] = new JObject(new JProperty("WinPlayerID", alliance == 0 ? winner.PlayerID : 0),
            new JProperty("WinAllianceID", alliance), new JProperty("WinTime", (int)(now - (DateTime)territory["StartTime"]).TotalSeconds),
            new JProperty("State", 1));
        foreach (JObject row in standings)
        {
            JObject content = new JObject();
            content["T"] = campaign != null ? campaign.Name : string.Empty;
            content["P"] = row["PP"];
            content["PT"] = row["PT"];
            content["FN"] = row["F"];
            content["HN"] = row["H"];
            content["D"] = standings;
            content["DT"] = (now - (DateTime)territory["StartTime"]).Ticks;
            content["WN"] = winner.Player["PlayerName"];
            content["ET"] = now;
            TerritoryState player = players.First(p => p.PlayerID == (int)row["PI"]);
            AddReport(16, new JObject(new JProperty("Position", 0), new JProperty("ID", 0)), content, player);
        }
    }

    private void Scout(JObject knight, JObject target)
    {
        JObject row = VillageRow(target);
        JObject content = new JObject();
        content["T"] = ReportTitle(target, 1, mState.PlayerID);
        content["T"]["S"] = Math.Clamp(50 * ((int)knight["Level"] - (int)target["Level"] + 1), 0, 100);
        content["TN"] = new JObject(new[] { "H", "B", "A", "S", "F", "W", "O", "P" }.Select(k => new JProperty(k, 0)));
        content["K"] = KnightInfo(knight);
        JObject seen = new JObject();
        seen["G"] = row["Gold"] ?? 0;
        seen["F"] = row["Food"] ?? 0;
        seen["W"] = row["Wood"] ?? 0;
        seen["B"] = row["Barbarians"];
        content["R"] = seen;
        AddReport(12, target, content);
    }

    /// <summary>
    /// A new unread report of the player's (or of another state's), pushed as its title to the
    /// player's sessions.
    /// </summary>
    private void AddReport(int type, JObject target, JObject content, TerritoryState state = null)
    {
        state = state ?? mState;
        JObject report = new JObject();
        report["Index"] = state.NextReportIndex++;
        report["Type"] = type;
        report["Status"] = 1;
        report["Location"] = target["Position"];
        report["TargetID"] = target["ID"];
        report["CreateTime"] = DateTime.UtcNow;
        report["Content"] = content.ToString(Newtonsoft.Json.Formatting.None);
        state.Reports.Add(report);
        JObject title = (JObject)report.DeepClone();
        title.Remove("Content");
        if (state == mState)
        {
            Push("RPC_GS2C_NewReport", "reportTitle", title);
            return;
        }
        foreach (GameConnection connection in Sessions(state.Territory, state.PlayerID))
        {
            connection.Push("RPC_GS2C_NewReport", "reportTitle", title.DeepClone());
        }
    }

    /// <summary>
    /// The newest scout report of a target building (the request's position is the building id).
    /// </summary>
    private void QueryReportDataForScout(JObject q)
    {
        int targetID = (int)q["position"];
        JObject report = mState.Reports.LastOrDefault(r => (int)r["Type"] == 12 && (int)r["TargetID"] == targetID);
        Respond(q, 0);
        if (report != null)
        {
            JObject data = (JObject)report.DeepClone();
            data.Remove("Status");
            Push("RPC_GS2C_ReportDataForScout", "reportData", data);
        }
    }

    /// <summary>
    /// A knight builds a harvester on a province cell: it is paid and started as a new building
    /// is, and the knight stays there (Construct).
    /// </summary>
    private void Colonize(JObject q)
    {
        JObject knight = FindKnight((int)q["knight"]);
        int scene = (int)q["targetScene"];
        int position = (int)q["targetPosition"];
        JObject row = World.LevelUpRow(mState, (int)q["buildingType"], 1);
        if (knight == null || row == null || mState.Buildings.Any(b => (int)b["Scene"] == scene && (int)b["Position"] == position))
        {
            Respond(q, 1);
            return;
        }
        if (!World.PayCosts(mState, row, 1))
        {
            Respond(q, 2);
            return;
        }
        JObject building = World.NewBuilding(mState, (int)q["buildingType"], scene, position);
        JObject upgrading = StartUpgrading(building, row);
        knight["Status"] = 7;
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_AddBuilding", "building", building.DeepClone());
        Push("RPC_GS2C_AddBuildingUpgrading", "buildingUpgrading", upgrading.DeepClone());
        Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
    }

    /// <summary>
    /// The fog mask of a scene: made on first use from "provinceFog", every cell fogged (0) but
    /// the Open rectangle (x0, z0, x1, z1) around the town center.
    /// </summary>
    private byte[] Fog(int scene)
    {
        JObject data = (JObject)World.Data["provinceFog"];
        if (scene != (int)data["Scene"])
        {
            return null;
        }
        byte[] mask;
        if (!mState.Fogs.TryGetValue(scene, out mask))
        {
            int height = (int)data["Height"];
            int[] open = data["Open"].Select(t => (int)t).ToArray();
            mask = new byte[height * height];
            for (int x = open[0]; x <= open[2]; x++)
            {
                for (int z = open[1]; z <= open[3]; z++)
                {
                    mask[x * height + z] = 1;
                }
            }
            mState.Fogs[scene] = mask;
        }
        return mask;
    }

    private void PushFog()
    {
        int scene = (int)World.Data["provinceFog"]["Scene"];
        JObject fog = new JObject();
        fog["Territory"] = mState.Territory;
        fog["Player"] = mState.PlayerID;
        fog["Mask"] = new JArray(Fog(scene).Select(b => (int)b));
        JObject message = new JObject();
        message["scene"] = scene;
        message["fog"] = fog;
        Send("RPC_GS2C_Fog", message);
    }

    private void OpenFogCell(int scene, int position)
    {
        byte[] mask = Fog(scene);
        if (mask == null || position < 0 || position >= mask.Length || mask[position] != 0)
        {
            return;
        }
        mask[position] = 1;
        JObject message = new JObject();
        message["scene"] = scene;
        message["listFogUpdate"] = new JArray(new JObject(new JProperty("Pos", position), new JProperty("Mask", 1)));
        Send("RPC_GS2C_FogUpdate", message);
    }

    private void OpenFog(JObject q)
    {
        OpenFogCell((int)q["scene"], (int)q["position"]);
        Respond(q, 0);
    }

    private static int EmbassyLevel(TerritoryState state)
    {
        return state.Buildings.Where(b => (int)b["Type"] == 20).Select(b => (int)b["Level"]).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// The diplomacy actions (bounty shares taken) of an account today: a plain rule, the count
    /// starts again each UTC day.
    /// </summary>
    private static int BountyActions(Account account)
    {
        if (account.BountyActionsDay != DateTime.UtcNow.Date)
        {
            account.BountyActionsDay = DateTime.UtcNow.Date;
            account.BountyActions = 0;
        }
        return account.BountyActions;
    }

    private void PushValue(int type, int value)
    {
        JObject message = new JObject();
        message["type"] = type;
        message["value"] = value;
        Send("RPC_GS2C_UpdateValue", message);
    }

    /// <summary>
    /// The level of the territory owner's embassy (0 without one) as the client's OwnerEmbassyCode,
    /// and in the player's own session as its EmbassyCode too (a visitor keeps its own, which the
    /// web service's account answers); and the session player's diplomacy actions (BountyCount).
    /// </summary>
    private void PushEmbassy()
    {
        int level = EmbassyLevel(mState);
        int actions = 0;
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(mState.PlayerID);
            if (account != null)
            {
                account.Embassy = level;
            }
            Account player = Accounts.FindByID(mSessionPlayerID);
            if (player != null)
            {
                actions = BountyActions(player);
            }
        }
        if (mSessionPlayerID == mState.PlayerID)
        {
            PushValue(2, level);
        }
        PushValue(4, level);
        PushValue(3, actions);
    }

    /// <summary>
    /// Method 1 posts a bounty on the player's barbarian village (within the embassy's Bounties),
    /// method 2 withdraws it; either way nobody has taken it yet.
    /// </summary>
    private void BountyModify(JObject q)
    {
        JObject building = FindBuilding((int)q["buildingID"]);
        int method = (int)q["method"];
        int level = EmbassyLevel(mState);
        JObject limit = World.Table("listEmbassyLimit").OfType<JObject>().FirstOrDefault(l => (int)l["Level"] == level);
        int posted = mState.Buildings.Count(b => (int)b["Bounty"] == 1);
        if (building == null || (int)building["Type"] != 23 || (method == 1 && (limit == null || posted >= (int)limit["Bounties"])))
        {
            Respond(q, 1);
            return;
        }
        building["Bounty"] = method == 1 ? 1 : 0;
        building["BountyCount"] = 0;
        building["BountyPlayer"] = string.Empty;
        Respond(q, 0);
        Push("RPC_GS2C_UpdateBuilding", "building", building.DeepClone());
    }

    /// <summary>
    /// A helper's bounty event on a village of the territory viewed (not the helper's own): type 1
    /// takes a share of the bounty, so the village's BountyCount grows (up to its level, when the
    /// owner may attack it), the helper is listed in its BountyPlayer and one of the helper's
    /// diplomacy actions (the Actions of its embassy's level) is used; type 0 only accepts.
    /// </summary>
    private void BountyEvent(JObject q)
    {
        JObject building = FindBuilding((int)q["buildingID"]);
        lock (Accounts.Lock)
        {
            Account helper = Accounts.FindByID(mSessionPlayerID);
            JObject limit = helper == null ? null : World.Table("listEmbassyLimit").OfType<JObject>().FirstOrDefault(l => (int)l["Level"] == helper.Embassy);
            if (building == null || (int)building["Bounty"] != 1 || (int)building["BountyCount"] >= (int)building["Level"]
                || mSessionPlayerID == mState.PlayerID || limit == null || BountyActions(helper) >= (int)limit["Actions"])
            {
                Respond(q, 1);
                return;
            }
            Respond(q, 0);
            if ((int)q["type"] != 1)
            {
                return;
            }
            helper.BountyActions++;
            PushValue(3, helper.BountyActions);
        }
        string players = (string)building["BountyPlayer"];
        building["BountyCount"] = (int)building["BountyCount"] + 1;
        building["BountyPlayer"] = string.IsNullOrEmpty(players) ? mSessionPlayerID.ToString() : players + "," + mSessionPlayerID;
        // The helper's session and the owner's, which hold the owner's state.
        foreach (GameConnection connection in Sessions(mState.Territory, mState.PlayerID))
        {
            connection.Push("RPC_GS2C_UpdateBuilding", "building", building.DeepClone());
        }
    }
}
