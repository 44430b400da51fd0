namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// The settings of the process, shared by all core instances.
	/// </summary>
	public sealed class GlobalSettings
	{
		private static readonly GlobalSettings instance = new GlobalSettings();

		private GlobalSettings()
		{
		}

		public static GlobalSettings Instance
		{
			get { return instance; }
		}
	}
}
