using System.Xml;

namespace Evberen.Netmanage.Core.List
{
	/// <summary>
	/// A set that is stored as XML.
	/// </summary>
	public interface IXmlSet
	{
		void FromXml(XmlNode node);

		XmlNode ToXml();
	}
}
