/*
 * Extends IParameter with four settable properties of types ulong, float, double and string.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IParameterSimple : IParameter
	{
		ulong dw
		{
			get;
			set;
		}
		float r
		{
			get;
			set;
		}
		double lr
		{
			get;
			set;
		}
		string psz
		{
			get;
			set;
		}
	}
}
