/*
 * Wraps a native device-table parameter: the pointer goes to the EvberenParameter base as a plain
 * Parameter pointer, and the typed pointer is kept here as well.
 */
using System;



using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
	public class EvberenParameterDeviceTable: EvberenParameter
	{
		public unsafe EvberenParameterDeviceTable(ParameterDeviceTable* pp) : base((Parameter*)pp)
		{
			m_pp = pp;
		}

		public void __dtor()
		{
			GC.SuppressFinalize(this);
		}
		private unsafe ParameterDeviceTable *m_pp;
	}
}
