/*
 * Holds one enum entry as a long paired with a string, both replaced together by Set.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IParameterEnumVal
	{
		long GetValue();
		string GetString();
		void Set(long l, string psz);
	}
}
