using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The on-screen information log: DisplayMessage adds a line (and writes it to the debug log),
/// OnGUI draws the latest lines, and ExcuteCommand runs a debug command typed as text.
/// </summary>
public class UIGameInformation
{
    private const int MaxLines = 10;

    private static readonly List<string> mLines = new List<string>();

    public static void DisplayMessage(string message)
    {
        DisplayMessage(message, false);
    }

    /// <summary>
    /// Adds a line; onlyLog writes it to the debug log without showing it.
    /// </summary>
    public static void DisplayMessage(string message, bool onlyLog)
    {
        Debug.Log(message);
        if (onlyLog)
        {
            return;
        }
        mLines.Add(message);
        if (mLines.Count > MaxLines)
        {
            mLines.RemoveAt(0);
        }
    }

    public void OnGUI()
    {
        for (int i = 0; i < mLines.Count; i++)
        {
            GUI.Label(new Rect(10, 10 + i * 20, Screen.width - 20, 20), mLines[i]);
        }
    }

    /// <summary>
    /// Runs a quest debug command: "finishquest KEY", "deletequest KEY", "openquest KEY",
    /// "cleanallquest" (drops every current quest) or "uploadquestxml" (sends the quest files to the
    /// server); other commands are reported as unknown.
    /// </summary>
    public void ExcuteCommand(string command)
    {
        DisplayMessage("> " + command);
        string[] args = command.Split(' ');
        if (args[0] == "finishquest" && args.Length > 1)
        {
            QuestManager.Singleton.OnQuestFinish(args[1]);
        }
        else if (args[0] == "deletequest" && args.Length > 1)
        {
            QuestManager.Singleton.DeleteQuest(args[1]);
        }
        else if (args[0] == "openquest" && args.Length > 1)
        {
            QuestManager.Singleton.OpenNewQuest(args[1]);
        }
        else if (args[0] == "cleanallquest")
        {
            foreach (Data_Quest quest in QuestManager.Singleton.mCurQuest.ToArray())
            {
                QuestManager.Singleton.DeleteQuest(quest.nameKey);
            }
        }
        else if (args[0] == "uploadquestxml")
        {
            GameData.Instance.LoadQuestsInAssets(true);
            GameData.Instance.LoadQuestIdMap(true);
        }
        else
        {
            DisplayMessage("Unknown command: " + command);
        }
    }
}
