// Stand-in for the game server: the campaigns (conquests) a player joins, the resources and troops sent from the home territory, the fortresses they make on the world map, the convoys on the road, and pulling out.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// Campaign requests of a session, and the pushes that reach the other sessions a change touches
/// (the same player's campaign session, the other players of that campaign).
/// </summary>
public partial class GameConnection
{
    /// <summary>A load on its way from the home territory to a campaign's fortress.</summary>
    private class Convoy
    {
        public int PlayerID;
        public int From;
        public int To;
        public DateTime Sent;
        public double Duration;
        public JObject Load;
    }

    /// <summary>Every open session; World.Lock guards it.</summary>
    private static readonly List<GameConnection> sConnections = new List<GameConnection>();
    private static readonly List<Convoy> sConvoys = new List<Convoy>();
    /// <summary>Knights (home IDs) of a pulled-out campaign that ExecuteMessage brings home.</summary>
    private static readonly List<KeyValuePair<int, int>> sReturningKnights = new List<KeyValuePair<int, int>>();

    private readonly DateTime mStartTime = DateTime.UtcNow;

    private static readonly string[] sResourceFields = { "food", "wood", "ore", "preciousStone", "gold", "population" };
    private static readonly string[] sTroopFields = { "swordsmen", "halbert", "archers", "crossbow", "cavalry", "knights", "cannons" };

    /// <summary>The Data_Player or Data_Military member of a request field ("preciousStone" is PreciousStone).</summary>
    private static string Member(string field)
    {
        return char.ToUpperInvariant(field[0]) + field.Substring(1);
    }

    private static void Register(GameConnection connection, bool open)
    {
        lock (World.Lock)
        {
            if (open)
            {
                sConnections.Add(connection);
            }
            else
            {
                sConnections.Remove(connection);
            }
        }
    }

    /// <summary>
    /// Sessions logged in to that territory, by that player (0: any player).
    /// </summary>
    private static IEnumerable<GameConnection> Sessions(int territory, int playerID)
    {
        return sConnections.Where(c => c.mState != null && (territory == 0 || c.mState.Territory == territory)
            && (playerID == 0 || c.mState.PlayerID == playerID)).ToList();
    }

    private static bool IsCampaign(int territory)
    {
        return ((JArray)World.Data["territories"]).Any(t => (int)t["ID"] == territory);
    }

    /// <summary>
    /// The world buildings (scene 1) of the territory's other players: each player sees the others'
    /// fortresses.
    /// </summary>
    private List<JObject> OthersWorldBuildings()
    {
        return World.States.Where(s => s.Territory == mState.Territory && s.PlayerID != mState.PlayerID)
            .SelectMany(s => s.Buildings).Where(b => (int)b["Scene"] == 1).ToList();
    }

    /// <summary>
    /// The player's first login to a campaign makes its fortress on the world map (the next free
    /// position of the data file's fortressPositions), empty until the first load; the territory's
    /// other sessions get it.
    /// </summary>
    private void JoinCampaign()
    {
        if (!IsCampaign(mState.Territory) || mState.Buildings.Any(b => (int)b["Type"] == 25))
        {
            return;
        }
        JObject fortress = NewFortress(mState);
        foreach (GameConnection other in Sessions(mState.Territory, 0).Where(c => c != this))
        {
            other.Push("RPC_GS2C_AddBuilding", "building", fortress.DeepClone());
            other.Push("RPC_GS2C_LoadAllPlayerList", "listPlayer", other.PlayerList(mState.Territory));
        }
    }

    /// <summary>
    /// Resources and troops from the home territory to a campaign the account joined: 5 when it
    /// did not join, 8 when the home holds less than the load. The first load (player state 0)
    /// arrives at once, with the knight, and the state becomes 1 (sent, the intro not seen); later
    /// loads travel as a convoy for convoySeconds.
    /// </summary>
    private void SendResourcesToCampaign(JObject q)
    {
        int campaign = (int)q["campaign"];
        bool joined;
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(mState.PlayerID);
            joined = account != null && account.JoinedTerritories.Contains(campaign);
        }
        // The campaign's state is made by the player's login to it (the client joins, then sends).
        TerritoryState target = World.States.FirstOrDefault(s => s.PlayerID == mState.PlayerID && s.Territory == campaign);
        if (!joined || target == null || campaign == mState.Territory)
        {
            Respond(q, 5);
            return;
        }
        JObject load = new JObject();
        foreach (string field in sResourceFields.Concat(sTroopFields))
        {
            load[field] = Math.Max(0, (int?)q[field] ?? 0);
        }
        if (sResourceFields.Any(f => (int)mState.Player[Member(f)] < (int)load[f])
            || sTroopFields.Any(f => FreeTroops(Member(f)) < (int)load[f]))
        {
            Respond(q, 8);
            return;
        }
        foreach (string field in sResourceFields)
        {
            mState.Player[Member(field)] = (int)mState.Player[Member(field)] - (int)load[field];
        }
        foreach (string field in sTroopFields)
        {
            TakeTroops(Member(field), (int)load[field]);
        }
        JObject knight = FindKnight((int?)q["knightid"] ?? 0);
        if (knight != null)
        {
            // Enum_KnightStatus.PVP: the knight serves in the campaign.
            knight["Status"] = 6;
        }

        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(mState.Military)));
        if ((int)target.Player["State"] == 0)
        {
            target.Player["State"] = 1;
            Deliver(target, load, knight);
            return;
        }
        Convoy convoy = new Convoy();
        convoy.PlayerID = mState.PlayerID;
        convoy.From = mState.Territory;
        convoy.To = campaign;
        convoy.Sent = DateTime.UtcNow;
        convoy.Duration = (double)World.Data["convoySeconds"];
        convoy.Load = load;
        if (knight != null)
        {
            convoy.Load["knight"] = knight["ID"];
        }
        sConvoys.Add(convoy);
    }

    /// <summary>
    /// Troops of that member in the home garrisons that no knight leads.
    /// </summary>
    private int FreeTroops(string name)
    {
        return mState.Military.Sum(m => (int)m[name] - (int)m[name + "_Assigned"]);
    }

    private void TakeTroops(string name, int number)
    {
        foreach (JObject military in mState.Military)
        {
            int taken = Math.Min(number, (int)military[name] - (int)military[name + "_Assigned"]);
            military[name] = (int)military[name] - taken;
            number -= taken;
        }
    }

    private static JObject NewFortress(TerritoryState target)
    {
        List<int> taken = World.States.Where(s => s.Territory == target.Territory)
            .SelectMany(s => s.Buildings).Select(b => (int)b["Position"]).ToList();
        int position = ((JArray)World.Data["fortressPositions"]).Select(p => (int)p).FirstOrDefault(p => !taken.Contains(p));
        JObject fortress = World.NewBuilding(target, 25, 1, position);
        fortress["Level"] = 1;
        fortress["Status"] = 0;
        // No name of its own: the client shows "Fortress_" and the ID until it is renamed.
        fortress["Name"] = string.Empty;
        return fortress;
    }

    /// <summary>
    /// A load arrives: its resources join the campaign player's, its troops the fortress's
    /// garrison, and its knight is quartered there (a copy under a campaign ID, OriginalKnightID the
    /// home knight). The player's campaign sessions get the changes.
    /// </summary>
    private static void Deliver(TerritoryState target, JObject load, JObject homeKnight)
    {
        JObject fortress = target.Buildings.FirstOrDefault(b => (int)b["Type"] == 25);
        if (fortress == null)
        {
            return;
        }
        foreach (string field in sResourceFields)
        {
            target.Player[Member(field)] = (int)target.Player[Member(field)] + (int)load[field];
        }
        JObject military = World.GetMilitary(target, (int)fortress["ID"]);
        foreach (string field in sTroopFields)
        {
            military[Member(field)] = (int)military[Member(field)] + (int)load[field];
        }
        JObject knight = null;
        if (homeKnight != null)
        {
            knight = World.NewKnight(target, homeKnight);
            knight["Territory"] = target.Territory;
            knight["Master"] = target.PlayerID;
            knight["OriginalKnightID"] = homeKnight["ID"];
            knight["OriginalTerritory"] = homeKnight["Territory"];
            knight["BelongScene"] = fortress["ID"];
            knight["QuarteredScene"] = 1;
            knight["QuarteredPosition"] = fortress["Position"];
            knight["Status"] = 3;
            target.Knights.Add(knight);
        }
        foreach (GameConnection session in Sessions(target.Territory, target.PlayerID))
        {
            session.PushPlayer();
            session.Push("RPC_GS2C_LoadMilitary", "listMilitary", new JArray(Copies(target.Military)));
            if (knight != null)
            {
                session.Push("RPC_GS2C_AddKnight", "knight", knight.DeepClone());
            }
        }
    }

    /// <summary>
    /// The player's convoys on the road. DateTime is on the client's game clock (Time.time, seconds
    /// since the program started), which the server knows only as this session's start: it counts
    /// the seconds from the session's start to the sending.
    /// </summary>
    private void PushOutRecords()
    {
        JArray records = new JArray();
        foreach (Convoy convoy in sConvoys.Where(c => c.PlayerID == mState.PlayerID))
        {
            JObject record = new JObject();
            record["OutTerritory"] = convoy.From;
            record["OutPlayer"] = convoy.PlayerID;
            record["InTerritory"] = convoy.To;
            record["InPlayer"] = convoy.PlayerID;
            record["Duration"] = convoy.Duration;
            record["TotalTime"] = convoy.Duration;
            record["DateTime"] = (float)(convoy.Sent - mStartTime).TotalSeconds;
            records.Add(record);
        }
        Push("RPC_GS2C_SendOutRecordData", "listOutRecord", records);
    }

    /// <summary>
    /// Every second: convoys whose time is up arrive, and their player's sessions get the records
    /// left.
    /// </summary>
    private static void DeliverConvoys()
    {
        DateTime now = DateTime.UtcNow;
        foreach (Convoy convoy in sConvoys.Where(c => c.Sent.AddSeconds(c.Duration) <= now).ToList())
        {
            sConvoys.Remove(convoy);
            TerritoryState home = World.States.FirstOrDefault(s => s.PlayerID == convoy.PlayerID && s.Territory == convoy.From);
            TerritoryState target = World.States.FirstOrDefault(s => s.PlayerID == convoy.PlayerID && s.Territory == convoy.To);
            if (target != null)
            {
                JObject knight = home == null || convoy.Load["knight"] == null ? null
                    : home.Knights.FirstOrDefault(k => (int)k["ID"] == (int)convoy.Load["knight"]);
                Deliver(target, convoy.Load, knight);
            }
            foreach (GameConnection session in Sessions(0, convoy.PlayerID))
            {
                session.PushOutRecords();
            }
        }
    }

    /// <summary>
    /// The player leaves the campaign: its state and fortresses go (the other players' sessions
    /// remove them), the account no longer lists it, convoys to it are dropped, and its knights'
    /// return home waits for the home session's ExecuteMessage.
    /// </summary>
    private void PullOutPlayer(JObject q)
    {
        TerritoryState state = mState;
        if (!IsCampaign(state.Territory))
        {
            Respond(q, 1);
            return;
        }
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(state.PlayerID);
            if (account != null)
            {
                account.JoinedTerritories.Remove(state.Territory);
            }
        }
        World.States.Remove(state);
        sConvoys.RemoveAll(c => c.PlayerID == state.PlayerID && c.To == state.Territory);
        foreach (JObject knight in state.Knights)
        {
            sReturningKnights.Add(new KeyValuePair<int, int>(state.PlayerID, (int)knight["OriginalKnightID"]));
        }
        Respond(q, 0);
        foreach (GameConnection other in Sessions(state.Territory, 0).Where(c => c.mState.PlayerID != state.PlayerID))
        {
            foreach (JObject building in state.Buildings)
            {
                other.Push("RPC_GS2C_RemoveBuilding", "buildingID", building["ID"]);
            }
        }
        foreach (GameConnection session in Sessions(state.Territory, state.PlayerID))
        {
            session.mState = null;
        }
    }

    /// <summary>
    /// The home session carries out the player's waiting messages (knights back from a campaign
    /// become quartered again) and answers how many it carried out.
    /// </summary>
    private void ExecuteMessage(JObject q)
    {
        List<KeyValuePair<int, int>> mine = sReturningKnights.Where(r => r.Key == mState.PlayerID).ToList();
        int done = 0;
        foreach (KeyValuePair<int, int> returning in mine)
        {
            JObject knight = FindKnight(returning.Value);
            if (knight == null)
            {
                continue;
            }
            sReturningKnights.Remove(returning);
            knight["Status"] = 3;
            Push("RPC_GS2C_UpdateKnightData", "knight", knight.DeepClone());
            done++;
        }
        Respond(q, done);
    }

    /// <summary>
    /// The player's state in this territory (2: the campaign intro was seen).
    /// </summary>
    private void UpdatePlayerStatus(JObject q)
    {
        mState.Player["State"] = q["status"];
        Respond(q, 0);
    }
}
