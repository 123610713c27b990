/*
 * Keeps one process-wide store of chat messages keyed by their ID, where a later message with the
 * same ID replaces the earlier one. The constructor registers the new object as Singleton, so it
 * must run once before other code reads Singleton.
 */
using System;
using System.Collections.Generic;
using Network;

public class ChatSystem {
    public static ChatSystem Singleton{ get ;private set;}
    private Dictionary<long,WSRChatMessage> ChatMessages{ get;set;}

    public ChatSystem ()
    {
        // A second construction throws, so the first instance stays the only one.
        if(Singleton != null) throw new Exception("the chat system is exsist!");
        Singleton = this;
        ChatMessages = new Dictionary<long,WSRChatMessage>();
    }

    public void AddMessage(WSRChatMessage chatMsg)
    {
        if(ChatMessages.ContainsKey(chatMsg.ID)){
            ChatMessages[chatMsg.ID] = chatMsg;
        }else{
            ChatMessages.Add(chatMsg.ID,chatMsg);
        }
        
    }
    public void AddMessage(List<WSRChatMessage> msg)
    {
        foreach(WSRChatMessage m in msg){
            AddMessage(m);
        }
    }
    /// <summary>
    /// Reading an unknown id returns null instead of throwing; assigning stores the value under its
    /// own ID and ignores the index given.
    /// </summary>
    public WSRChatMessage this[long id]
    {
        get{
            if(ChatMessages.ContainsKey(id))
                return ChatMessages[id];
            return null;
        }
        set{
            AddMessage(value);
        }
    }
}
