/*
 * Extends IParameter with a set of value-and-text entries, reached by ulong position through
 * GetValue or by stored long through GetValueByVal.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IParameterEnum : IParameter
	{
		[System.CLSCompliantAttribute(false)]
		ulong GetCount();
		[System.CLSCompliantAttribute(false)]
		IParameterEnumVal GetValue(ulong ul);
		[System.CLSCompliantAttribute(false)]
		IParameterEnumVal GetValueByVal(long l);
		/// <summary>
		/// Find is overloaded to search by long value or by string, and both overloads return
		/// ulong, the type GetValue takes.
		/// </summary>
		[System.CLSCompliantAttribute(false)]
		ulong Find(long l);
		[System.CLSCompliantAttribute(false)]
		ulong Find(string psz);
		[System.CLSCompliantAttribute(false)]
		ulong AddValue(long l, string psz);
	}
}
