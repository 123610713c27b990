using System.Xml.Serialization;

/// <summary>
/// One feed post for a completed quest: the post texts, and the reward whose name and quantity
/// replace the placeholders in the text.
/// </summary>
public class FbQuestCompleteInfo
{
    [XmlElementAttribute("id")]
    public string id;
    [XmlElementAttribute("title")]
    public string title;
    [XmlElementAttribute("text")]
    public string text;
    [XmlElementAttribute("icon")]
    public string icon;
    [XmlElementAttribute("questID")]
    public string questID;
    [XmlElementAttribute("rewardName")]
    public string rewardName;
    [XmlElementAttribute("itemQuantity")]
    public int itemQuantity;
}
