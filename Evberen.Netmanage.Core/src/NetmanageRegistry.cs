using System;
using Microsoft.Win32;

using Evberen.Netmanage.Core.Controller;

namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// The registry values of netmanage (HKLM\Software\Evberen\NetManage).
	/// </summary>
	public sealed class NetmanageRegistry
	{
		private const string CoreDirectoryValue = "CoreDirectory";

		private NetmanageRegistry()
		{
		}

		/// <summary>
		/// Gets or sets the directory of the netmanage core assembly, null if not set.
		/// </summary>
		public static string NetmanageCoreDirectory
		{
			get
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ControllerDefinition.NetmanageEvberenRegistryKey))
				{
					return key == null ? null : (string)key.GetValue(CoreDirectoryValue);
				}
			}
			set
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ControllerDefinition.NetmanageEvberenRegistryKey))
				{
					key.SetValue(CoreDirectoryValue, value);
				}
			}
		}
	}
}
