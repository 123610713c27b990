/*
 * Queues on-screen notifications and moves each one upward while it fades in, stays for showTime
 * seconds and then fades out. AddMessage appends a Message, recomputes every rect so the messages
 * stack above a baseline, and starts the fade coroutine on AOCSettings.Singleton. FadeOut deletes
 * the message by its instanceID when it ends. OnGUI draws every message on each GUI pass with its
 * localized head and body text at its current alpha.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class Message
{
    /// <summary>
    /// Shared counter that gives every Message a distinct ID, used in OnGUI to build a per-message
    /// draw key.
    /// </summary>
    static long _id = 0;

    public Message(MessageType type, string messageText, int instanceID)
    {
        this.type = type;
        this.text = messageText;
        this.alpha = 0;
        this.instanceID = instanceID;
        this.ID = _id++;
    }

    public long ID { get; set; }

    public int instanceID;

    public MessageType type;

    public string text = String.Empty;

    public Rect rect = new Rect();

    public float alpha;

    /// <summary>
    /// Pixels the message has risen during its fades; UpdateMessageRect subtracts it, so restacking
    /// keeps that rise.
    /// </summary>
    public float movedUp;
}

public class MessageLogic
{
    public const int MsgFontSize = 25;

    public Texture2D messageBackground;

    public List<Message> messageList = new List<Message>();

    protected int messageCount = 0;

    public int messageWidth = 700;

    public int messageHeight = 30;

    public int messageSpacing = 10;

    public float showTime = 4;

    public int bottomHeight = 10;

    public void OnGUI()
    {
        for (int i = 0; i < messageList.Count; i++)
        {
            string head = string.Empty;
            string body = string.Empty;
            bool autoRepair = false;

            switch (messageList[i].type)
            {
                case MessageType.Quest_Add:
                    head = "TEXTID_NOTIFICATION_AddedNewQuest";
                    break;

                case MessageType.Quest_Progress:
                    head = "TEXTID_NOTIFICATION_QuestProgress";
                    break;

                case MessageType.Quest_Completed:
                    head = "TEXTID_NOTIFICATION_QuestCompleted";
                    break;

                case MessageType.Text_Notify:
                    head = "TEXTID_NOTIFICATION_Notify";
                    autoRepair = true;
                    break;
                default:
                    head = string.Empty;
                    break;
            }

            // Both the head key and the message text are looked up in GameData.Language, so the
            // text is expected to be a key too; x is the rect's horizontal centre.
            UIDrawer.Singleton.DrawText(string.Format("notify{0}", messageList[i].ID), (int)(messageList[i].rect.x + messageList[i].rect.width / 2), (int)messageList[i].rect.y, GameData.Language[head] + " " + GameData.Language[messageList[i].text], messageList[i].alpha);
        }
    }

    private void SetGUIAlpha(float alpha)
    {
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
    }

    public void AddMessage(MessageType type, string message)
    {
        messageCount++;

        messageList.Add(new Message(type, message, messageCount));
        
        UpdateMessageRect();
        
        ShowMessage(messageList[messageList.Count - 1]);
    }

    public void DeleteMessage(int instanceID)
    {
        for (int i = 0; i < messageList.Count; i++)
        {
            if (messageList[i].instanceID == instanceID)
            {
                messageList.RemoveAt(i);
                break;
            }
        }
    }

    public void UpdateMessageRect()
    {
        for (int i = 0; i < messageList.Count; i++)
        {
            // The newest message sits lowest. On a 1080-high screen with three messages, message 0
            // gets y = 1080/30*8 - 3*30 - 10 - movedUp = 188 - movedUp, and message 2 gets 248 -
            // movedUp.
            messageList[i].rect = new Rect((Screen.width - messageWidth) / 2, Screen.height / 30 * 8 - (messageList.Count - i) * messageHeight - bottomHeight - messageList[i].movedUp, messageWidth, messageHeight);
        }
    }

    public void ShowMessage(Message message)
    {
        AOCSettings.Singleton.StartCoroutine(FadeIn(message));
    }

    protected IEnumerator FadeIn(Message message)
    {
        while (message.alpha < 1.0f)
        {
            // About twenty steps of 0.05 bring alpha to 1, taking at least 0.4 s and lifting the
            // message about 20 pixels; the assignment after the loop pins alpha to exactly 1.
            message.alpha += 0.05f;
            message.rect.y--;
            message.movedUp++;

            yield return new WaitForSeconds(0.02f);
        }

        message.alpha = 1.0f;

        yield return new WaitForSeconds(showTime);
        
        AOCSettings.Singleton.StartCoroutine(FadeOut(message));
    }

    protected IEnumerator FadeOut(Message message)
    {
        while (message.alpha > 0.0f)
        {
            message.alpha -= 0.05f;
            message.rect.y--;
            message.movedUp++;
            yield return new WaitForSeconds(0.02f);
        }
        message.alpha = 0.0f;
        // Removes the message by instanceID, the value messageCount held when the message was
        // added.
        this.DeleteMessage(message.instanceID);
    }
}
