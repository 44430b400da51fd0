/*
 * Declares an indexed collection of drive parameters. Entries are built from a logical address and
 * size or from an existing parameter, removed by index or by reference, or cleared. Each per-index
 * getter mirrors a getter of IPacDriveParameter but takes the list position instead.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IPacDriveParameterList
	{
		void Add(uint logicalAddress, uint size);
		void Add(IPacDriveParameter param);
		void RemoveAt(int index);
		void Remove(IPacDriveParameter param);
		[System.CLSCompliantAttribute(false)]
		IPacDriveParameter CreatePacDriveParameter(uint logicalAddress, uint size);
		int Count
		{
			get;
		}
		IPacDriveParameter this[int index]
		{
			get;
			set;
		}
		void Clear();
		/// <summary>
		/// Every index argument is an int, the same type as Count and the indexer.
		/// </summary>
		bool IsDataValid(int index);
		long GetTimestamp(int index);
		string GetAsSTRING(int index);
		bool GetAsBOOL(int index);
		[System.CLSCompliantAttribute(false)]
		ushort GetAsWORD(int index);
		[System.CLSCompliantAttribute(false)]
		uint GetAsDWORD(int index);
		/// <summary>
		/// The return type here is ushort, while the single-parameter GetAsUSINT returns byte, so
		/// code moving between the two gets a wider type.
		/// </summary>
		[System.CLSCompliantAttribute(false)]
		ushort GetAsUSINT(int index);
		[System.CLSCompliantAttribute(false)]
		ushort GetAsUINT(int index);
		[System.CLSCompliantAttribute(false)]
		uint GetAsUDINT(int index);
		byte GetAsSINT(int index);
		short GetAsINT(int index);
		int GetAsDINT(int index);
		float GetAsREAL(int index);
		double GetAsLREAL(int index);
		[System.CLSCompliantAttribute(false)]
		uint GetAsDT(int index);
		string ToString(int index);
	}
}
