using System.Globalization;
using System.Resources;

namespace Evberen.Netmanage.Core
{
	/// <summary>
	/// Gives access to the strings of CoreResource.
	/// </summary>
	public sealed class NetmanageResourceManager
	{
		private static readonly NetmanageResourceManager instance = new NetmanageResourceManager();

		private NetmanageResourceManager()
		{
		}

		public static NetmanageResourceManager Instance
		{
			get { return instance; }
		}

		public string GetString(string name, CultureInfo culture)
		{
			return CoreResource.ResourceManager.GetString(name, culture);
		}

		/// <summary>
		/// Converts the "\n" sequences of a resource string into line breaks.
		/// </summary>
		public static string Convert2NextLine(string text)
		{
			return text == null ? null : text.Replace("\\n", "\n");
		}
	}
}
