/*
 * Draws timed text messages stacked near the middle of the screen using immediate-mode GUI.
 * AddDisplayTipMessage stores each message with its add time and a display time in seconds. OnGUI
 * draws every stored message, then drops those whose time has run out.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BrowseTest : MonoBehaviour
{
    public class DelayMessage
    {
        public float NoDisplay { get; set; }
        public string Message { get; set; }
        public float AddTime { get; set; }
    }

    public List<DelayMessage> Messages = new List<DelayMessage>();

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (Messages.Count > 0)
        {
            float now = UnityEngine.Time.time;
            // Labels are 200 wide and 30 tall and centered horizontally. Because shift is raised
            // to 30 before the first draw, the first label sits 70 pixels above the vertical
            // center.
            float x = (UnityEngine.Screen.width - 200) / 2;
            float y = UnityEngine.Screen.height/2 - 100;
            float shift = 0;
            // Expired messages are collected and removed after the loop, since removing from
            // Messages while enumerating it would throw. An expired message is still drawn on the
            // frame it expires.
            List<DelayMessage> removes = new List<DelayMessage>();
            foreach (DelayMessage message in Messages)
            {
              
                GUI.Label(new Rect(x, y + (shift += 30), 200, 30), message.Message);
                if (message.NoDisplay + message.AddTime < now)
                {
                    removes.Add(message);
                }
            }

            if (removes.Count > 0)
            {
                foreach (DelayMessage message in removes)
                {
                    Messages.Remove(message);
                }
            }
        }
    }

    public void AddDisplayTipMessage(string msg, float delay)
    {
        // The delay is in milliseconds. A delay of 3000 stores NoDisplay 3, so the message expires
        // once Time.time passes AddTime plus 3.
        Messages.Add(new DelayMessage() { Message = msg, NoDisplay = delay/1000, AddTime = Time.time });
    }
}
