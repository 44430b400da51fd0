using System.Globalization;

namespace Evberen.Netmanage.Core.Converter
{
	/// <summary>
	/// The culture the netmanage protocol converts numbers with, independent of the machine's locale.
	/// </summary>
	public sealed class NetmanageConvertingCultureInfo
	{
		private NetmanageConvertingCultureInfo()
		{
		}

		public static CultureInfo Instance
		{
			get { return CultureInfo.InvariantCulture; }
		}
	}
}
