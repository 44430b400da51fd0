using System;
using System.Globalization;
using System.IO;

using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller;
using Evberen.Utility.Settings;

namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// The settings of the netmanage engine, shared by the netmanage tools and the
	/// netmanage server, which watches the file for changes.
	/// </summary>
	public class EngineSettings : FileSettings
	{
		private const string CommunicationGroup = "Communication";
		private const string ServerGroup = "Server";

		/// <summary>
		/// The time the settings file was written when it was read, as the watcher also reports reads.
		/// </summary>
		private DateTime lastWriteTime;

		public EngineSettings(string path)
			: base(path)
		{
			this.lastWriteTime = File.GetLastWriteTime(path);
			this.SettingsFileChanged += new EventHandler(this.OnSettingsFileChanged);
		}

		/// <summary>
		/// Occurs when the watched settings file has changed and has been reloaded.
		/// </summary>
		public event EventHandler SettingsChanged;

		/// <summary>
		/// Gets or sets the interval of the automatic communication refresh in milliseconds.
		/// </summary>
		public int AutoRefreshCommunicationInterval
		{
			get { return this.Get(CommunicationGroup, "AutorefreshCommunicationInterval", 5000); }
			set { this.Set(CommunicationGroup, "AutorefreshCommunicationInterval", value); }
		}

		/// <summary>
		/// Gets the refresh interval in milliseconds while a controller is being selected.
		/// </summary>
		public int AutoRefreshCommunicationIntervalSelectController
		{
			get { return this.Get(CommunicationGroup, "AutorefreshCommunicationIntervalSelectController", 2000); }
		}

		public bool AutoRefreshEnabled
		{
			get { return this.GetBool(CommunicationGroup, "AutorefreshEnabled", true); }
			set { this.Set(CommunicationGroup, "AutorefreshEnabled", value.ToString(CultureInfo.InvariantCulture)); }
		}

		public bool AutoRemoveDeletableController
		{
			get { return this.GetBool(CommunicationGroup, "AutoremoveDeletedController", false); }
			set { this.Set(CommunicationGroup, "AutoremoveDeletedController", value.ToString(CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Gets or sets the time in milliseconds after which a controller that no longer answers is deletable.
		/// </summary>
		public int DeleteTimeout
		{
			get { return this.Get(CommunicationGroup, "DeleteTimeout", 30000); }
			set { this.Set(CommunicationGroup, "DeleteTimeout", value); }
		}

		public int SignalTimeout
		{
			get { return this.Get(CommunicationGroup, "SignalTimeout", 10000); }
			set { this.Set(CommunicationGroup, "SignalTimeout", value); }
		}

		public int CountColumns
		{
			get { return this.Get(CommunicationGroup, "CountColumns", ControllerDefinition.ColMaxCount); }
		}

		public int ProtocolVersion
		{
			get { return this.Get(CommunicationGroup, "ProtocolVersion", 1); }
		}

		public int ReceiveSocketPort
		{
			get { return this.Get(CommunicationGroup, "ReceiveSocketPort", NetManageProtocol.DefaultReceivePort); }
		}

		public int SendSocketPort
		{
			get { return this.Get(CommunicationGroup, "SendSocketPort", NetManageProtocol.DefaultSendPort); }
		}

		public bool IgnoreRequestsOfOtherNetmanageTools
		{
			get { return this.GetBool(CommunicationGroup, "IgnoreRequestsOfOtherNetmanageTools", false); }
		}

		/// <summary>
		/// Gets whether the requests are sent to the local P600 (127.0.0.1) instead of broadcast.
		/// </summary>
		public bool IsP600
		{
			get { return this.GetBool(CommunicationGroup, "IsP600", false); }
		}

		/// <summary>
		/// Gets the user name that is sent with a change of a controller's communication settings.
		/// </summary>
		public string EditCommunicationUser
		{
			get { return this.Get(CommunicationGroup, "EditCommunicationUser", "User"); }
		}

		/// <summary>
		/// Gets the password that is sent with a change of a controller's communication settings.
		/// </summary>
		public string EditCommunicationPassword
		{
			get { return this.Get(CommunicationGroup, "EditCommunicationPassword", "Password"); }
		}

		/// <summary>
		/// Gets the name of the mutex that the netmanage tools hold while the server should run.
		/// </summary>
		public string NetmanageKillWaitName
		{
			get { return this.Get(ServerGroup, "NetmanageKillWaitName", "PD-NetmanageKillWait"); }
		}

		public string NetmanageServerTitle
		{
			get { return this.Get(ServerGroup, "NetmanageServerTitle", "PD-NetmanageServer"); }
		}

		private bool GetBool(string group, string parameter, bool defaultValue)
		{
			bool value;
			if (bool.TryParse(this.Get(group, parameter, null), out value))
			{
				return value;
			}
			return defaultValue;
		}

		private void OnSettingsFileChanged(object sender, EventArgs e)
		{
			DateTime writeTime = File.GetLastWriteTime(this.Path);
			if (writeTime == this.lastWriteTime)
			{
				return;
			}
			this.lastWriteTime = writeTime;
			try
			{
				this.Load();
			}
			catch (Exception)
			{
				return;
			}
			if (this.SettingsChanged != null)
			{
				this.SettingsChanged(this, EventArgs.Empty);
			}
		}
	}
}
