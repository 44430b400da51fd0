using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evberen.Utility.Installer
{
	/// <summary>
	/// Raw Windows Installer imports. The buffers are filled in place by the native code, so callers
	/// pass StringBuilders of the buffer's capacity, the buffer size in length, and read the
	/// returned length.
	/// </summary>
	public class MsiApi
	{
    [DllImport("msi", CharSet=CharSet.Auto)]
    public static extern int MsiEnumProducts(int iProductIndex, StringBuilder ProductBuffer);

    [DllImport("msi", CharSet=CharSet.Auto)]
    public static extern int MsiGetProductInfo(string Product, string Attribute, 
                                               StringBuilder Buffer, ref int length);
	}
}
