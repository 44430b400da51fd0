/*
 * Keeps one in-memory XmlDocument rooted at a pdinfo element and gives get and set access to its
 * sections, each addressed by a fixed XPath under pdinfo. The section accessors take the static
 * syncRoot lock. Getters return deep clones, so callers never hold live nodes. Setters import the
 * caller's node and swap it in for the old section, creating any missing path elements through
 * GetOrCreateNodeElement. After a successful change most setters call FireDataChangeEvent, which
 * marks hasDataChanged and notifies both the local DataChanged subscribers and EventManager. Load
 * replaces the document from a plain or zipped file, checks the root version with isCompatible,
 * and then either notifies every section or resets and throws.
 */
using System;
using System.Xml;
using System.Text;
using System.Runtime.CompilerServices;

using ICSharpCode.SharpZipLib.Zip;		

using Evberen.Utility.Events;
using Evberen.Utility.Misc;

namespace PDInfoManager
{
	public class XmlData
	{
		#region Constants

		private	const string VERSION = "1.0.0.0";
		private const string LAST_UPDATED = "2005-03-17";

		/// <summary>
		/// Despite its prefix, this holds full XML text rather than a path: an XML declaration and
		/// an empty pdinfo root whose version and lastupdated attributes come from the constants
		/// above. GetOrCreateNodeElement loads it when the document has no root yet.
		/// </summary>
		private	const string XPATH_ROOT_DECLARATION =
			"<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>" +
			"<pdinfo version=\"" + VERSION + "\" lastupdated=\"" + LAST_UPDATED + "\"/>";

		private	const string XPATH_MESSAGELOGGERS = "pdinfo/data/controller/messageloggers";
		private	const string XPATH_OBJECTPAR = "pdinfo/data/controller/objectpar";
		private	const string XPATH_SERCOSCONFIGINFO = "pdinfo/data/controller/sercosconfiginfo";
		private	const string XPATH_LICENSE_LIC = "pdinfo/data/controller/license";

		private	const string XPATH_PDINFOPROPERTIES = "pdinfo/pdinfoproperties";
		private	const string XPATH_PROJECT = "pdinfo/project";
		private	const string XPATH_USERINFO = "pdinfo/data/userinfo";
		private	const string XPATH_PLUGINS = "pdinfo/plugins";
		private	const string XPATH_CONNECTION = "pdinfo/data/connection";
		private	const string XPATH_CONNECTIONLOG = "pdinfo/project/connectionlog";
		private	const string XPATH_GENERIC_VIEWS = "pdinfo/data/genericviews";
		private	const string XPATH_APPLICATION_DATA = "pdinfo/data/application_data";
		private	const string XPATH_PLUGIN_DATA = "pdinfo/data/plugins";

		/// <summary>
		/// Event ids are the section paths themselves, so an id received with a change event can be
		/// passed straight to SelectSingleNode; DATAID_ALL is the only id that is not a path.
		/// </summary>
		public const string DATAID_MESSAGELOGGERS = XPATH_MESSAGELOGGERS;
		public const string DATAID_OBJECTPAR = XPATH_OBJECTPAR;
		public const string DATAID_LICENSE_LIC = XPATH_LICENSE_LIC;
		public const string DATAID_SERCOSCONFIGINFO	= XPATH_SERCOSCONFIGINFO;
		public const string DATAID_CONNECTION		= XPATH_CONNECTION;
		public const string DATAID_USERINFO			= XPATH_USERINFO;
		public const string DATAID_PDINFOPROPERTIES	= XPATH_PDINFOPROPERTIES;
		public const string DATAID_CONNECTIONLOG	= XPATH_CONNECTIONLOG;
		public const string DATAID_PLUGIN_DATA		= XPATH_PLUGIN_DATA;
		public const string DATAID_GENERIC_VIEWS	= XPATH_GENERIC_VIEWS;
		public const string DATAID_APPLICATION_DATA	= XPATH_APPLICATION_DATA;
		public const string DATAID_ALL	= "all";

		#endregion

		#region Events and Event Handling

		/// <summary>
		/// Thrown by Load when isCompatible rejects the file's version, after the document has
		/// already been reset.
		/// </summary>
		public class DataFileNotCompatibleException : Exception
		{
		};

		#region private void FireDataChanged(...)

		/// <summary>
		/// Used after the whole document is replaced: local DataChanged subscribers get only
		/// DATAID_ALL, while EventManager gets each listed section path followed by DATAID_ALL.
		/// </summary>
		private void FireAllDataChangedEvents()
		{
			hasDataChanged = true;

			FireDataChanged(DATAID_ALL);
			EventManager.Instance.DataChanged(XPATH_MESSAGELOGGERS);
			EventManager.Instance.DataChanged(XPATH_OBJECTPAR);
			EventManager.Instance.DataChanged(XPATH_LICENSE_LIC);
			EventManager.Instance.DataChanged(XPATH_SERCOSCONFIGINFO);
			EventManager.Instance.DataChanged(XPATH_CONNECTION);
			EventManager.Instance.DataChanged(XPATH_USERINFO);
			EventManager.Instance.DataChanged(XPATH_PDINFOPROPERTIES);
			EventManager.Instance.DataChanged(XPATH_CONNECTIONLOG);
			EventManager.Instance.DataChanged(XPATH_GENERIC_VIEWS);
			EventManager.Instance.DataChanged(XPATH_APPLICATION_DATA);
			EventManager.Instance.DataChanged(DATAID_ALL);
		}

		/// <summary>
		/// Shared tail of the setters: marks unsaved changes, raises DataChanged with the section
		/// id, then tells EventManager about that section and about DATAID_ALL, so global listeners
		/// get two notifications per change.
		/// </summary>
		private void FireDataChangeEvent(string dataid)
		{
			hasDataChanged = true;

			FireDataChanged(dataid);
			EventManager.Instance.DataChanged(dataid);
			EventManager.Instance.DataChanged(DATAID_ALL);
		}

		public delegate void DataChangedHandler(object sender, string dataId);

		private DataChangedHandler dataChangedHandler; 

		/// <summary>
		/// Add and remove are synchronized on this instance, a lock separate from syncRoot;
		/// handlers are invoked synchronously on the thread that made the change.
		/// </summary>
		public event DataChangedHandler DataChanged 
		{
			[MethodImpl(MethodImplOptions.Synchronized)] 
			add
			{
				dataChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] 
			remove
			{
				dataChangedHandler -= value;
			}
		}

		private void FireDataChanged(string dataId) 
		{
			if (dataChangedHandler != null) dataChangedHandler(this, dataId);
		} 

		#endregion

		#endregion

		/// <summary>
		/// Load and Reset replace this object outright; after Reset it has no root, so section
		/// getters return null until a setter rebuilds the path.
		/// </summary>
		private XmlDocument xmlDoc = new XmlDocument();

		#region Construction and Destruction

		public XmlData()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reads the text of pdinfoproperties/version, which is separate from the root's version
		/// attribute that isCompatible checks. The getter has no try, so a missing element (for
		/// example after Reset) throws NullReferenceException, and setting the value raises no
		/// change event.
		/// </summary>
		public string PDInfoVersion
		{
			get
			{
				lock (syncRoot)
				{
					return xmlDoc.SelectSingleNode(XPATH_PDINFOPROPERTIES + "/version").InnerText;
				}
			}
			set
			{
				lock (syncRoot)
				{
					GetOrCreateNodeElement(xmlDoc, XPATH_PDINFOPROPERTIES + "/version").InnerText = value;
				}
			}

		}

		public string PDInfoCreationTime
		{
			get
			{
				lock (syncRoot)
				{
					return xmlDoc.SelectSingleNode(XPATH_PDINFOPROPERTIES + "/creationtime").InnerText;
				}
			}
			set
			{
				lock (syncRoot)
				{
					GetOrCreateNodeElement(xmlDoc, XPATH_PDINFOPROPERTIES + "/creationtime").InnerText = value;
				}
			}
		}

		/// <summary>
		/// Unlike the two properties above, a missing element yields an empty string, and setting
		/// the value raises a change event for pdinfoproperties after the lock is released.
		/// </summary>
		public string PDInfoLastUpdated
		{
			get
			{
				lock (syncRoot)
				{
					try
					{
						return xmlDoc.SelectSingleNode(XPATH_PDINFOPROPERTIES + "/lastupdated").InnerText;
					}
					catch (Exception)
					{
						return "";
					}
				}
			}
			set
			{
				lock (syncRoot)
				{
					GetOrCreateNodeElement(xmlDoc, XPATH_PDINFOPROPERTIES + "/lastupdated").InnerText = value;
				}
				FireDataChangeEvent(XPATH_PDINFOPROPERTIES);
			}
		}

		/// <summary>
		/// Set by FireDataChangeEvent, by SetAttribute and directly by some setters; nothing in
		/// this class clears it, so the owner resets it through the property.
		/// </summary>
		private bool hasDataChanged = false;
		public bool HasDataChanged
		{
			get { return hasDataChanged; }
			set { hasDataChanged = value; }
		}
		#endregion

		#region Access (GET/SET) Message Logs


		/// <summary>
		/// Counts only messagelogger elements directly under the messageloggers section; a missing
		/// section also gives 0.
		/// </summary>
		public int CountMessageLogger
		{
			get
			{
				lock (syncRoot)
				{
					try
					{
						return xmlDoc.SelectNodes(XPATH_MESSAGELOGGERS + "/" + "messagelogger").Count;
					}
					catch (Exception)
					{}
					return 0;
				}
			}
		}

		public XmlNode GetMessageLogger(long timestamp)
		{
			string ts;
			lock (syncRoot)
			{
				try
				{
					ts = timestamp.ToString();
					return xmlDoc.SelectSingleNode(
						XPATH_MESSAGELOGGERS + "/" + "messagelogger[@timestamp='" + ts + "']"
						).CloneNode(true);
				}
				catch (Exception)
				{}
				return null;
			}
		}

		/// <summary>
		/// Returns a clone of the marklines child of messageloggers, or null when it is absent.
		/// </summary>
		public XmlNode GetMessageLoggerMarkLines()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS + "/" + "marklines").CloneNode(true);
				}
				catch (Exception)
				{}
				return null;
			}
		}

		/// <summary>
		/// Returns a new XmlDocument-Object containing all message loggers.
		/// The document contains a single node of name "data/controller/messageloggers"
		/// </summary>
		public XmlDocument GetMessageLoggers()
		{
			XmlDocument retxmlDoc;
			XmlNode mlNode;

			lock (syncRoot)
			{
				try
				{
					retxmlDoc = new XmlDocument();
					mlNode = xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS);
					// The new document's root is the imported messageloggers element itself; if
					// the section is missing, ImportNode receives null, throws, and the method
					// returns null.
					retxmlDoc.AppendChild(
						retxmlDoc.ImportNode(mlNode, true)
						);
					return retxmlDoc;
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// A lineNo of -1 puts the comment on the messagelogger element itself; otherwise it goes
		/// on the entries/entry element with a matching No attribute. markupLine is stored as
		/// "True" or "False", and a missing logger throws inside the try, which gives false.
		/// </summary>
		public bool SetMessageLoggerComment(long timestamp, int lineNo, string comment, bool markupLine)
		{
			hasDataChanged = true;
			XmlNode n, n1;
			lock (syncRoot)
			{
				try
				{
					n = xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS + "/" + "messagelogger[@timestamp='" + timestamp.ToString() + "']");
					n1 = n.SelectSingleNode("entries/entry[@No='" + lineNo.ToString() + "']");
					if (lineNo == -1)
						n1 = n;
					if (SetAttribute(n1, "Comment", comment) == null)
						return false;
					if (SetAttribute(n1, "MarkupLine", markupLine.ToString()) == null)
						return false;
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_MESSAGELOGGERS);
			return true;
		}

		/// <summary>
		/// Replaces the existing marklines child, or appends the imported node when there is none;
		/// the old child is found by the name marklines, whatever the new node is called.
		/// </summary>
		public bool SetMessageLoggerMarkLines(XmlNode markLineNode)
		{
			XmlNode n, nold, npar;

			lock (syncRoot)
			{
				try
				{
					n = xmlDoc.ImportNode(markLineNode, true);
					npar = GetOrCreateNodeElement (xmlDoc, XPATH_MESSAGELOGGERS);
					nold = npar.SelectSingleNode("marklines");
					if (nold == null)
					{
						npar.AppendChild(n);
					}
					else
					{
						npar.ReplaceChild(n, nold);
					}
					FireDataChangeEvent(XPATH_MESSAGELOGGERS);
					return true;
				}
				catch (Exception)
				{}
			}
			return false;
		}

		/// <summary>
		/// The timestamp argument, not any attribute on the passed node, chooses which logger is
		/// replaced; with no match the node is appended and the list grows by one.
		/// </summary>
		public bool SetMessageLogger(XmlNode messageLogger, long timestamp)
		{
			XmlNode messageLoggerNew, messageLoggerNodePar, messageLoggerNodeOld;
			
			lock (syncRoot)
			{
				try
				{
					messageLoggerNew = xmlDoc.ImportNode(messageLogger, true);
					messageLoggerNodePar = GetOrCreateNodeElement (xmlDoc, XPATH_MESSAGELOGGERS);
					messageLoggerNodeOld = messageLoggerNodePar.SelectSingleNode("messagelogger[@timestamp='" + timestamp.ToString() + "']");
					if (messageLoggerNodeOld == null)
					{
						messageLoggerNodePar.AppendChild(messageLoggerNew);
					}
					else
					{
						messageLoggerNodePar.ReplaceChild(messageLoggerNew, messageLoggerNodeOld);
					}                    
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_MESSAGELOGGERS);
			return true;
		}

		/// <summary>
		/// Appends the imported copy as the last child of messageloggers, creating the section path
		/// first if needed.
		/// </summary>
		public bool AddMessageLogger(XmlNode messageLogger)
		{
			XmlNode node;
			lock (syncRoot)
			{
				node = xmlDoc.ImportNode(messageLogger, true);
				if (node != null)
				{
					try
					{
						GetOrCreateNodeElement(xmlDoc,XPATH_MESSAGELOGGERS).AppendChild(node);
					}
					catch (Exception) {return true;}
				}
			}

			FireDataChangeEvent(XPATH_MESSAGELOGGERS);
			return true;
		}

		public XmlNode RemoveMessageLogger(int index)
		{
			XmlNode n, retn;
			lock (syncRoot)
			{
				try
				{
					n = GetMessageLogger(index);
					retn = n.CloneNode(true);
					xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS).RemoveChild(n);
					FireDataChangeEvent(XPATH_MESSAGELOGGERS);
					return retn;
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// XmlNode.RemoveAll drops every child and attribute of messageloggers, so the marklines
		/// child goes too; the change event is raised even when the section did not exist.
		/// </summary>
		public void RemoveAllMessageLoggers()
		{
			lock (syncRoot)
			{
				try
				{
					xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS).RemoveAll();
				}
				catch(Exception) {}

			}
			FireDataChangeEvent(XPATH_MESSAGELOGGERS);
		}

		/// <summary>
		/// Returns a detached deep copy of the removed logger, or null when no logger has that
		/// timestamp.
		/// </summary>
		public XmlNode RemoveMessageLogger(long timestamp)
		{
			XmlNode n, retn;
			lock (syncRoot)
			{
				try
				{
					n = xmlDoc.SelectSingleNode(XPATH_MESSAGELOGGERS + "/" + "messagelogger[@timestamp='" + timestamp.ToString() + "']");
					if (n == null)
						return null;
					retn = n.CloneNode(true);
					n.ParentNode.RemoveChild(n);
					FireDataChangeEvent(XPATH_MESSAGELOGGERS);
					return retn;
				}
				catch (Exception)
				{}
				return null;
			}
		}

		#endregion

		#region Access (GET/SET) Data

		/// <summary>
		/// Deep copy of the whole pdinfo tree; null when the document has no root, as after Reset.
		/// </summary>
		public XmlNode GetRoot()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.DocumentElement.CloneNode(true);
				}
				catch (Exception)
				{}
				return null;
			}
		}

		/// <summary>
		/// The plain section getters from here on share one pattern: select the fixed path, clone
		/// it deeply, and turn a missing node, which makes CloneNode throw, into null.
		/// </summary>
		public XmlNode GetObjectPar()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_OBJECTPAR).CloneNode(true);
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// The name check comes before any change, so a wrong node returns false and leaves the old
		/// section in place. GetOrCreateNodeElement guarantees a parent; the import is appended as
		/// that parent's last child, so the section can move after its former siblings.
		/// </summary>
		public bool SetObjectPar(XmlNode objectPar)
		{
			XmlNode optNode, parentNode;
			lock (syncRoot)
			{
				try
				{
					if (objectPar.Name != "objectpar") return false;
					optNode = GetOrCreateNodeElement(xmlDoc, XPATH_OBJECTPAR);
					parentNode = optNode .ParentNode;
					parentNode.RemoveChild(optNode);
					parentNode.AppendChild(
						xmlDoc.ImportNode(objectPar, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_OBJECTPAR);
			return true;
		}

		public XmlNode GetLicenses_lic()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_LICENSE_LIC).CloneNode(true);
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// Replaces the license section with an imported copy of a node named license; any
		/// exception, such as a null argument, yields false.
		/// </summary>
		public bool SetLicenses_lic(XmlNode license_lic)
		{
			XmlNode ptNode, parentNode;
			lock (syncRoot)
			{
				try
				{
					ptNode = GetOrCreateNodeElement (xmlDoc, XPATH_LICENSE_LIC);
					parentNode = ptNode.ParentNode;
					parentNode.RemoveChild(ptNode);
					if (license_lic.Name != "license") return false;
					parentNode.AppendChild(
						xmlDoc.ImportNode(license_lic, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_LICENSE_LIC);
			return true;
		}

		public XmlNode GetSercosConfigInfo()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_SERCOSCONFIGINFO).CloneNode(true);
				}
				catch (Exception){}
				return null;
			}
		}

		public bool SetSercosConfigInfo(XmlNode sercosconfiginfo)
		{
			XmlNode confNode, parentNode;
			lock (syncRoot)
			{
				try
				{
					confNode = GetOrCreateNodeElement(xmlDoc, XPATH_SERCOSCONFIGINFO);
					parentNode = confNode.ParentNode;
					parentNode.RemoveChild(confNode);
                
					if (sercosconfiginfo.Name != "sercosconfiginfo") return false;
					parentNode.AppendChild(
						xmlDoc.ImportNode(sercosconfiginfo, true)
						);
                
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_SERCOSCONFIGINFO);
			return true;
		}

		public XmlNode GetPlugins()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_PLUGINS).CloneNode(true);
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// Replaces the pdinfo/plugins section, which sits outside pdinfo/data and is separate from
		/// the per-plugin data kept under XPATH_PLUGIN_DATA.
		/// </summary>
		public bool SetPlugins(XmlNode plugins)
		{
			XmlNode xn, parentNode;
			lock (syncRoot)
			{
				try
				{
					xn = GetOrCreateNodeElement(xmlDoc, XPATH_PLUGINS);
					parentNode = xn.ParentNode;
					parentNode.RemoveChild(xn);
                
					if (plugins.Name != "plugins") return false;
					parentNode.AppendChild(
						xmlDoc.ImportNode(plugins, true)
						);
					return true;
				}
				catch (Exception){}
			}
			return false;
		}

		public XmlNode GetUserInfo()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_USERINFO).CloneNode(true);
				}
				catch (Exception) {}
				return null;
			}
		}

		public bool SetUserInfo(XmlNode userInfo)
		{
			XmlNode ptNode, parentNode;
			lock (syncRoot)
			{
				try
				{
					ptNode = GetOrCreateNodeElement(xmlDoc, XPATH_USERINFO);
					parentNode = ptNode.ParentNode;
					parentNode .RemoveChild(ptNode);

					if (userInfo.Name != "userinfo") return false;
					parentNode.AppendChild(
						xmlDoc.ImportNode(userInfo, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}            
			FireDataChangeEvent(XPATH_USERINFO);
			return true;
		}

		/// <summary>
		/// The plugin's payload is the first child of pdinfo/data/plugins/&lt;pluginName&gt;, with
		/// pluginName inserted into the XPath unchanged, so it must be a valid element name.
		/// Returns null when the element or its child is missing.
		/// </summary>
		public XmlNode GetPluginData(string pluginName)
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_PLUGIN_DATA + "/" + pluginName).FirstChild.CloneNode(true);
				}
				catch(Exception) {}
				return null;
			}
		}

		/// <summary>
		/// RemoveAll clears the plugin element before the import is appended, so it holds exactly
		/// one payload child, matching what GetPluginData reads. The event names the whole
		/// plugin-data section, not the single plugin.
		/// </summary>
		public bool SetPluginData(string pluginName, XmlNode pluginData)
		{
			string xPath;
			XmlNode xNode;
			lock (syncRoot)
			{
				try
				{
					xPath = XPATH_PLUGIN_DATA + "/" + pluginName;
					xNode = GetOrCreateNodeElement(xmlDoc,xPath);
					xNode.RemoveAll();
					xNode.AppendChild(
						xmlDoc.ImportNode(pluginData, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_PLUGIN_DATA);
			return true;
		}

		public XmlNode GetConnection()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_CONNECTION).CloneNode(true);
				}
				catch (Exception) {}
				return null;
			}
		}

		public bool SetConnection(XmlNode connection)
		{
			XmlNode xn, parentNode;
			lock (syncRoot)
			{
				try
				{
					if (connection.Name != "connection") return false;
					xn = GetOrCreateNodeElement(xmlDoc, XPATH_CONNECTION);
					parentNode = xn.ParentNode;
					parentNode.RemoveChild(xn);
					
					parentNode.AppendChild(
						xmlDoc.ImportNode(connection, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}
			FireDataChangeEvent(XPATH_CONNECTION);
			return true;
		}

		public XmlNode GetConnectionLog()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_CONNECTIONLOG).CloneNode(true);
				}
				catch (Exception){}

				return null;
			}
		}

		public void AddConnectionLogEntry(string entry)
		{
			AddConnectionLogEntry(entry, true);
		}

		/// <summary>
		/// Appends an entry element with a timestamp from Manager.FormatDate and a text attribute,
		/// which stays empty for a null entry. Passing false skips FireDataChangeEvent, so
		/// hasDataChanged is not set either; a failure drops the entry without notice.
		/// </summary>
		public void AddConnectionLogEntry(string entry, bool notifyusers)
		{
			XmlNode node, en;
			XmlAttribute timestampAttr, textAttr;

			lock (syncRoot)
			{
				try
				{
					node = GetOrCreateNodeElement (xmlDoc, XPATH_CONNECTIONLOG);
					en = xmlDoc.CreateElement("entry");
					timestampAttr = xmlDoc.CreateAttribute("timestamp");
					timestampAttr.InnerText = Manager.FormatDate();
					en.Attributes.Append(timestampAttr);
					textAttr = xmlDoc.CreateAttribute("text");
					if (entry != null)
						textAttr.InnerText = entry;
					en.Attributes.Append(textAttr);
					node.AppendChild(en);
				}
				catch (Exception) {return;}
			}

			if (notifyusers) FireDataChangeEvent(XPATH_CONNECTIONLOG);
		}

		public XmlNode GetGenericViews()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_GENERIC_VIEWS).CloneNode(true);
				}
				catch (Exception){}
				return null;
			}
		}

		/// <summary>
		/// Requires a node named genericviews; the replacement is appended as the last child of
		/// pdinfo/data.
		/// </summary>
		public bool SetGenericViews(XmlNode genericViews)
		{
			hasDataChanged = true;
			XmlNode parentNode, node;
			lock (syncRoot)
			{
				try
				{
					if (genericViews.Name != "genericviews") return false;

					node = GetOrCreateNodeElement(xmlDoc, XPATH_GENERIC_VIEWS);
					parentNode = node.ParentNode;
					parentNode .RemoveChild(node);

					parentNode.AppendChild(
						xmlDoc.ImportNode(genericViews, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}

			return true;
		}

		public XmlNode GetApplicationData()
		{
			lock (syncRoot)
			{
				try
				{
					return xmlDoc.SelectSingleNode(XPATH_APPLICATION_DATA).CloneNode(true);
				}
				catch (Exception) {}
				return null;
			}
		}

		/// <summary>
		/// Requires a node named application_data; on success the section is replaced and the
		/// change event is raised after the lock is released.
		/// </summary>
		public bool SetApplicationData(XmlNode applicationData)
		{
			hasDataChanged = true;
			XmlNode xn, parentNode;
			lock (syncRoot)
			{
				try
				{
					if (applicationData.Name != "application_data") return false;

					xn = GetOrCreateNodeElement(xmlDoc, XPATH_APPLICATION_DATA);
					parentNode = xn.ParentNode;
					parentNode .RemoveChild(xn);

					parentNode.AppendChild(
						xmlDoc.ImportNode(applicationData, true)
						);
				}
				catch (Exception)
				{
					return false;
				}
			}

			FireDataChangeEvent(XPATH_APPLICATION_DATA);
			return true;
		}
		#endregion

		#region Store and Load Data

		/// <summary>
		/// Picks the format by extension, case-insensitively through ToUpper: names ending in .pdi
		/// go to File.SaveAndZip, any other name is written as plain XML; hasDataChanged is left
		/// unchanged.
		/// </summary>
		public void Save(string filename)
		{
			if (filename.ToUpper().EndsWith(".PDI"))
				File.SaveAndZip(xmlDoc, filename);
			else
				xmlDoc.Save(filename);
		}

		/// <summary>
		/// The order is load, then check compatibility, then notify. An incompatible file is
		/// discarded by Reset, which notifies listeners of the empty document before
		/// DataFileNotCompatibleException is thrown.
		/// </summary>
		public void Load(string filename)
		{
			xmlDoc = new XmlDocument();
			// With no resolver, the plain Load does not fetch external resources such as a DTD;
			// the .PDI branch replaces this object with the document from File.LoadXmlFromZip.
			xmlDoc.XmlResolver = null;
			if (filename.ToUpper().EndsWith(".PDI"))
				xmlDoc = File.LoadXmlFromZip(filename);
			else
				xmlDoc.Load(filename);

			if (!isCompatible())
			{
				Reset();
				throw new DataFileNotCompatibleException();
			}

			FireAllDataChangedEvents();
		}

		#endregion

		#region Node Functions

		/// <summary>
		/// Walks the path one segment at a time and creates each missing element under the previous
		/// one. On an empty document with pdinfo/data/controller/objectpar, the root comes from
		/// XPATH_ROOT_DECLARATION; data, controller and objectpar are then appended in turn, and
		/// objectpar is returned.
		/// </summary>
		public static XmlNode GetOrCreateNodeElement(XmlDocument xmlDoc, string xPath)
		{
			XmlNode curNode;
			StringBuilder sb;
			string[] part;
			int j;
			XmlNode tmpNode;
			
			try	
			{
				curNode = xmlDoc.SelectSingleNode(xPath);
				//If the path already exists, return it
				if (curNode != null) 
				{
					return curNode;
				}

				//Split the path
				sb = new StringBuilder(50, 1000);
				// A trailing slash would leave an empty last segment, which CreateElement rejects.
				if (xPath.EndsWith("/"))
					xPath = xPath.Remove(xPath.Length - 1, 1);
				part = xPath.Split('/');

				//Run through all splitted strings
				for (j = 0; j < part.Length; j++)
				{
					//For each part append a subsection
					sb.Append(part[j]);
					// Tests each growing prefix, e.g. pdinfo, then pdinfo/data, so existing levels
					// are reused rather than duplicated; the builder is capped at 1000 characters,
					// and a longer path throws and ends in null.
					tmpNode = xmlDoc.SelectSingleNode(sb.ToString());
					//If the section did not exist create it			
					if (tmpNode == null)
					{
						tmpNode = xmlDoc.CreateElement(part[j]);
						//Create starting element if it does not exist
						if (xmlDoc.DocumentElement == null)
						{
							// On an empty document the first segment's name is not used: the root
							// comes from XPATH_ROOT_DECLARATION and is named pdinfo whatever the
							// segment says.
							xmlDoc.LoadXml(XPATH_ROOT_DECLARATION);
							tmpNode = xmlDoc.DocumentElement;
						}
						else
						{
							// curNode is the element found or created for the previous segment. If
							// the document already has a root that the first segment does not
							// match, curNode is still null from the first lookup, so this throws
							// and the method returns null.
							curNode.AppendChild(tmpNode);
						}

					}

					//If  the section existed skip it!
					curNode = tmpNode;
					sb.Append("/");
				}
				return curNode;
			}
			catch (Exception) {}
			// Null also results from segments that are not valid element names, such as ones that
			// carry predicates like [@timestamp='1'].
			return null;
		}

		#endregion Node Functions

		#region Private Functions

		/// <summary>
		/// Determines if the datafile is valid an can be used by the PDInfoManager
		/// </summary>
		private bool isCompatible()
		{
			string loadedVersion;
			VersionReader vrLoaded;
			VersionReader vrActual;

			loadedVersion = XmlHelper.GetAttribute(xmlDoc.DocumentElement, "version", "0.0.0.0");
			vrLoaded = new VersionReader(loadedVersion);
			vrActual = new VersionReader (VERSION);

			return vrActual.IsCompatible(vrLoaded);
		}

		/// <summary>
		/// Sets an attribut
		/// </summary>
		private XmlNode SetAttribute(XmlNode node, string name, string value)
		{
			hasDataChanged = true;
			XmlAttribute attrib;
			try
			{
				// Reuses the attribute if present, otherwise creates and appends one, then
				// overwrites its text; a null node throws, and the returned null is what
				// SetMessageLoggerComment treats as failure.
				attrib = node.Attributes[name];
				if (attrib == null)
				{
					attrib = xmlDoc.CreateAttribute(name);
					node.Attributes.Append(attrib);
				}
				attrib.InnerText = value;
				return attrib;
			}	
			catch	(Exception) {}
			return null;
		}

		#endregion then Private Functions
			

		/// <summary>
		/// Static, so this single lock serializes section access across all XmlData instances, not
		/// only within one.
		/// </summary>
		private static object syncRoot = new object();
		/// <summary>
		/// Leaves a document with no root: section getters return null, and the next setter
		/// rebuilds its path through GetOrCreateNodeElement. Listeners are notified as after a
		/// load, which also sets hasDataChanged.
		/// </summary>
		public void Reset()
		{
			xmlDoc = new XmlDocument();
			FireAllDataChangedEvents();
		}
	}
}
