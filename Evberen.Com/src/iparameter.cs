/*
 * Base contract for the enum, simple and subrange parameter interfaces. It covers size, type and
 * value text, string setters, Inc with a signed step, First and Last.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IParameter
	{
		[System.CLSCompliantAttribute(false)]
		ulong GetSize();
		string GetTypeText();
		string GetValueText();
		void SetValue(string psz);
		void Inc(long lInc);
		void First();
		void Last();
		void SetStringValue(string psz);
		string GetStringValue();
	}
}
