/*
 * Plain record of the sell limit for each level, with a formatted text form.
 */
using System;

public class Data_ExchangeLimit
{
    public Data_ExchangeLimit()
    { }
    /// <summary>
    /// 等级
    /// </summary>
    public Int32 Level { get; set; }

    /// <summary>
    /// 出售限额
    /// </summary>
    public Int32 Limit { get; set; }

    public override string ToString()
    {
        // For example, level 2 with a limit of 100 gives "Data_ExchangeLimit Level=2,Limit=100".
        return string.Format("Data_ExchangeLimit Level={0},Limit={1}",
        Level, Limit);
    }
}
