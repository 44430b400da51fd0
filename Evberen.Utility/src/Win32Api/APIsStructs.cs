using System.Runtime.InteropServices;

namespace Evberen.Utility.Win32Api
{
	/// <summary>
	/// Win32 structures
	/// </summary>
	public class APIsStructs
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct DLLVERSIONINFO
		{
			public int cbSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformID;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DLLVERSIONINFO2
		{
			public DLLVERSIONINFO info1;
			public int dwFlags;
			public long ullVersion;
		}
	}
}
