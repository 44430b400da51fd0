using System.Collections;

namespace PDI_SercosVisu.SercosVisu
{
	/// <summary>
	/// Orders devices by their Sercos position, lowest first.
	/// </summary>
	public class DeviceComparer : IComparer
	{
		public static readonly DeviceComparer SercosPositionSorter = new DeviceComparer();

		public int Compare(object x, object y)
		{
			return ((Device)x).SercosPosition.CompareTo(((Device)y).SercosPosition);
		}
	}
}
