/*
 * Toggles the checked state on press while enabled, not on click.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Aoc/Checkbox")]
public class AocCheckbox : UICheckbox
{
	private void OnClick () { }
	private void OnPress (bool selected)
	{
		if (selected && enabled) isChecked = !isChecked;
	}
}
