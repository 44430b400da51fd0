using System;
using System.IO;
using System.Timers;
using System.Threading;
using System.Globalization;
using System.Xml;

using Evberen.Utility;
using Evberen.Utility.Misc;
using Evberen.Utility.Logger;

namespace Evberen.Utility.Settings
{
	/// <summary>
	/// This is a default implementation of a class that is derives from <see cref="ISettings"/>.
	/// 
	/// This one keeps its values in an XML document that is loaded from and saved to a XML file.
	/// </summary>
	public class FileSettings : ISettings, IDisposable
	{
		#region Constants
		const string DefaultFilename = "Settings.xml";
		const string ParameterName = "parameter";
		const string ParameterNodeName = "parameternode";
		private bool isloaded = false;
		const string GroupName = "component";
		#endregion

		private string path;
		private System.IO.FileSystemWatcher fileWatcher;
		private System.Timers.Timer fileWatchInitTimer;
		private EvberenXmlDocument xmlDoc;
		private bool fileChangesWatched;
		private bool fileChangesWatchedInit;
		private bool stopFileWatch;
		private bool saveEverySetCommand = false;
		private bool singleLoad;

		#region Construction
		/// <summary>
		/// default constructor
		/// </summary>
		public FileSettings() : this( DefaultFilename ) {}
		/// <summary>
		/// constructor for a named file
		/// </summary>
		/// <param name="path"></param>
		public FileSettings( string path )
		{
			this.Path = path;
			xmlDoc = new EvberenXmlDocument( "settings" );
		}
		#endregion

		#region Settings implementation
		#region Helper methods
		/// <summary>
		/// XPath 1.0 has no escape character, so the literal uses whichever quote the value lacks.
		/// When both appear, it uses concat: a'b"c becomes concat('a',"'",'b"c').
		/// </summary>
		private static string XPathLiteral( string value )
		{
			// null matches only an empty name attribute.
			if( value == null )
				return "''";
			if( value.IndexOf( '\'' ) < 0 )
				return "'" + value + "'";
			if( value.IndexOf( '"' ) < 0 )
				return "\"" + value + "\"";
			return "concat('" + value.Replace( "'", "',\"'\",'" ) + "')";
		}

		private XmlNode GetGroupNode( string group )
		{
			try
			{
				// Only direct children of the root are searched, and only the first match is
				// returned.
				return xmlDoc.DocumentElement.SelectSingleNode( GroupName + "[@name=" + XPathLiteral( group ) + "]" );
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		private XmlNode GetParameterNode( string group, string parameter )
		{
			XmlNode groupNode = this.GetGroupNode( group );
			if( groupNode == null )
				return null;

			return groupNode.SelectSingleNode( ParameterName + "[@name=" + XPathLiteral( parameter ) + "]" );
		}

		private XmlNode GetParameterNodeNode( string group, string parameter )
		{
			XmlNode groupNode = this.GetGroupNode( group );
			if( groupNode == null )
				return null;

			return groupNode.SelectSingleNode( ParameterNodeName + "[@name=" + XPathLiteral( parameter ) + "]" );
		}

		/// <summary>
		/// A missing group is appended at the end of the root, so file order follows creation
		/// order.
		/// </summary>
		private XmlNode GetOrCreateGroupNode( string group )
		{
			XmlNode rootNode		= xmlDoc.DocumentElement;
			XmlNode groupNode		= this.GetGroupNode( group );

			if( groupNode == null )
			{
				groupNode					= xmlDoc.CreateElement( GroupName );

				XmlAttribute groupNameAttr	= xmlDoc.CreateAttribute( "name" );
				groupNameAttr.InnerText		= group;

				groupNode.Attributes.Append( groupNameAttr );
				rootNode.AppendChild( groupNode );
			}

			return groupNode;
		}

		/// <summary>
		/// Text parameters and XML-node parameters use different element names. The same name can
		/// exist once as each.
		/// </summary>
		private XmlNode GetOrCreateParameterNode( string group, string parameter, string parameterNodeName )
		{
			XmlNode groupNode = GetOrCreateGroupNode( group );
			XmlNode parameterNode = groupNode.SelectSingleNode( parameterNodeName + "[@name=" + XPathLiteral( parameter ) + "]" );
			if( parameterNode == null )
			{
				parameterNode				= xmlDoc.CreateElement( parameterNodeName );

				XmlAttribute parameterNameAttr	= xmlDoc.CreateAttribute( "name" );
				parameterNameAttr.InnerText		= parameter;

				parameterNode.Attributes.Append( parameterNameAttr );
				groupNode.AppendChild( parameterNode );
			}

			return parameterNode;
		}

		private XmlNode GetOrCreateParameterNode( string group, string parameter )
		{
			return this.GetOrCreateParameterNode( group, parameter, ParameterName );
		}
		#endregion

		/// <summary>
		/// gets a parameter and gives back the default if no value is stored
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public string Get( string group, string parameter, string defaultValue )
		{
			XmlNode parameterNode = GetParameterNode( group, parameter );
			if( parameterNode != null )
			{
				return parameterNode.InnerText;
			}
			return defaultValue;
		}

		/// <summary>
		/// gets a parameter and gives back the default if no value is stored
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public int Get( string group, string parameter, int defaultValue )
		{
			try
			{
				// The stored text is parsed with the current culture. Text that is missing, not
				// numeric or out of Int32 range, such as 3000000000, yields the default.
				return Int32.Parse( this.Get( group, parameter, defaultValue.ToString( CultureInfo.CurrentCulture ) ) );
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// sets an int parameter
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="parValue"></param>
		public void Set( string group, string parameter, int parValue )
		{
			this.Set( group, parameter, parValue.ToString( CultureInfo.CurrentCulture ) );
		}

		/// <summary>
		/// sets a string parameter
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="parValue"></param>
		public void Set( string group, string parameter, string parValue )
		{
			XmlNode parameterNode = GetOrCreateParameterNode( group, parameter );
			// null is stored as an empty string, so Get then returns "" and not the default.
			if ( parValue != null )
			{
				parameterNode.InnerText = parValue;
			}
			else
			{
				parameterNode.InnerText = "";
			}
			if ( this.saveEverySetCommand )
				Save();
		}

		/// <summary>
		/// deletes the whole configuration
		/// </summary>
		public void Delete()
		{
			// RemoveAll clears the root's attributes as well as its children. Unlike Set, Delete
			// never saves automatically.
			this.xmlDoc.DocumentElement.RemoveAll();
		}

		/// <summary>
		/// deletes the specified group settings
		/// </summary>
		/// <param name="group"></param>
		public void Delete( string group )
		{
			XmlNode groupNode = this.GetGroupNode( group );
			if( groupNode != null )
				groupNode.ParentNode.RemoveChild( groupNode );
		}

		/// <summary>
		/// deletes the given group/parameter settings
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		public void Delete( string group, string parameter )
		{
			XmlNode parameterNode = this.GetParameterNode( group, parameter );
			if( parameterNode != null )
				parameterNode.ParentNode.RemoveChild( parameterNode );
		}

		/// <summary>
		/// delete the specified parameter Node
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		public void DeleteNode( string group, string parameter )
		{
			XmlNode parameterNode = this.GetParameterNodeNode( group, parameter );
			if( parameterNode != null )
				parameterNode.ParentNode.RemoveChild( parameterNode );
		}

		/// <summary>
		/// reads an XmlNode. Note: only retrieves the first node.
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public XmlNode GetNode( string group, string parameter )
		{
			// Only the first child is returned, whatever else is stored under the node.
			XmlNode parameterNode = this.GetParameterNodeNode( group, parameter );
			if( parameterNode != null && parameterNode.HasChildNodes )
				return parameterNode.ChildNodes[ 0 ];
			else
				return null;
		}

		/// <summary>
		/// stores one XmlNode. Note: only one node can be stored!
		/// </summary>
		/// <param name="group"></param>
		/// <param name="parameter"></param>
		/// <param name="node"></param>
		public void SetNode( string group, string parameter, XmlNode node )
		{
			// Import is required because a node owned by another document cannot be appended here.
			// The caller's node is left untouched.
			node = xmlDoc.ImportNode( node, true );
			XmlNode parameterNode = this.GetOrCreateParameterNode( group, parameter, ParameterNodeName );

			// The count is taken first because ChildNodes shrinks as each first child is removed.
			int n = parameterNode.ChildNodes.Count;
			for ( int i = 0; i < n; i++ )
			{
				parameterNode.RemoveChild( parameterNode.ChildNodes[ 0 ] );
			}
			parameterNode.AppendChild( node );

			if ( this.saveEverySetCommand )
				Save();
		}

		/// <summary>
		/// writes the document to the default path
		/// </summary>
		public void Save()
		{
			Save( this.path );
		}

		/// <summary>
		/// writes the document to the given path
		/// </summary>
		/// <param name="path"></param>
		public void Save( string path )
		{
			string dirPath = System.IO.Path.GetDirectoryName(path);
			if( !string.IsNullOrEmpty( dirPath ) && !Directory.Exists( dirPath ) )
				Directory.CreateDirectory( dirPath );

			// Changes made since the last Save are lost unless this runs.
			xmlDoc.Save( path );
		}

		/// <summary>
		/// loads the content from the default path
		/// </summary>
		public void Load()
		{
			Load( this.path );
		}

		/// <summary>
		/// loads the content from the given path
		/// </summary>
		/// <param name="path"></param>
		public void Load( string path )
		{
			// With SingleLoad, only the first Load reads a file. Later calls do nothing, even with
			// a different path.
			if(!singleLoad)
			{
				xmlDoc.Load( path );
			}
			else
			{
				if(singleLoad && !isloaded)
				{
					xmlDoc.Load( path );
					isloaded = true;
				}
			}
		}

		/// <summary>
		/// enables the file watching
		/// </summary>
		public bool WatchFileChanges
		{
			set
			{
				// Setup is deferred to a timer, which polls at its default interval until the file
				// exists.
				if( value == true && fileChangesWatched == false && fileChangesWatchedInit == false )
				{
					this.stopFileWatch = false;
					this.fileChangesWatchedInit = false;
					fileWatcher = new System.IO.FileSystemWatcher();
					this.fileWatchInitTimer = new System.Timers.Timer();
					this.fileWatchInitTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.fileWatchInitTimer_Elapsed);
					this.fileWatchInitTimer.Enabled = true;
				}
				else if( value == false && fileChangesWatched == true && fileChangesWatchedInit == false )
				{
					// If the timer has not finished setup, stopFileWatch makes a pending tick
					// return before attaching the watcher.
					this.stopFileWatch = true;
					this.fileWatchInitTimer.Dispose();
					fileWatcher.Dispose();
				}
				else if( value == false && fileChangesWatched == true && fileChangesWatchedInit == true )
				{
					this.fileWatchInitTimer.Dispose();
					fileWatcher.Dispose();
					this.fileChangesWatchedInit = false;
				}
				// The flag is stored even when none of the branches applied.
				fileChangesWatched = value;
			}
		}

		/// <summary>
		/// the default path for loading/saving
		/// </summary>
		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		/// <summary>
		/// returns one parameter value and null if it doesn't exist, setter adds parameters
		/// </summary>
		public string this[ string group, string parameter ]
		{
			get
			{
				return this.Get( group, parameter, null );
			}
			set
			{
				this.Set( group, parameter, value );
			}
		}

		/// <summary>
		/// gets or sets the date of the last data update, DateTime.MinValue if not defined
		/// </summary>
		public DateTime LastUpdated
		{
			get
			{
				return xmlDoc.LastUpdated;
			}
			set
			{
				xmlDoc.LastUpdated = value;
			}
		}

		/// <summary>
		/// Gets or sets the settings version
		/// </summary>
		public string Version
		{
			get
			{
				return xmlDoc.Version;
			}
			set
			{
				xmlDoc.Version = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the application where the last update was done
		/// </summary>
		public string ApplicationName
		{
			get
			{
				return xmlDoc.ApplicationName;
			}
			set
			{
				xmlDoc.ApplicationName = value;
			}
		}

		/// <summary>
		/// Get or sets the name of the root node for the settings file
		/// </summary>
		public string RootNodeName
		{
			get
			{
				return xmlDoc.RootNodeName;
			}
			set
			{
				xmlDoc.RootNodeName = value;
			}
		}

		/// <summary>
		/// if true setting a command saves changes directly to the file
		/// </summary>
		public bool SaveEverySetCommand
		{
			get
			{
				return this.saveEverySetCommand;
			}
			set
			{
				this.saveEverySetCommand = value;
			}
		}

		/// <summary>
		/// reads the XML file only once during the lifetime of the instance
		/// </summary>
		public bool SingleLoad
		{
			get
			{
				return this.singleLoad;
			}
			set
			{
				this.singleLoad = value;
			}
		}

		public void Dispose()
		{
			WatchFileChanges = false;
		}
		#endregion

		#region Event handlers

		#region FileChanged
		/// <summary>
		/// raised when the watched settings file has changed
		/// </summary>
		public event EventHandler SettingsFileChanged;
		private void fileWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
		{
			FireFileChanged();
		}

		private void FireFileChanged()
		{
			// The sender is this instance and the args are always null. The event is raised on a
			// thread-pool thread, not the UI thread.
			if( SettingsFileChanged != null )
				SettingsFileChanged( this, null );
		}
		#endregion

		private void fileWatchInitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// While the file is missing, the timer stays enabled and keeps polling.
			if ( !File.Exists( this.path ) )
				return;
			
			// The timer is disabled before setup so a slow setup is not re-entered on the next
			// tick.
			this.fileWatchInitTimer.Enabled = false;
			try
			{
				if( this.stopFileWatch )
					return;
				fileWatcher.Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(this.path));
				fileWatcher.Filter = System.IO.Path.GetFileName(this.path);
				// LastAccess means reads of the file can also raise Changed, where the file system
				// updates access times.
				fileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess;
				fileWatcher.Changed += new System.IO.FileSystemEventHandler(fileWatcher_Changed);
				fileWatcher.EnableRaisingEvents = true;
				fileChangesWatchedInit = true;
			} 
			catch 
			{
				// After a failed setup, it retries every 5 seconds.
				this.fileWatchInitTimer.Interval = 5000;
				this.fileWatchInitTimer.Enabled = true;
			}
		}
		#endregion
	} // end of class FileSettings

} // end of namespace Evberen.Utility.Settings
