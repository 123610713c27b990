/*
 * Plain record of the sell and buy prices for one resource kind.
 */
using System;

public class Data_ExchangePrice
{
    public Data_ExchangePrice()
    { }
    /// <summary>
    /// 资源类型
    /// </summary>
    public Enum_ResourceType ResourceType { get; set; }

    /// <summary>
    /// 出售价格
    /// </summary>
    public Int32 SellPrice { get; set; }

    /// <summary>
    /// 购入价格
    /// </summary>
    public Int32 BuyPrice { get; set; }

    public override string ToString()
    {
        // The enum is written by its member name. For example, Gold selling at 3 and buying at 5
        // gives "Data_ExchangePrice ResourceType=Gold,SellPrice=3,BuyPrice=5".
        return string.Format("Data_ExchangePrice ResourceType={0},SellPrice={1},BuyPrice={2}"
            , ResourceType, SellPrice, BuyPrice);
    }
}
