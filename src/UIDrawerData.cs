/*
 * Per-widget record holding a position, a widget reference and label and draw-state flags.
 */
using UnityEngine;

public class UIDrawerData
{
	public bool IsLabel = true;

	public bool IsExistMode;

	public bool DidDrawLastFrame;

	public int xPos;

	public int yPos;

	public UIWidget uiWidget;
}
