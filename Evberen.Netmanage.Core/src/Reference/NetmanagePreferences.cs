using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Evberen.Utility.Misc;

namespace Evberen.Netmanage.Core.Reference
{
	/// <summary>
	/// The preferences of netmanage, read from the core settings: the data elements are the
	/// "dataelement" nodes of the parameter node NetmanagePreferences/DataElements.
	/// </summary>
	public class NetmanagePreferences
	{
		private readonly List<DataElement> dataElements = new List<DataElement>();

		public NetmanagePreferences(CoreSettings coreSettings)
		{
			XmlNode node = coreSettings.GetNode("NetmanagePreferences", "DataElements");
			if (node == null)
			{
				return;
			}
			foreach (XmlNode elementNode in node.SelectNodes("dataelement"))
			{
				this.dataElements.Add(new DataElement(
					XmlHelper.GetAttribute(elementNode, "name", ""),
					int.Parse(XmlHelper.GetAttribute(elementNode, "width", "100"), CultureInfo.InvariantCulture),
					XmlHelper.GetAttribute(elementNode, "defaultinlist", "false") == "true",
					XmlHelper.GetAttribute(elementNode, "hideinlist", "false") == "true"));
			}
		}

		public IList<DataElement> DataElements
		{
			get { return this.dataElements; }
		}

		/// <summary>
		/// Gets the data element of the given name, null if there is none.
		/// </summary>
		public DataElement GetDataElement(string name)
		{
			return this.dataElements.Find(delegate(DataElement dataElement) { return dataElement.Name == name; });
		}
	}
}
