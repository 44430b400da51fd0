using Evberen.Utility.Settings;

namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// The core settings, shared by the top-level applications that use the netmanage core.
	/// </summary>
	public class CoreSettings : FileSettings
	{
		public CoreSettings(string path)
			: base(path)
		{
		}
	}
}
