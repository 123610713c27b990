// Stand-in for the game server: the cheat window's requests (for accounts that web.json marks as cheaters) and the temple's morale boost.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

public partial class GameConnection
{
    /// <summary>
    /// enumPriviledge.Cheat: the session privilege of an account marked "cheater" in web.json.
    /// </summary>
    private const int PRIVILEDGE_CHEAT = 2;

    /// <summary>
    /// The player of this session: the state's owner, or a visitor of another player's castle.
    /// </summary>
    private int mSessionPlayerID;

    /// <summary>
    /// True for a cheater's session; else the request gets result 1 and a log line.
    /// </summary>
    private bool Cheater(JObject q)
    {
        lock (Accounts.Lock)
        {
            Account account = Accounts.FindByID(mSessionPlayerID);
            if (account != null && account.Cheater)
            {
                return true;
            }
        }
        Console.WriteLine("[game] " + q["Command"] + " refused: player " + mSessionPlayerID + " is no cheater");
        Respond(q, 1);
        return false;
    }

    /// <summary>
    /// The expression is "`Name`=value" or "`Name`=`Name`+N" (or -N), comma separated, over the
    /// player's members; each named member takes its new value. Result 2 for an expression that
    /// does not read so, and nothing changes.
    /// </summary>
    private void SetCheatData(JObject q)
    {
        if (!Cheater(q))
        {
            return;
        }
        Regex part = new Regex(@"^`(\w+)`=(?:`(\w+)`)?([+-]?\d+(?:\.\d+)?)$");
        JObject player = (JObject)mState.Player.DeepClone();
        foreach (string text in ((string)q["expression"] ?? string.Empty).Split(','))
        {
            Match m = part.Match(text.Trim());
            if (!m.Success || player[m.Groups[1].Value] == null
                || (m.Groups[2].Success && player[m.Groups[2].Value] == null))
            {
                Respond(q, 2);
                return;
            }
            double value = double.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
            if (m.Groups[2].Success)
            {
                value += (double)player[m.Groups[2].Value];
            }
            JToken old = player[m.Groups[1].Value];
            player[m.Groups[1].Value] = old.Type == JTokenType.Integer ? new JValue((int)value) : new JValue(value);
        }
        mState.Player = player;
        Respond(q, 0);
        PushPlayer();
    }

    /// <summary>
    /// While on, every upgrade lasts 3 seconds, those running included (as the client's reply
    /// handler shortens them too).
    /// </summary>
    private void SetCheatTime(JObject q)
    {
        if (!Cheater(q))
        {
            return;
        }
        mState.TimeCheat = (bool)q["beTimeCheat"];
        if (mState.TimeCheat)
        {
            foreach (JObject upgrading in mState.Upgradings)
            {
                upgrading["Duration"] = 3;
            }
        }
        Respond(q, 0);
    }

    /// <summary>
    /// While on, buildings are built and upgraded for nothing.
    /// </summary>
    private void SetCheatConstructBuilding(JObject q)
    {
        if (!Cheater(q))
        {
            return;
        }
        mState.ConstructCheat = (bool)q["beCheat"];
        Respond(q, 0);
    }

    /// <summary>
    /// The scene's whole fog mask opens and is pushed; result 2 for a scene without fog.
    /// </summary>
    private void ClearFog(JObject q)
    {
        if (!Cheater(q))
        {
            return;
        }
        byte[] mask = Fog((int)q["scene"]);
        if (mask == null)
        {
            Respond(q, 2);
            return;
        }
        for (int i = 0; i < mask.Length; i++)
        {
            mask[i] = 1;
        }
        Respond(q, 0);
        PushFog();
    }

    /// <summary>
    /// The temple: the gold given buys a morale bonus (plain rule: one percent a hundred gold)
    /// for an hour. Result 1 when the gold is short.
    /// </summary>
    private void BoostMorale(JObject q)
    {
        int gold = (int)q["gold"];
        if (gold <= 0 || (int)mState.Player["Gold"] < gold)
        {
            Respond(q, 1);
            return;
        }
        mState.Player["Gold"] = (int)mState.Player["Gold"] - gold;
        mState.Player["MoraleBonus"] = gold / 100 * 0.01;
        mState.Player["MoraleBonusEnd"] = DateTime.UtcNow.AddHours(1);
        Respond(q, 0);
        PushPlayer();
        Push("RPC_GS2C_UpdateMorale", "moraleBonus", Morale());
    }
}
