/*
 * Holds one process-wide flag, readable anywhere but settable only within this assembly.
 */
namespace mibase
{
	public static class RunTimeConditionalCodeInfo
	{
		public static bool NewUx{ get; internal set;}
	}
}
