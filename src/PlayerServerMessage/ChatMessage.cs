/*
 * Plain data for one chat message: sender, receiver, channel type, time, a long ID and text. It is
 * marked obsolete.
 */
using System;

namespace PlayerServerMessage
{
    [Obsolete]
	public class ChatMessage
	{
        public enum MessageType
        {
            Private = 1,
            Alliance = 2,
            World = 3
        }

        public int SenderId { get; set; }
        public int ReceiverID { get; set; }
        public string SenderName { get; set; }
        public string ReceiverName { get; set; }
		public MessageType Type { get; set; }
		public DateTime Time { get; set; }
		public long MessageID { get; set; }
		public string Content { get; set; }
	}
}
