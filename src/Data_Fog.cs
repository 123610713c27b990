/*
 * Holds a byte mask for one territory and player. Copy builds a separate record so that changes to
 * one mask do not reach the other.
 */
using System;
using org.vxwo.csharp.json;

public class Data_Fog
{
    public Data_Fog()
    { }

    public int Territory { get; set; }

    public int Player { get; set; }

    /// <summary>
    /// Alliance is a second name for Player and reads and writes the same value. JsonIgnore keeps
    /// it out of the JSON so the value is not written twice.
    /// </summary>
    [JsonIgnore]
    public int Alliance { get { return Player; } set { Player = value; } }

    public byte[] Mask { get; set; }

    public Data_Fog Copy()
    {
        Data_Fog newData = new Data_Fog();
        newData.Territory = Territory;
        newData.Player = Player;

        // BlockCopy fills a new array, so the copy does not share Mask. A null Mask throws at this
        // line.
        newData.Mask = new byte[Mask.Length];
        Buffer.BlockCopy(Mask, 0, newData.Mask, 0, Mask.Length);
        return newData;
    }
}
