/*
 * Passes NGUI OnTooltip events to the S5TooltipManager singleton, which must already exist.
 */
using UnityEngine;

public class UIOnTooltip : MonoBehaviour {

	public string ToolTips;
	
	void OnTooltip(bool show)
	{
		if(show)
		{
			S5TooltipManager.Singleton.ShowTooltips(ToolTips, transform);
		}
		else
		{
			S5TooltipManager.Singleton.HideTooltips();
		}
	}
	
}
