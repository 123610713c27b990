/*
 * Interface with one method that takes an integer context handle and returns nothing.
 */
namespace ZalviTix
{
	public interface RequestManagerHelper
	{
		void RequestTimoutProcessor(int contextHandle);
	}
}
