using System.Xml;

namespace PDInfoManager.Misc
{
	/// <summary>
	/// The data that the generic views show: the application data read from the controller.
	/// </summary>
	public class GenericViewData
	{
		private static GenericViewData instance = new GenericViewData();

		public static GenericViewData Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// A document whose root is the application_data element of Manager.Data; an empty one when
		/// there is none.
		/// </summary>
		public XmlDocument Content
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				XmlNode data = Manager.Instance.Data.GetApplicationData();
				doc.AppendChild(data != null ? doc.ImportNode(data, true) : doc.CreateElement("application_data"));
				return doc;
			}
		}
	}
}
