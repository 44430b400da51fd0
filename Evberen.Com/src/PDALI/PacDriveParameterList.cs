using System;
using System.Collections;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// Summary description for PacDriveParameterList.
	/// </summary>
	[CLSCompliant(false)]
	public class PacDriveParameterList : IPacDriveParameterList
	{
		#region Fields
		/// <summary>
		/// The list is non-generic, so items are cast back to IPacDriveParameter when read. Order
		/// follows insertion, and duplicates are allowed.
		/// </summary>
		private ArrayList parameter = new ArrayList();
		#endregion

		public PacDriveParameterList()
		{
		}

		#region Methods
		/// <summary>
		/// This method appends a new parameter to the list by the logical address and the size of the parameter.
		/// </summary>
		/// <param name="logicalAddress">The logical address of the parameter</param>
		/// <param name="size">The size of the parameter</param>
		public void Add( /* in */ uint logicalAddress, /* in */ uint size )
		{
			parameter.Add( CreatePacDriveParameter(logicalAddress, size) );
		}

		/// <summary>
		/// This method appends a new parameter to the list.
		/// </summary>
		/// <param name="param">IPacDriveParameter</param> The object to append
		[CLSCompliant(false)]
		public void Add( /* in */ IPacDriveParameter param )
		{
			// The same object may be added more than once, and each entry refers to that single
			// instance.
			parameter.Add( param );
		}

		/// <summary>
		/// This method removes a parameter out of the list by the index.
		/// </summary>
		/// <param name="index">The index of the element to remove</param>
		public void RemoveAt( int index )
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			parameter.RemoveAt( index );
		}

		/// <summary>
		/// This method removes a parameter out of the list
		/// </summary>
		/// <param name="param">IPacDriveParameter</param> The object to remove
		[CLSCompliant(false)]
		public void Remove( /* in */ IPacDriveParameter param )
		{
			// Only the first entry that equals param is removed. If param is not in the list,
			// nothing happens.
			parameter.Remove( param );
		}

		/// <summary>
		/// This method creates a IPacDriveParameter object and sets the logcal address and the size
		/// </summary>
		/// <param name="logicalAddress">The logcal address</param>
		/// <param name="size">The size</param>
		/// <returns><see cref="IPacDriveParameter">IPacDriveParameter</see></returns>
		[CLSCompliant(false)]
		public IPacDriveParameter CreatePacDriveParameter( /* in */ uint logicalAddress, /* in */ uint size )
		{
			// A new standalone parameter is returned and not added to the list; Add(uint, uint) is
			// what adds one.
			return new PacDriveParameter( logicalAddress, size );
		}
		#endregion

		#region Properties
		/// <summary>
		/// This method returns the number of parameters
		/// </summary>
		public int Count
		{
			get{return parameter.Count;}
		}

		/// <summary>
		/// This Indexer returns the parameter at the zero based index
		/// </summary>
		[CLSCompliant(false)]
		public IPacDriveParameter this[int index]
		{
			// Reading an index outside 0 to Count-1 throws ArgumentOutOfRangeException. Setting
			// replaces the entry in place and keeps the order.
			get{ return (IPacDriveParameter)parameter[index]; }
			set{ parameter[index]=value; }
		}
		/// <summary>
		/// This method clears the list
		/// </summary>
		public void Clear()
		{
			parameter.Clear();
		}

		/// <summary>
		/// This method returns the valid flag of the parameter at the zero based index.
		/// This method is obsolte use the indexer to get the PacDriveParameter and to read the flag Valid inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns>The valid flag</returns>
		public bool IsDataValid( int index )
		{
			// The index forwarders below throw the same out-of-range exception as the indexer.
			// They return each parameter's own value without any change.
			return this[index].IsDataValid();
		}
		
		/// <summary>
		/// This method returns the timestamp of the parameter at the zero based index.
		/// This method is obsolte use the indexer to get the PacDriveParameter and to read the flag Timestamp inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns>The timestamp</returns>
		public long GetTimestamp( int index )
		{
			return this[index].GetTimestamp();
		}


		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.String"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsSTRING inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.String"/></returns>
		public string GetAsSTRING( int index )   // Returns the value as string, if valid
		{
			return this[index].GetAsSTRING();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Boolean"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsBOOL inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Boolean"/></returns>
		public bool GetAsBOOL( int index)
		{
			return this[index].GetAsBOOL();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt16"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsWORD inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt16"/></returns>
		[CLSCompliant(false)]
		public ushort GetAsWORD(int index)
		{
			return this[index].GetAsWORD();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt32"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsDWORD inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public uint GetAsDWORD(int index)
		{
			return this[index].GetAsDWORD();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt16"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsUSINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt16"/></returns>
		[CLSCompliant(false)]
		public ushort GetAsUSINT(int index)
		{
			return this[index].GetAsUSINT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt16"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsUINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt16"/></returns>
		[CLSCompliant(false)]
		public ushort GetAsUINT(int index)
		{
			return this[index].GetAsUINT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt32"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsUDINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public uint GetAsUDINT(int index)
		{
			return this[index].GetAsUDINT();
		}
	
		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Byte"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsSINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Byte"/></returns>
		public byte GetAsSINT(int index)
		{
			return this[index].GetAsSINT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Int16"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Int16"/></returns>
		public short GetAsINT(int index)
		{
			return this[index].GetAsINT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Int32"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsDINT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Int32"/></returns>
		public int GetAsDINT(int index)
		{
			return this[index].GetAsDINT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Single"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsREAL inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Single"/></returns>
		public float GetAsREAL(int index)
		{
			return this[index].GetAsREAL();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.Double"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsLREAL inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.Double"/></returns>
		public double GetAsLREAL(int index)
		{
			return this[index].GetAsLREAL();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.UInt32"/>
		/// This method is obsolte use the indexer to get the PacDriveParameter and to use the method GetAsDT inside
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public uint GetAsDT( int index)
		{
			return this[index].GetAsDT();
		}

		/// <summary>
		/// This method returns the parameter at the zero based index as <see cref="System.String"/>
		/// </summary>
		/// <param name="index">index of the zero based list</param>
		/// <returns><see cref="System.String"/></returns>
		public string ToString( int index)
		{
			return this[index].ToString();
		}

		#endregion
	}
}
