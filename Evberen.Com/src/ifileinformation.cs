/*
 * Declares the contract for one file's metadata. It holds the bare name and the name with device
 * and directory, flag and attribute sets, a 64-bit size and three 64-bit timestamps, all of them
 * readable and writable.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IFileInformation
	{
		string FileName
		{
			get;
			set;
		}
		string FileNameWithDeviceAndDir
		{
			get;
			set;
		}
		FileInformationFlags Flags
		{
			get;
			set;
		}
		/// <summary>
		/// ulong is not CLS-compliant, so Size and each time property carry their own attribute.
		/// </summary>
		[System.CLSCompliantAttribute(false)]
		ulong Size
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong TimeCreation
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong TimeLastAccess
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong TimeLastModitification
		{
			get;
			set;
		}
		FileInformationAttributes FileAttributes
		{
			get;
			set;
		}
	}
}
