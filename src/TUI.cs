/*
 * IMGUI text helpers. Both MakeStroke overloads fake an outline by drawing the text many times
 * around its position and once more on top. Msg and MsgBottom send a message to
 * GameData.Debugger.Tips and set which layer it is drawn on.
 */
using UnityEngine;

public class TUI
{
    public static void MakeStroke(Rect position, string txt, Color txtColor, Color outlineColor, float outlineWidth, GUIStyle msgStyle)
    {
        // Saved so the caller's GUI.color comes back after the outline and text colours.
        Color txtColorOriginal = GUI.color;
        GUIStyle style = msgStyle ?? GUI.skin.label;

        Rect pos = position;

        GUI.color = outlineColor;
        float strokeMinX = position.x - outlineWidth;
        float strokeMinY = position.y - outlineWidth;
        // Draws a square grid of (2w+1)² copies; width 1 gives 9 labels offset by -1, 0 and 1 on
        // each axis. The centre copy is drawn in the outline colour too, then covered by the text.
        for (int i = 0; i < outlineWidth * 2 + 1; ++i)
            for (int j = 0; j < outlineWidth * 2 + 1; ++j)
            {
                pos.x = j + strokeMinX;
                pos.y = i + strokeMinY;
                GUI.Label(pos, txt,style);
            }

        GUI.color = txtColor;
        GUI.Label(position, txt,style);

        GUI.color = txtColorOriginal;
    }
	
		public static void MsgBottom(string str)
    {
        GameData.Debugger.drawOnTop = false;//开启这里则始终放在最下面
        // The error key is replaced by a fixed message, and any other string is shown as given.
        if (str == "#@ErrorKey"){
            GameData.Debugger.Tips = "An unexpected error has occurred, please contact Brightfield support";
		}
        else{
			GameData.Debugger.Tips = str;
		}
    }

	public static void Msg(string str)
    {
        GameData.Debugger.drawOnTop = true;
        if (str == "#@ErrorKey"){
            GameData.Debugger.Tips = "An unexpected error has occurred, please contact Brightfield support";
		}
        else{
			GameData.Debugger.Tips = str;
		}
    }

    public static void MakeStroke(Rect position, string txt, int outlineWidth, GUIStyle txtStyle, GUIStyle bkStyle)
    {
        Rect pos = position;

        float strokeMinX = position.x - outlineWidth;
        float strokeMinY = position.y - outlineWidth;
        for (int i = 0; i < outlineWidth * 2 + 1; ++i)
            for (int j = 0; j < outlineWidth * 2 + 1; ++j)
            {
                pos.x = j + strokeMinX;
                pos.y = i + strokeMinY;
                GUI.Label(pos, txt, bkStyle);
            }

        GUI.Label(position, txt, txtStyle);
    }

}
