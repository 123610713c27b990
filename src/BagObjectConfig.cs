/*
 * Static bag-item configuration. On Awake this component fills a list with one config per resource
 * type, here wood then ore. Each config carries a type id, name, icon id, bag limit and sale
 * price.
 */
using System.Collections.Generic;
using UnityEngine;

public class BagObjectConfig : MonoBehaviour
{
    //使用，这个类只能用来获取背包物品的配置信息,也就是静态数据
    //1、背包物品的类型（资源：最多只有10种）
    //2、每个类型对应的背包上限、售价
    
    
    
    public List<BagObjectConfigBase> bagObjectConfigs = new List<BagObjectConfigBase>();
    public Texture2D[] bagObjectIcons;

    public int WOODCONFIGID=0;
    // Use this for initialization
    void Awake()
    {
        bagObjectConfigs.Add(new WoodConfig());
        bagObjectConfigs.Add(new OreConfig());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
/// <summary>
/// Base record whose defaults are a bag limit of 1 and a sale price of 5, which the subclasses
/// overwrite.
/// </summary>
public class BagObjectConfigBase
{

    public int typeID;
    public string name = string.Empty;
    public int iconID;//图标资源ID
    public int bagMax = 1;
    public int salePrice = 5;
}

public class WoodConfig : BagObjectConfigBase
{
    public WoodConfig()
    {
        typeID = 0;
        name = "Wood";
        iconID = -1;
        bagMax = 100;
        salePrice = 5;
    }
}



public class OreConfig : BagObjectConfigBase
{
    public OreConfig()
    {
        typeID = 1;
        name = "Ore";
        iconID = -1;
        bagMax = 100;
        salePrice = 10;
    }
}
