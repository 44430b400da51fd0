namespace Evberen.Netmanage.Core.Reference
{
	/// <summary>
	/// Describes one controller value as it is shown in the lists.
	/// </summary>
	public class DataElement
	{
		public DataElement(string name, int defaultColumnWidth, bool defaultInList, bool hideInList)
		{
			this.Name = name;
			this.DefaultColumnWidth = defaultColumnWidth;
			this.DefaultInList = defaultInList;
			this.HideInList = hideInList;
		}

		public string Name { get; private set; }

		public int DefaultColumnWidth { get; private set; }

		/// <summary>
		/// Gets whether the value is a column of the default list.
		/// </summary>
		public bool DefaultInList { get; private set; }

		/// <summary>
		/// Gets whether the value is never shown in a list.
		/// </summary>
		public bool HideInList { get; private set; }
	}
}
