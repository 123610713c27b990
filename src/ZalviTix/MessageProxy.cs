namespace ZalviTix
{
	/// <summary>
	/// 网络消息分发
	/// </summary>
	public interface MessageProxy
	{
		/// <summary>
		/// 发送消息
		/// </summary>
		void PostMessage(MessageHandler handler, ClientSession session);

	}
}
