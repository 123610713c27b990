/// <summary>
/// Sets how many knight orders can march at once at each war institute level.
/// </summary>
public class  Data_WarInstituteConvoyLimit 
    {
        public Data_WarInstituteConvoyLimit()
        {
        }

        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 出征骑士团数量上限
        /// </summary>
        public int Limit { get; set; }
    }
