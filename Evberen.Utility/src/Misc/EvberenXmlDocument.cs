namespace Evberen.Utility.Misc {
	using System;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Xml;
	using System.Drawing.Design;
	using System.Text;
	using System.Security.Cryptography;
	using System.Threading;

	#region public class EvberenXmlDocument
	/// <summary>
	/// Extends the XmlDocument class and adds functionallity.
	/// </summary>
	public class EvberenXmlDocument: XmlDocument {
		/// <summary>
		/// Zero-padded year, month and day joined by '-'. Digits only, so the culture used to
		/// format it does not change the text.
		/// </summary>
		private const string LastUpdatedFormat="{0:0000}-{1:00}-{2:00}";
		private const string PropertyComment="Version and last update of this file";
		/// <summary>
		/// Timeout in milliseconds when loading or saving the document.
		/// </summary>
		internal const int LoadSaveTimeout=10000;

		#region public EvberenXmlDocument()
		/// <summary>
		/// Default Constructor that creates a new EvberenXmlDocument with rootNodeName = "evberen".
		/// </summary>
		public EvberenXmlDocument() {
			// The header is built at once, so a new document is never empty. Load replaces it
			// completely.
			CreateEvberenXmlDocumentHeader(this, "evberen");
		}
		#endregion
		#region public EvberenXmlDocument(string rootNodeName)
		/// <summary>
		/// Constructor that creates a new EvberenXmlDocument.
		/// </summary>
		/// <param name="rootNodeName">Name of the root elements.x</param>
		public EvberenXmlDocument(string rootNodeName) {
			CreateEvberenXmlDocumentHeader(this, rootNodeName);
		}
		#endregion

		#region private string GetLoadSaveMutexName(string path)
		/// <summary>
		/// Returns a service name of the form 
		/// {552045AE-9C8D-4525-BB24-2504171FF28E}[HASH]
		/// where [HASH] is the MD5 hash code of the Path string.
		/// </summary>
		/// <param name="path">Complete path to file.</param>
		/// <returns>Mutex name.</returns>
		private string GetLoadSaveMutexName(string path) {
			// The name depends on the exact path string. Two spellings of one file, e.g. differing
			// case or relative vs. absolute, get different mutexes and do not exclude each other.
			byte[] buffer=Encoding.UTF8.GetBytes(path);
			return "{552045AE-9C8D-4525-BB24-2504171FF28E}"
				+BitConverter.ToString((new MD5CryptoServiceProvider()).ComputeHash(buffer)).Replace("-","").ToLower();
		}
		#endregion

		#region private static void CreateEvberenXmlDocumentHeader(XmlDocument xmlDocument, string rootNodeName, string copyright, DateTime date)
		/// <summary>
		/// Initializes a xml document e.g for a new xml file.
		/// </summary>
		/// <param name="xmlDocument">XmlDocument to write the new header info in.</param>
		/// <param name="rootNodeName">Name for the new root node.</param>
		/// <param name="copyright">Copyright information.</param>
		/// <param name="date">The current date.</param>
		private static void CreateEvberenXmlDocumentHeader(XmlDocument xmlDocument, string rootNodeName, string copyright, DateTime date) {
			if (xmlDocument==null) {
				throw new ArgumentNullException();
			}
			if (rootNodeName==null) {
				throw new ArgumentNullException();
			}
			if (copyright==null) {
				throw new ArgumentNullException();
			}
			// The header can only go into an empty document. Otherwise the order below could not
			// be kept.
			if (xmlDocument.ChildNodes.Count!=0) {
				throw new InvalidOperationException();
			}


			// Add new version declaration.
			xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "ISO-8859-1", null));

			// Add Copyright text.
			xmlDocument.AppendChild(xmlDocument.CreateComment(copyright));
			
			// Create root element.
			xmlDocument.AppendChild(xmlDocument.CreateElement(rootNodeName));
			
			// Must run after the root element exists, since it appends to DocumentElement.
			AddProperties(xmlDocument, date);
		}
		#endregion
		#region private static void CreateEvberenXmlDocumentHeader(XmlDocument xmlDocument, string rootNodeName)
		/// <summary>
		/// Initializes a xml document e.g for a new xml file.
		/// </summary>
		/// <param name="xmlDocument">XmlDocument to write the new header info in.</param>
		/// <param name="rootNodeName">Name for the new root node.</param>
		private static void CreateEvberenXmlDocumentHeader(XmlDocument xmlDocument, string rootNodeName) {
			// Add copyright text by Evberen.
			DateTime date=DateTime.Now;

			CreateEvberenXmlDocumentHeader(xmlDocument, rootNodeName, "Copyright (C) "+string.Format(CultureInfo.CurrentCulture, "{0:0000}", date.Year)+" by EVBEREN AG", date);
		}
		#endregion
		#region private static void AddProperties(XmlDocument xmlDocument, DateTime date)
		/// <summary>
		/// Adds the content of the property field to the file.
		/// </summary>
		/// <param name="xmlDocument">The xmlDocument.</param>
		/// <param name="date">The current date.</param>
		private static void AddProperties(XmlDocument xmlDocument, DateTime date) {
			if (xmlDocument==null) {
				throw new ArgumentNullException();
			}
			
			// Get root node.
			XmlNode  rootNode=xmlDocument.DocumentElement;
			
			// Add explanation what the properties are used for.
			rootNode.AppendChild(xmlDocument.CreateComment(PropertyComment));

			// Add properties node to keep track of the file versions and projectnumbers.
			XmlNode propertiesNode=rootNode.AppendChild(xmlDocument.CreateElement("properties"));
			// Version.
			XmlAttribute attVersion=propertiesNode.Attributes.Append(xmlDocument.CreateAttribute("version"));
			attVersion.InnerText="1.0.0.0";

			// LastUpdated.
			XmlAttribute attLastUpdated=propertiesNode.Attributes.Append(xmlDocument.CreateAttribute("lastupdated"));
			attLastUpdated.InnerText=string.Format(CultureInfo.CurrentCulture, LastUpdatedFormat, date.Year, date.Month, date.Day);
		}
		#endregion
		#region private string GetProperty(string name)
		/// <summary>
		/// Gets a value of the properties node.
		/// </summary>
		/// <param name="name">Name of the value to get.</param>
		/// <returns>Value.</returns>
		private string GetProperty(string name) {
			// Looks only for a "properties" element directly under the root.
			return XmlHelper.GetAttribute(DocumentElement.SelectSingleNode("properties"), name, null);
		}
		#endregion
		#region private void SetProperty(string name, string attributeValue)
		/// <summary>
		/// Sets a new value for a element of the properties node.
		/// </summary>
		/// <param name="name">Name of the value.</param>
		/// <param name="attributeValue">The new value.</param>
		private void SetProperty(string name, string attributeValue) {
			XmlHelper.SetAttribute(this, DocumentElement.SelectSingleNode("properties"), name, attributeValue);
		}
		#endregion
		#region public static void UpdateEvberenXmlDocumentHeader(XmlDocument xmlDocument, string rootNodeName)
		/// <summary>
		/// Adds the properties to the system.xml document, that is missing or incomplete.
		/// e.g a system.xml created by EvberenSimulator doesn't have a valid copyright.
		/// </summary>
		/// <param name="xmlDocument">Xml system document to be conformed to the standard.</param>
		/// <param name="rootNodeName">Name of the root node.</param>
		public static void UpdateEvberenXmlDocumentHeader(XmlDocument xmlDocument,  string rootNodeName) {
			if (xmlDocument==null) {
				throw new ArgumentNullException();
			}
			if (rootNodeName==null) {
				throw new ArgumentNullException();
			}
			
			EvberenXmlDocument newDoc=new EvberenXmlDocument(rootNodeName);
			newDoc.DocumentElement.InnerXml=xmlDocument.DocumentElement.InnerXml;
			
			
			// Update header for Evberen.
			if (newDoc.DocumentElement.SelectSingleNode("properties")==null) {
				AddProperties(newDoc, DateTime.Now);
			}
			xmlDocument.InnerXml=newDoc.InnerXml;
		}
		#endregion
		#region public override void Load(string filename)
		/// <summary>
		/// Loads the document.
		/// </summary>
		/// <param name="filename">Filename with path.</param>
		public override void Load(string filename) {
			// Save inner xml if loading fails.
			string oldInnerXml=InnerXml;
			
			// Uses the same name as Save for this path. Loads and saves of one file in different
			// processes on the machine session wait for each other.
			System.Threading.Mutex mx=new Mutex(false, GetLoadSaveMutexName(filename));
			// On timeout the method returns without loading and without an error. The document
			// keeps its previous content.
			if (mx.WaitOne(LoadSaveTimeout, true) == false) {
				return;
			}
			try {
				base.Load(filename);
			} catch (Exception ex) {
				// Restores the content from before the call, so a failed load leaves the document
				// as it was.
				InnerXml=oldInnerXml;
				throw ex;
			} finally {
				// Release must come before Close, and is only reached after a successful wait.
				mx.ReleaseMutex();
				mx.Close();
			}
		}
		#endregion
		#region public override void Save(string filename)
		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <param name="filename">Filename with path.</param>
		public override void Save(string filename) {
			System.Threading.Mutex mx=new Mutex(false, GetLoadSaveMutexName(filename));
			// On timeout nothing is written, and the caller is told so.
			if (mx.WaitOne(LoadSaveTimeout, true) == false) {
				throw new TimeoutException("'" + filename + "' is being loaded or saved elsewhere and was not saved.");
			}
			try {
				base.Save(filename);
			} finally {
				mx.ReleaseMutex();
				mx.Close();
			}
		}
		#endregion

		#region public DateTime LastUpdated
		/// <summary>
		/// Gets or sets the last update, that is used internaly.
		/// </summary>
		public DateTime LastUpdated {
			get {
				string attValue=GetProperty("lastupdated");
				// A missing attribute yields DateTime.MinValue instead of an exception.
				if (attValue==null) {
					return DateTime.MinValue;
				}
                
				// A fixed culture makes the stored year-month-day text parse the same on every
				// machine.
				CultureInfo provider=new CultureInfo("en-US");
				DateTime dTime=DateTime.Parse(attValue, provider);
				return dTime;
			}
			set {
				SetProperty("lastupdated", string.Format(CultureInfo.CurrentCulture, LastUpdatedFormat, value.Year, value.Month, value.Day));
			}
		}
		#endregion
		#region public string Version
		/// <summary>
		/// Gets or sets the version of the file, that is used internaly.
		/// </summary>
		public string Version {
			get { 
				return GetProperty("version");
			}
			set {
				SetProperty("version", value);
			}
		}
		#endregion
		#region public string ApplicationName
		/// <summary>
		/// Gets or sets the application name the file belongs to.
		/// </summary>
		public string ApplicationName {
			get { 
				// Returns an empty string instead of null when the attribute is missing.
				return GetProperty("applicationname")!=null?GetProperty("applicationname"):"";
			}
			set {
				SetProperty("applicationname", value);
			}
		}
		#endregion
		#region public string Copyright
		/// <summary>
		/// Gets or sets the copyright information of the file.
		/// </summary>
		public string Copyright {
			get { 
				// Only top-level comments are searched, so the property comment inside the root is
				// never returned.
				foreach (XmlNode comment in ChildNodes)	{
					if (comment.NodeType==XmlNodeType.Comment) {
						return comment.InnerText;
					}
				}
				return "";
			}
			set {
				// If there is no top-level comment, the setter changes nothing.
				foreach (XmlNode comment in ChildNodes) {
					if (comment.NodeType==XmlNodeType.Comment) {
						comment.InnerText=value;
						return;
					}
				}
			}
		}
		#endregion
		#region public string RootNodeName
		/// <summary>
		/// Gets or sets the name of the root node.
		/// </summary>
		public string RootNodeName {
			get { 
				return DocumentElement.Name;
			}
			set {
				// Only the inner XML moves to the new root. Attributes on the old root element are
				// not copied.
				XmlNode newElement=CreateElement(value);
				XmlNode oldElement=ReplaceChild(newElement, DocumentElement);
				((EvberenXmlDocument)this).DocumentElement.InnerXml=oldElement.InnerXml;
			}
		}
		#endregion
	}
	#endregion
}
