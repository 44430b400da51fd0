using System.Xml;

namespace PDInfoManager
{
	/// <summary>
	/// Sends a document to the given destination address.
	/// </summary>
	public interface IMail
	{
		/// <summary>
		/// Sendet eine PDInfoDatei
		/// </summary>
		void Send(XmlDocument xmlDoc, string destinationAddress);
	}
}
