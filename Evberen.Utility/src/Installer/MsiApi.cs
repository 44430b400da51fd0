using System;
using System.Runtime.InteropServices;

namespace Evberen.Utility.Installer
{
	/// <summary>
	/// Raw Windows Installer imports. The string buffers are filled in place by the native code, so
	/// callers pass pre-sized strings and read the returned length.
	/// </summary>
	public class MsiApi
	{
    [DllImport("msi", CharSet=CharSet.Auto)]
    public static extern int MsiEnumProducts(int iProductIndex, string ProductBuffer);

    [DllImport("msi", CharSet=CharSet.Auto)]
    public static extern int MsiGetProductInfo(string Product, string Attribute, 
                                               string Buffer, out int length);
	}
}
