// Stand-in for the game server: the JSON API over RPC_C2GS_JsonRequest (the alliance calls), answered in the short-keyed shapes of the client's JsonSyn classes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class GameConnection
{
    /// <summary>
    /// JsonParam is {"API": name, "P": [{"K": key, "V": value}]}. The reply's contextString is a
    /// Data_ResponseData: Success, Message, and JsonValue holding the result's JSON text.
    /// </summary>
    private void JsonRequest(JObject q)
    {
        JObject param = GameServer.ParseJson((string)q["JsonParam"]);
        Dictionary<string, string> p = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (JObject item in ((JArray)param["P"] ?? new JArray()).OfType<JObject>())
        {
            p[(string)item["K"] ?? string.Empty] = (string)item["V"] ?? string.Empty;
        }
        string api = (string)param["API"];
        bool success = true;
        string message = string.Empty;
        JToken value = new JObject();
        AllianceState alliance = World.FindAlliance(IntParam(p, "AllianceID"));
        HashSet<int> touched = Touched(alliance);
        switch (api)
        {
            case "AllianceFormPage":
                message = ((int)World.Data["allianceFormCost"]).ToString();
                break;
            case "FormAlliance":
                success = FormAlliance(p, out message, out value);
                break;
            case "AllianceList":
                value = AllianceList();
                break;
            case "AllianceMainData":
                success = alliance != null;
                value = alliance != null ? PageData(alliance) : value;
                break;
            case "AllianceMemberList":
                success = alliance != null;
                value = alliance != null ? MemberList(alliance) : value;
                break;
            case "ApplyJoinAlliance":
                success = alliance != null && MyAlliance() == null;
                if (success && !alliance.Applicants.Any(x => x.PlayerID == mState.PlayerID))
                {
                    alliance.Applicants.Add(new AllianceState.Applicant() { PlayerID = mState.PlayerID, ApplyTime = DateTime.UtcNow });
                }
                break;
            case "AllianceApplyList":
                success = alliance != null;
                if (success)
                {
                    value = new JObject(new JProperty("AL", new JArray(alliance.Applicants.Select(x => new JObject(
                        new JProperty("ID", x.PlayerID),
                        new JProperty("N", PlayerName(x.PlayerID)),
                        new JProperty("AT", x.ApplyTime),
                        new JProperty("SN", string.Empty))))));
                }
                break;
            case "AllianceApplyAuthorize":
                success = alliance != null && Authorize(alliance, IntParam(p, "ApplicantID"), IntParam(p, "Operation"));
                break;
            case "AllianceChangeLord":
                success = alliance != null && SetTitle(alliance, IntParam(p, "LordID"), World.TitleLord);
                break;
            case "ChangeAllianceTitle":
                success = alliance != null && SetTitle(alliance, IntParam(p, "memberID"), IntParam(p, "title"));
                break;
            case "DismissPlayerFromAlliance":
                success = alliance != null && LeaveAlliance(alliance, IntParam(p, "PlayerID"));
                break;
            case "QuitAlliance":
                success = alliance != null && LeaveAlliance(alliance, mState.PlayerID);
                break;
            case "DisbandAlliance":
                // Only the lord disbands; every member leaves and the alliance is gone.
                success = alliance != null && alliance.Members.Any(m => m.PlayerID == mState.PlayerID && m.Title == World.TitleLord);
                while (success && alliance.Members.Count > 0)
                {
                    LeaveAlliance(alliance, alliance.Members[0].PlayerID);
                }
                break;
            case "DonateResourceToAlliance":
                success = alliance != null && Donate(alliance, IntParam(p, "Gold"));
                if (success)
                {
                    value = new JObject(new JProperty("RS", Records(alliance)));
                }
                break;
            case "AllianceLevelUp":
                success = alliance != null && LevelUp(alliance);
                break;
            case "SycnPlayerName":
                // Sent after the web service accepted a new name.
                success = p.ContainsKey("name") && p["name"] != string.Empty;
                if (success)
                {
                    mState.Player["PlayerName"] = p["name"];
                }
                break;
            default:
                success = false;
                message = "Unknown API " + api;
                Console.WriteLine("[game] unknown request " + api);
                break;
        }
        JObject data = new JObject();
        data["Success"] = success;
        data["Message"] = message;
        data["JsonValue"] = value.ToString(Newtonsoft.Json.Formatting.None);
        Respond(q, 0, data.ToString(Newtonsoft.Json.Formatting.None));
        if (success && api != "AllianceFormPage" && api != "AllianceList" && api != "AllianceMainData"
            && api != "AllianceMemberList" && api != "AllianceApplyList")
        {
            PushChange(touched);
        }
    }

    /// <summary>
    /// The players an alliance change reaches: the player, the alliance's members and its
    /// applicants, taken before the change (a dismissed member is still among them).
    /// </summary>
    private HashSet<int> Touched(AllianceState alliance)
    {
        HashSet<int> touched = new HashSet<int>() { mState.PlayerID };
        if (alliance != null)
        {
            touched.UnionWith(alliance.Members.Select(m => m.PlayerID));
            touched.UnionWith(alliance.Applicants.Select(x => x.PlayerID));
        }
        return touched;
    }

    /// <summary>
    /// Every connection of this territory gets its players and alliances again; the touched
    /// players' connections get their own player record and alliance too.
    /// </summary>
    private void PushChange(HashSet<int> touched)
    {
        JArray alliances = new JArray(World.Alliances.Where(a => a.Territory == mState.Territory)
            .Select(a => new JObject(new JProperty("AllianceID", a.ID), new JProperty("AllianceName", a.Name))));
        foreach (GameConnection connection in Sessions(mState.Territory, 0))
        {
            TerritoryState state = connection.mState;
            connection.Push("RPC_GS2C_LoadAllPlayerList", "listPlayer", PlayerList(state.Territory));
            connection.Push("RPC_GS2C_LoadAllianceList", "listAlliance", alliances.DeepClone());
            if (touched.Contains(state.PlayerID))
            {
                connection.PushPlayer();
                connection.PushAlliance();
            }
        }
    }

    /// <summary>
    /// RPC_GS2C_SendRank: the territory's players with their TerritoryPoint (list), and the
    /// standings (Rank): one row an alliance with its members' points summed, one row a player
    /// without an alliance, ranked by points with ties sharing a rank. After a campaign's end
    /// (ScoreWin) its winner, end time and State 1 (the world label shows "Conquest Finished").
    /// </summary>
    private void GetRankVictory(JObject q)
    {
        Respond(q, 0);
        Push("RPC_GS2C_SendRank", "mapState", MapState());
    }

    private JObject MapState()
    {
        List<TerritoryState> players = World.States.Where(s => s.Territory == mState.Territory).ToList();
        JArray list = new JArray(players.Select(s => new JObject(
            new JProperty("PlayerID", s.PlayerID),
            new JProperty("VictoryPoint", MemberPoints(s.PlayerID)),
            new JProperty("PlayerName", s.Player["PlayerName"]),
            new JProperty("AllianceID", s.Player["AllianceID"] ?? 0))));
        List<JObject> rows = World.Alliances.Where(a => a.Territory == mState.Territory)
            .Select(a => RankRow(a.Name, VictoryPoints(a), 0, a.ID))
            .Concat(players.Where(s => World.FindAlliance((int)(s.Player["AllianceID"] ?? 0)) == null)
                .Select(s => RankRow((string)s.Player["PlayerName"], MemberPoints(s.PlayerID), s.PlayerID, 0)))
            .OrderByDescending(r => (float)r["VictoryPoint"]).ToList();
        foreach (JObject row in rows)
        {
            int rank = rows.Count(r => (float)r["VictoryPoint"] > (float)row["VictoryPoint"]) + 1;
            row["Rank"] = rank;
            row["R"] = rank.ToString();
        }
        JObject mapState = new JObject();
        mapState["list"] = list;
        mapState["WinCondition"] = World.Data["rankWinCondition"];
        mapState["WinPlayerID"] = 0;
        mapState["WinAllianceID"] = 0;
        mapState["WinTime"] = 0;
        mapState["State"] = 0;
        mapState["BeginTime"] = World.TerritoryData(mState.Territory)["StartTime"];
        mapState["Rank"] = new JArray(rows);
        JObject end;
        if (World.Ends.TryGetValue(mState.Territory, out end))
        {
            mapState.Merge(end);
        }
        return mapState;
    }

    private static JObject RankRow(string name, float points, int playerID, int allianceID)
    {
        JObject row = new JObject();
        row["Name"] = name;
        row["VictoryPoint"] = points;
        row["VP"] = ((int)points).ToString();
        row["PlayerID"] = playerID;
        row["AllianceID"] = allianceID;
        return row;
    }

    /// <summary>
    /// AllianceListResult: the territory's alliances, IA marking those the player applied to.
    /// </summary>
    private JObject AllianceList()
    {
        JArray list = new JArray();
        foreach (AllianceState a in World.Alliances.Where(a => a.Territory == mState.Territory))
        {
            JObject item = new JObject();
            item["ID"] = a.ID;
            item["N"] = a.Name;
            item["LN"] = PlayerName(a.Members.Where(m => m.Title == World.TitleLord).Select(m => m.PlayerID).FirstOrDefault());
            item["M"] = a.Members.Count;
            item["MM"] = World.AllianceLevel(a.Level)["MemberMax"];
            item["VP"] = VictoryPoints(a);
            item["IA"] = a.Applicants.Any(x => x.PlayerID == mState.PlayerID);
            list.Add(item);
        }
        return new JObject(new JProperty("AS", list));
    }

    private static int IntParam(Dictionary<string, string> p, string key)
    {
        string text;
        int value;
        return p.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : 0;
    }

    private static string PlayerName(int playerID)
    {
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(playerID);
            return account != null ? account.UserName : string.Empty;
        }
    }

    private AllianceState MyAlliance()
    {
        return World.FindAlliance((int)mState.Player["AllianceID"]);
    }

    /// <summary>
    /// The player's AllianceID in that territory (every state of the player there).
    /// </summary>
    private void SetAllianceID(int playerID, int allianceID)
    {
        foreach (TerritoryState state in World.States.Where(s => s.PlayerID == playerID && s.Territory == mState.Territory))
        {
            state.Player["AllianceID"] = allianceID;
        }
    }

    private float MemberPoints(int playerID)
    {
        TerritoryState state = World.States.FirstOrDefault(s => s.PlayerID == playerID && s.Territory == mState.Territory);
        return state != null && state.Player["TerritoryPoint"] != null ? (float)state.Player["TerritoryPoint"] : 0f;
    }

    private float VictoryPoints(AllianceState alliance)
    {
        return alliance.Members.Sum(m => MemberPoints(m.PlayerID));
    }

    private JArray Records(AllianceState alliance)
    {
        return new JArray(alliance.Members.Select(m => new JObject(new JProperty("ID", m.PlayerID), new JProperty("G", m.Donation))));
    }

    /// <summary>
    /// AlliancePageDataResult: level and member limits from the allianceLevels table, rank by
    /// victory points among the territory's alliances.
    /// </summary>
    private JObject PageData(AllianceState alliance)
    {
        JObject level = World.AllianceLevel(alliance.Level);
        JObject next = World.AllianceLevel(alliance.Level + 1);
        List<AllianceState> ranked = World.Alliances.Where(a => a.Territory == alliance.Territory)
            .OrderByDescending(a => VictoryPoints(a)).ToList();
        AllianceState.Member me = alliance.Members.FirstOrDefault(m => m.PlayerID == mState.PlayerID);
        JObject page = new JObject();
        page["ID"] = alliance.ID;
        page["N"] = alliance.Name;
        page["MO"] = alliance.Moto;
        page["L"] = alliance.Level;
        page["LM"] = ((JArray)World.Data["allianceLevels"]).Max(l => (int)l["Level"]);
        page["M"] = alliance.Members.Count;
        page["MM"] = level["MemberMax"];
        page["NM"] = next != null ? next["MemberMax"] : level["MemberMax"];
        page["P"] = alliance.Pool;
        page["NG"] = next != null ? next["UpgradeGold"] : 0;
        page["PR"] = alliance.Applicants.Count;
        page["R"] = ranked.IndexOf(alliance) + 1;
        page["RC"] = ranked.Count;
        page["T"] = me != null ? me.Title : World.TitleMember;
        page["VP"] = VictoryPoints(alliance);
        page["RE"] = new JObject(new JProperty("RS", Records(alliance)));
        return page;
    }

    private JObject MemberList(AllianceState alliance)
    {
        return new JObject(new JProperty("MS", new JArray(alliance.Members.Select(m => new JObject(
            new JProperty("ID", m.PlayerID),
            new JProperty("N", PlayerName(m.PlayerID)),
            new JProperty("T", m.Title),
            new JProperty("VP", MemberPoints(m.PlayerID)),
            new JProperty("D", m.Donation),
            new JProperty("JT", m.JoinTime))))));
    }

    /// <summary>
    /// RPC_GS2C_SyncAllianceInfo with the player's alliance (page and members), or empty ones.
    /// </summary>
    private void PushAlliance()
    {
        AllianceState alliance = MyAlliance();
        JObject data = new JObject();
        data["MR"] = alliance != null ? PageData(alliance) : new JObject();
        data["ML"] = alliance != null ? MemberList(alliance) : new JObject(new JProperty("MS", new JArray()));
        Push("RPC_GS2C_SyncAllianceInfo", "allianceData", data);
    }

    /// <summary>
    /// A new alliance with the player as lord, for allianceFormCost gold.
    /// </summary>
    private bool FormAlliance(Dictionary<string, string> p, out string message, out JToken value)
    {
        value = new JObject();
        int cost = (int)World.Data["allianceFormCost"];
        string name;
        p.TryGetValue("Name", out name);
        if (MyAlliance() != null)
        {
            message = "Already in an alliance";
            return false;
        }
        if (string.IsNullOrEmpty(name) || World.Alliances.Any(a => a.Territory == mState.Territory && a.Name == name))
        {
            message = "Name taken";
            return false;
        }
        if ((int)mState.Player["Gold"] < cost)
        {
            message = "Not enough gold";
            return false;
        }
        string moto;
        p.TryGetValue("Moto", out moto);
        mState.Player["Gold"] = (int)mState.Player["Gold"] - cost;
        AllianceState alliance = World.NewAlliance(mState.Territory, name, moto);
        alliance.Members.Add(new AllianceState.Member() { PlayerID = mState.PlayerID, Title = World.TitleLord, JoinTime = DateTime.UtcNow });
        SetAllianceID(mState.PlayerID, alliance.ID);
        message = string.Empty;
        value = PageData(alliance);
        return true;
    }

    /// <summary>
    /// Operation 1 takes the applicant in, 2 turns it down; the application goes either way.
    /// </summary>
    private bool Authorize(AllianceState alliance, int applicantID, int operation)
    {
        AllianceState.Applicant applicant = alliance.Applicants.FirstOrDefault(x => x.PlayerID == applicantID);
        if (applicant == null)
        {
            return false;
        }
        alliance.Applicants.Remove(applicant);
        if (operation == 1)
        {
            alliance.Members.Add(new AllianceState.Member() { PlayerID = applicantID, Title = World.TitleMember, JoinTime = DateTime.UtcNow });
            SetAllianceID(applicantID, alliance.ID);
            foreach (AllianceState other in World.Alliances.Where(a => a.Territory == alliance.Territory))
            {
                other.Applicants.RemoveAll(x => x.PlayerID == applicantID);
            }
        }
        return true;
    }

    /// <summary>
    /// Sets a member's title; a new lord makes the old lord a plain member.
    /// </summary>
    private bool SetTitle(AllianceState alliance, int playerID, int title)
    {
        AllianceState.Member member = alliance.Members.FirstOrDefault(m => m.PlayerID == playerID);
        if (member == null)
        {
            return false;
        }
        if (title == World.TitleLord)
        {
            foreach (AllianceState.Member lord in alliance.Members.Where(m => m.Title == World.TitleLord))
            {
                lord.Title = World.TitleMember;
            }
        }
        member.Title = title;
        return true;
    }

    /// <summary>
    /// The member leaves; a lord who leaves hands the title to the first member left, and an
    /// alliance with no members is gone.
    /// </summary>
    private bool LeaveAlliance(AllianceState alliance, int playerID)
    {
        AllianceState.Member member = alliance.Members.FirstOrDefault(m => m.PlayerID == playerID);
        if (member == null)
        {
            return false;
        }
        alliance.Members.Remove(member);
        SetAllianceID(playerID, 0);
        if (alliance.Members.Count == 0)
        {
            World.Alliances.Remove(alliance);
        }
        else if (member.Title == World.TitleLord)
        {
            alliance.Members[0].Title = World.TitleLord;
        }
        return true;
    }

    private bool Donate(AllianceState alliance, int gold)
    {
        AllianceState.Member member = alliance.Members.FirstOrDefault(m => m.PlayerID == mState.PlayerID);
        if (member == null || gold <= 0 || (int)mState.Player["Gold"] < gold)
        {
            return false;
        }
        mState.Player["Gold"] = (int)mState.Player["Gold"] - gold;
        alliance.Pool += gold;
        member.Donation += gold;
        return true;
    }

    /// <summary>
    /// The next level's UpgradeGold comes out of the pool.
    /// </summary>
    private bool LevelUp(AllianceState alliance)
    {
        JObject next = World.AllianceLevel(alliance.Level + 1);
        if (next == null || alliance.Pool < (int)next["UpgradeGold"])
        {
            return false;
        }
        alliance.Pool -= (int)next["UpgradeGold"];
        alliance.Level++;
        return true;
    }
}
