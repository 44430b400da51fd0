using System;



using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
	/// <summary>
	/// Adds no members beyond finalization support.
	/// </summary>
	public class EvberenParameterDeviceTable: EvberenParameter
	{

		public void __dtor()
		{
			GC.SuppressFinalize(this);
			Finalize();
		}
		private unsafe ParameterDeviceTable *m_pp;
	}
}
