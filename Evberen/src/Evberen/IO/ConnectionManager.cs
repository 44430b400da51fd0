using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Evberen.IO
{
	#region ConnectionManager
	///<summary>
	///The manager of connections
	///</summary>
	public class ConnectionManager: IDisposable
	{
		private static object myLock = new object();
		private static ConnectionManager connectionManagerInstance;
		
		///<summary>
		///Gets an object of ConnectionManager
		///</summary>
		public static ConnectionManager Instance 
		{
			get 
			{
				// serialized access! 
				lock(myLock) 
				{
					// Creation happens inside the lock so that concurrent first calls share one
					// instance.
					if (connectionManagerInstance == null)
						connectionManagerInstance = new ConnectionManager();
					
					return connectionManagerInstance;
				}
			}
		}
		
		Hashtable connections = new Hashtable();
		
		private string scheme;
		private string authority;
		private string path;
		
		///<summary>
		///Lock the constructor, so noone is able to create an instance
		///except the instance method
		///</summary>
		private ConnectionManager()
		{
		}
		
		///<summary>
		///Connects or reconnect the authority from an url and return the connection
		///</summary>
		///<param name="url">The url of the authority</param>
		///<param name="path">The unparsed  path, ignoring the authority </param>
		public ConnectionBase ConnectOrReconnectConnection(string url, ref string path)
		{
			ConnectionBase connection = null;
			this.ParseUrl(url);
			path = this.path;

			string key = scheme + "://\\\\" + authority;
			if ( connections.ContainsKey(key) )
			{
				connection = (ConnectionBase) connections[key];
				// A cached connection that has dropped is reconnected in place instead of being
				// replaced.
				if (! connection.IsConnected )
					connection.Connect();
				return connection;
			}
			else
			{
				// Every scheme other than "com", including the default "file", gets a
				// WinConnection.
				if (scheme == "com")
					connection = new Evberen.IO.ComConnection();
				else
					connection = new Evberen.IO.WinConnection();
				
				connection.IpAddress = authority;
				// Connect runs before the connection is cached, so a failed connect throws and
				// nothing is added.
				connection.Connect();
				
				connections.Add(key, connection);
				return connection;
			}
		}
		
		///<summary>
		///Clears all the currently exiting connections from the Connections collection
		///</summary>
		public void ClearConnections()
		{
			// Only forgets the connections; it neither disconnects nor disposes them.
			connections.Clear();
		}
		
		
		///<summary>
		///Parses an absolute url
		///</summary>
		///<param name="url">The url to parse</param>
		///<param name="scheme">out: The scheme of the url</param>
		///<param name="authority">out: The authority of the url</param>
		///<param name="path">out: The parth of the url</param>
		///<returns>true, if the url could be parsed</returns>
		public static bool ParseUrl(string url, ref string scheme, ref string authority, ref string path)
		{
			string patternUrl = @"^((?<scheme>[^:/\?#]+)://)?(\\\\((?<authority>[^\\?#]+)\\))?(?<path>.+)?$";
			Regex r = new Regex(patternUrl, RegexOptions.Singleline);
			Match m1 = r.Match(url);
			
			scheme = m1.Groups["scheme"].Value.ToLower();
			authority = m1.Groups["authority"].Value.ToLower();
			path = m1.Groups["path"].Value;
			
			// Handles a "\\\\host" form with no trailing backslash, where the authority group
			// fails to match, by taking everything after the slashes as the host.
			if (path.StartsWith(@"\\"))
			{
				authority = path.Substring(2);
				path = "";
			}
			
			if (scheme == string.Empty)
				scheme = "file";
			
			if (authority == string.Empty) 
				authority = "127.0.0.1";
			
			// The pattern's groups are all optional, so Success is true for almost any input,
			// including an empty one.
			return m1.Success;
		}
		
		///<summary>
		///Calls ParseUrl with intern scheme, authority and path
		///</summary>
		///<param name="url">The url to parse</param>
		///<returns>true, if the url could be parsed</returns>
		private bool ParseUrl(string url)
		{
			scheme = "";
			authority = "";
			path = "";
			return ParseUrl(url, ref scheme, ref authority, ref path);
		}
		
		///<summary>
		///Disposes the ConnectionManager.
		///</summary>
		public void Dispose()
		{
			ClearConnections();
		}
	}
	#endregion
}
