/*
 * Plain record of a friend entry: string ids, names, picture and prestige, a pending count, a head
 * texture and a friend type.
 */
using UnityEngine;

public class Data_FbFriend
{
    public Data_FbFriend()
    { }

    public string ID { get; set; }
    public string Pid { get; set; }
    public string Fname { get; set; }
    public string Fullname { get; set; }
    public string Pic { get; set; }
    public string Prestige { get; set; }
    public int Pending { get; set; }
    public Texture2D TextHead { get; set; }
    public FriendType Type { get; set; }
}
