/*
 * Delegate that maps one float time value to a float result.
 */
namespace Tools
{
	public delegate float TimeFunction(float time);
}
