/*
 * Stores named settings in groups under a registry path, passing every read, write and delete to
 * an Evberen.Utility.Misc.Registry helper. Setting Path replaces that helper, so later calls use
 * the new path under the same base key. Integers are written as text in the current culture and
 * parsed back in that culture.
 */
using Evberen.Utility;
using Microsoft.Win32;
using System.Globalization;

namespace Evberen.Utility.Settings
{
	public class RegistrySettings : ISettings
	{
		private string path;
		private Evberen.Utility.Misc.Registry registry;

		private RegistryKey baseRegistryKey;

		public RegistrySettings(string path, RegistryKey baseRegistryKey)
		{
			// The base key must be assigned before Path, because the Path setter passes it to the
			// new Registry helper; in the reverse order the helper would get null.
			this.baseRegistryKey = baseRegistryKey;
			Path = path;
		}

		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
				registry = new Evberen.Utility.Misc.Registry(value, baseRegistryKey);
			}
		}

		/// <summary>
		/// reads value from the registry or at it if not available. 
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public string Get(string group, string parameter, string defaultValue)
		{
			return registry.GetValue(group, parameter, defaultValue);
		}

		public int Get(string group, string parameter, int defaultValue)
		{
			string ret = Get(group, parameter, defaultValue.ToString(CultureInfo.CurrentCulture));

			if (ret == null)
			{
				return defaultValue;
			}
			else
			{
				// Throws if the stored text is not an integer in the current culture, for example
				// after the culture changes.
				return int.Parse(ret, CultureInfo.CurrentCulture);
			}
		}

		public void Set(string group, string parameter, string parValue)
		{
			registry.SetValue(group, parameter, parValue);
		}

		public void Set(string group, string parameter, int parValue)
		{
			Set(group, parameter, parValue.ToString(CultureInfo.CurrentCulture));
		}

		public void Delete()
		{
			registry.DeleteSubKeys();
		}

		public void Delete(string group)
		{
			registry.DeleteSubKeys(group);
		}

		public void Delete(string group, string parameter)
		{
			registry.DeleteValue(group, parameter);
		}

		public string this[string group, string parameter]
		{
			get
			{
				return Get(group, parameter, null);
			}
			set
			{
				Set(group, parameter, value);
			}
		}
	}
}
