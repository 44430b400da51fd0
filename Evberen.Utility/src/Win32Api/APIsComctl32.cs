/*
 * Reads the major version of the common controls library through its exported DllGetVersion
 * function.
 */
using System.Runtime.InteropServices;

namespace Evberen.Utility.Win32Api
{
	/// <summary>
	/// apply Win32 Api for common control dll
	/// </summary>
	public class APIsComctl32
	{
		#region DllGetVersion

		[DllImport("Comctl32.dll", CharSet = CharSet.Auto)]
		private static extern
			int DllGetVersion(
			ref APIsStructs.DLLVERSIONINFO2 pdvi);

		public static int GetMajorVersion()
		{
			APIsStructs.DLLVERSIONINFO2 vi=new APIsStructs.DLLVERSIONINFO2();
			// cbSize must hold the size of the whole structure so the DLL knows which structure
			// layout to fill.
			vi.info1.cbSize = Marshal.SizeOf(typeof(APIsStructs.DLLVERSIONINFO2));
			DllGetVersion(ref vi);
			return vi.info1.dwMajorVersion;
		}
		#endregion
	}
}
