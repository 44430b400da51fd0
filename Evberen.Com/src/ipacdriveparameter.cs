/*
 * Describes one drive parameter by its logical address and size, with raw bytes, a string value, a
 * timestamp and a validity flag. Each GetAs method returns the parameter as one fixed-width value
 * type, so the caller picks the reading that matches the parameter.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IPacDriveParameter
	{
		long Timestamp
		{
			get;
			set;
		}
		bool Valid
		{
			get;
			set;
		}
		uint LogicalAddress
		{
			get;
			set;
		}
		uint Size
		{
			get;
			set;
		}
		string ParameterValue
		{
			get;
			set;
		}
		byte[] Data
		{
			get;
			set;
		}
		bool IsDataValid();
		long GetTimestamp();
		string GetAsSTRING();
		bool GetAsBOOL();
		/// <summary>
		/// Only the getters with unsigned return types are marked non-CLS; byte is CLS-compliant,
		/// so GetAsSINT needs no attribute.
		/// </summary>
		[System.CLSCompliantAttribute(false)]
		ushort GetAsWORD();
		[System.CLSCompliantAttribute(false)]
		uint GetAsDWORD();
		[System.CLSCompliantAttribute(false)]
		byte GetAsUSINT();
		[System.CLSCompliantAttribute(false)]
		ushort GetAsUINT();
		[System.CLSCompliantAttribute(false)]
		uint GetAsUDINT();
		byte GetAsSINT();
		short GetAsINT();
		int GetAsDINT();
		float GetAsREAL();
		double GetAsLREAL();
		[System.CLSCompliantAttribute(false)]
		uint GetAsDT();
		string ToString();
	}
}
