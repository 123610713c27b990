/*
 * Defines the XML shape of building-upgrade reward data. FbBuildingUpgrade is the root element and
 * holds a list of FbBuildingUpgradeInfo entries, each field mapped to a child element of the same
 * name, so XmlSerializer reads or writes the whole list in one pass.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Runtime.CompilerServices;


public  class FbBuildingUpgradeInfo
{
	[XmlElementAttribute("id")]
	public string id;
	[XmlElementAttribute("title")]
	public string title;
	[XmlElementAttribute("text")]
	public string text;
	[XmlElementAttribute("icon")]
	public string icon;
	
	[XmlElementAttribute("buildingType")]
	public string buildingType;
	
	[XmlElementAttribute("buildingLevel")]
	public int buildingLevel;
	
	[XmlElementAttribute("rewardName")]
	public string rewardName;
	
	
	[XmlElementAttribute("itemID")]
	public string itemID;
	[XmlElementAttribute("itemQuantity")]
	public int itemQuantity;
	[XmlElementAttribute("rewardLimit")]
	public int rewardLimit;
	
	
}
[XmlRootAttribute("FbBuildingUpgrade")]
public class FbBuildingUpgrade
{
	/// <summary>
	/// Initialised here so a document with no Build_UpgradeInfo elements still yields an empty list
	/// rather than null.
	/// </summary>
	[XmlElementAttribute("Build_UpgradeInfo")]
	public List<FbBuildingUpgradeInfo> buildUpgradeInfo = new List<FbBuildingUpgradeInfo>();
}
