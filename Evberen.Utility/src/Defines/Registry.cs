/*
 * Exposes one constant registry subkey path, relative to the hive the caller opens.
 */
namespace Evberen.Utility.Defines
{
	public class Registry
	{
		public static string EvberenKey
		{
			get { return @"Software\Evberen"; }
		}
	}
}
