// Stand-in for the game's web service: its catalogue (shop items, campaign territories, notifications, seed accounts) read from data/web.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>
/// The web service's fixed data, read once from data/web.json beside the program.
/// </summary>
public class WebData
{
    /// <summary>A campaign territory that players join through join_territory.</summary>
    public class Territory
    {
        public int ID;
        public string Name;
        public int Limit;
    }

    /// <summary>The server's own version, answered by ping.</summary>
    public string Version = "1.0.0";
    /// <summary>The version the version query suggests; older clients are refused by ping.</summary>
    public string Suggest = "1.0.0";
    public int StartMoney;
    /// <summary>Shop items, each as the reply's item object; "contents" (bundles only) is kept out of replies.</summary>
    public List<JObject> Items = new List<JObject>();
    /// <summary>Crown packages sold through the store: productid, crowns, cash, name.</summary>
    public List<JObject> Products = new List<JObject>();
    public List<Territory> Territories = new List<Territory>();
    public List<JObject> Notifications = new List<JObject>();
    public List<JObject> SeedAccounts = new List<JObject>();

    public static WebData Load()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "data", "web.json");
        JObject root = JObject.Parse(File.ReadAllText(path));
        WebData data = new WebData();
        data.Version = (string)root["version"] ?? data.Version;
        data.Suggest = (string)root["suggest"] ?? data.Suggest;
        data.StartMoney = (int?)root["startmoney"] ?? 0;
        foreach (JObject item in Array(root, "items"))
        {
            data.Items.Add(item);
        }
        foreach (JObject product in Array(root, "products"))
        {
            data.Products.Add(product);
        }
        foreach (JObject t in Array(root, "territories"))
        {
            Territory territory = new Territory();
            territory.ID = (int)t["id"];
            territory.Name = (string)t["name"];
            territory.Limit = (int)t["limit"];
            data.Territories.Add(territory);
        }
        foreach (JObject n in Array(root, "notifications"))
        {
            data.Notifications.Add(n);
        }
        foreach (JObject a in Array(root, "accounts"))
        {
            data.SeedAccounts.Add(a);
        }
        return data;
    }

    public JObject FindItem(int itemID)
    {
        return Items.Find(i => (int)i["itemid"] == itemID);
    }

    public Territory FindTerritory(int id)
    {
        return Territories.Find(t => t.ID == id);
    }

    private static IEnumerable<JToken> Array(JObject root, string key)
    {
        JArray array = root[key] as JArray;
        return array ?? new JArray();
    }
}
