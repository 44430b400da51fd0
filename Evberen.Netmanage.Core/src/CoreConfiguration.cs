using System;

namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// The configuration of the netmanage core in this process.
	/// </summary>
	public sealed class CoreConfiguration : IDisposable
	{
		private static readonly CoreConfiguration instance = new CoreConfiguration();

		private CoreConfiguration()
		{
		}

		public static CoreConfiguration Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Gets or sets whether the settings files are watched for changes (server mode).
		/// </summary>
		public bool FileChangesWatched { get; set; }

		public void Dispose()
		{
			this.FileChangesWatched = false;
		}
	}
}
