/*
 * Declares three subrange variants on top of IParameter, for long, double and float bounds. Each
 * reads its lower and upper bound separately and sets both together through Set.
 */
namespace Evberen.Com
{
	using System;
	public interface IParameterSubRange : IParameter
	{
		long GetLower();
		long GetUpper();
		void Set(long l, long u);
	}
	[System.CLSCompliantAttribute(false)]
	public interface IParameterSubRangeLReal : IParameter
	{
		double GetLower();
		double GetUpper();
		void Set(double l, double u);
	}
	[System.CLSCompliantAttribute(false)]
	public interface IParameterSubRangeReal : IParameter
	{
		float GetLower();
		float GetUpper();
		void Set(float l, float u);
	}
}
