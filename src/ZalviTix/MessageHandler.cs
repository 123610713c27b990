/*
 * Interface whose single method takes one untyped context object and returns nothing.
 */
namespace ZalviTix
{
	public interface MessageHandler
	{
		void Handle(object context);
	}
}
