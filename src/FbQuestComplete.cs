/*
 * Root of the quest-completion feed post XML, one FbQuestCompleteInfo per Quest_CompleteInfo
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute("FbQuestComplete")]
public class FbQuestComplete
{
    /// <summary>
    /// Starts empty, so a document with no entries gives an empty list.
    /// </summary>
    [XmlElementAttribute("Quest_CompleteInfo")]
    public List<FbQuestCompleteInfo> questCompleteInfo = new List<FbQuestCompleteInfo>();
}
