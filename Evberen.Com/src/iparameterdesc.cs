/*
 * Describes a parameter with a numeric id, a name, a comment and a ParameterType. It hands out the
 * matching IParameter value object through GetParameter.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IParameterDesc
	{
		[System.CLSCompliantAttribute(false)]
		ulong GetSize();
		long GetId();
		ParameterType GetParameterType();
		string GetName();
		string GetComment();
		void SetId(long lId);
		void SetName(string psz);
		void SetComment(string psz);
		[System.CLSCompliantAttribute(false)]
		IParameter GetParameter();
	}
}
