/*
 * Abstract Windows Forms component that each connection type derives from. Subclasses implement
 * the file operations. This class holds the address, COM port and gateway settings, the transfer
 * settings, static path helpers that split on backslashes and drive colons, and wildcard matching
 * built on regular expressions. Progress from subclasses reaches BytesTransferred listeners
 * through OnItemBytesTransfered. Dispose calls the virtual Disconnect, so a subclass's link is
 * closed when the component is disposed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Evberen.IO
{
	public abstract partial class ConnectionBase : Component, IDisposable
	{
		#region Private variables
		/// <summary>
		/// Set by CancelCopy and left for subclasses to read; nothing here resets it.
		/// </summary>
		protected bool cancelCopyNow = false;
		
		string ipAddress;
		
		int comPort;
		
		string gatewayName;
		
		int transferBufferSize = 4096;
		bool notifyTransfer = false;
		long transferNotifyInterval = 4096;
		#endregion

		#region Abstract methods and properties
		public abstract void CopyFileFromWindows(string sourcePath, string destinationPath);
		public abstract void CopyFileToWindows(string sourcePath, string destinationPath);
		public abstract FileSystemInfo GetFileSystemInfo(string path);
		public abstract void SetFileAttributes(string path, System.IO.FileAttributes attributes) ;
		public abstract FileSystemInfo[] GetFileSystemInfos(string path, string searchPattern);
		public abstract void CopyFile(string sourcePath, string destinationPath, ConnectionBase destinationConnection);
		public abstract void CreateDirectory(string path);
		public abstract void DeleteDirectory(string path);
		public abstract void DeleteFile(string path);
		public abstract void CreateFile(string path);
		#endregion
		
		#region Public properties
		/// <summary>
		/// Set / get if BytesTransferred event is raised at all.
		/// </summary>
		[CLSCompliant(false)]
		[DefaultValue(4096)]
		[Category("Transfer")]
		[Description("Set / get if BytesTransferred event is raised at all.")]
		public bool NotifyTransfer
		{
			get {return notifyTransfer;}
			set {notifyTransfer = value;}
		}

		/// <summary>
		/// The number of bytes transferred between each notification of the
		/// BytesTransferred event.
		/// </summary>
		[CLSCompliant(false)]
		[DefaultValue(4096)]
		[Category("Transfer")]
		[Description("The number of bytes transferred between each notification of the BytesTransferred event.")]
		public virtual long TransferNotifyInterval
		{
			get {return transferNotifyInterval;}
			set {transferNotifyInterval = value;}
		}

		/// <summary>
		/// The size of the buffers used in writing to and reading from the data
		/// sockets.
		/// </summary>
		[DefaultValue(4096)]
		[Category("Transfer")]
		[Description("The size of the buffers used in writing to and reading from the data sockets.")]
		public virtual int TransferBufferSize
		{
			get {return transferBufferSize;}
			set {transferBufferSize = value;}
		}
		
		/// <summary>
		/// Can be overridden to return true if the user is connected to disk, etc.
		/// </summary>
		public virtual bool IsConnected
		{
			get{return false;}
		}
		
		public virtual ConnectionTypes ConnectionType
		{
			get{return ConnectionTypes.None;}
		}
		
		public string DefaultPathPrefix
		{
			get
			{
				bool showIp = false;
				
				if(ConnectionType == ConnectionTypes.Windows)
				{
					if(IpAddress != null && IpAddress!= ""  && IpAddress != "127.0.0.1" && IpAddress.ToLower() != "localhost")
						showIp = true;
					
					if(showIp)
						return ConnectionPrefix + "://\\\\" + IpAddress + "\\";
					else
						return "";
				}
				else
				{
					return ConnectionPrefix + "://\\\\" + IpAddress + "\\";
				}
			}
		}

		#endregion

		#region Public methods
		public void CancelCopy()
		{
			cancelCopyNow = true;
		}
		
		/// <summary>
		/// Only backslashes count as separators. Examples: "C:\a\b.txt" gives "C:\a", "C:" gives
		/// null, and "abc" gives an empty string.
		/// </summary>
		public static string GetDirectoryName(string path)
		{
			int i = path.LastIndexOf("\\");
			
			if(i != -1)
				return path.Substring(0, i);
			else
				if(IsRoot(path))
					return null;
				else
					return "";
		}
		
		/// <summary>
		/// Examples: "C:\a" gives "C:", "C:" stays "C:", and a path with no drive gives an empty
		/// string.
		/// </summary>
		public static string GetPathRoot(string path)
		{
			int i = path.IndexOf(":\\");
			
			if(i != -1)
				return path.Substring(0, i+ 1);
			else
				if(IsRoot(path))
					return path;
				else
					return "";
		}
		
		/// <summary>
		/// Examples: "C:\a\b.txt" gives "b.txt", "C:" gives an empty string, and "abc" stays "abc".
		/// </summary>
		public static string GetFileName(string path)
		{
			int i = path.LastIndexOf("\\");
			
			if(i != -1)
				return path.Substring(i + 1);
			else
				if(IsRoot(path))
					return "";
				else
					return path;
		}
		
		/// <summary>
		/// True for any path ending in a colon or in a colon and backslash, such as "C:" or "C:\";
		/// "C:\a" is false.
		/// </summary>
		public static bool IsRoot(string path)
		{
			return path.EndsWith(":") || path.EndsWith(":\\");
		}
		
		public virtual void Connect()
		{
			// Override method with your own code
		}
		
		public virtual void Disconnect()
		{
			// Override method with your own code
		}

		/// <summary>
		/// The IP address to connect to.
		/// </summary>
		public virtual string IpAddress
		{
			get {return ipAddress;}
			set {ipAddress = value;}
		}

		[CLSCompliant(false)]
		public virtual int ComPort
		{
			get {return comPort;}
			set {comPort = value;}
		}

		[CLSCompliant(false)]
		public virtual string GatewayName
		{
			get {return gatewayName;}
			set {gatewayName = value;}
		}
		#endregion
		
		#region Protected methods
		/// <summary>
		/// Disconnect runs before base disposal, so overriding Disconnect is how a subclass
		/// releases its link.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Disconnect();
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Splits at the last dot only, so "a.b.*" becomes "^a\\.b(\\..*)?$". A pattern without a dot
		/// never matches a name that contains a dot; "*" still does, because ".*" covers the dot.
		/// </summary>
		protected static string GetRegularExpressionFromWinExpression(string winExpression)
		{
			int i = winExpression.LastIndexOf(".");
			
			string filename = i != -1 ? winExpression.Substring(0,i) : winExpression;
			string extension  = i != -1 ? winExpression.Substring(i + 1) : "";
			
			string result = "^";
			// Examples: "*.txt" becomes "^.*\.txt$", and "*" becomes "^.*$".
			result += (i != -1 ? 
					   GetRegularExpressionFromWinExpressionInternal(filename) + (extension == "*" ? "(\\..*)?" : "\\." + GetRegularExpressionFromWinExpressionInternal(extension)) :
					   GetRegularExpressionFromWinExpressionInternal(filename));
			result += "$";
			
			return result;
		}
		
		protected static bool IsMatchDirectory(string fileName, string searchPattern)
		{
			string pattern = GetRegularExpressionFromWinExpression(searchPattern);
			// Same match as IsMatchFilename: the whole name is compared, ignoring case.
			return Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}
		
		protected static bool IsMatchFilename(string fileName, string searchPattern)
		{
			string pattern = GetRegularExpressionFromWinExpression(searchPattern);
			return Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>
		/// Regex metacharacters are escaped before "*" and "?" are rewritten, so the dots those
		/// rewrites add stay wildcards.
		/// </summary>
		static string GetRegularExpressionFromWinExpressionInternal(string winExpression)
		{
			string result = winExpression;
			result = Regex.Escape(result);
            result = result.Replace("\\*", ".*");
            result = result.Replace("\\?", ".");
			
			return result;
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised through OnItemBytesTransfered, which subclasses call with their progress.
		/// </summary>
		public event ItemTransferedBytesEventHandler BytesTransferred;
		#endregion

		#region Event invocation

		/// <summary>
		/// Calls each listener separately from a local copy of the delegate. A listener whose
		/// target is an ISynchronizeInvoke needing a thread switch is invoked synchronously on that
		/// thread; others are called directly. Any exception a listener throws is swallowed, so the
		/// remaining listeners still run.
		/// </summary>
		protected virtual void OnItemBytesTransfered(ItemTransferedBytesEventArgs e) 
		{
			ItemTransferedBytesEventHandler handler = BytesTransferred;
			if (handler != null) 
			{
				Delegate[] listeners = handler.GetInvocationList();
				
				foreach(Delegate myDelegate in listeners)
				{
					ItemTransferedBytesEventHandler delegateHandler = (ItemTransferedBytesEventHandler)myDelegate;
					ISynchronizeInvoke syncInvoker = delegateHandler.Target as ISynchronizeInvoke;
					
					try
					{
						if (syncInvoker != null && syncInvoker.InvokeRequired)
							syncInvoker.Invoke(delegateHandler, new object[] { this, e});
						else
							delegateHandler(this, e);
					}
					catch
					{}
				}
			}
		}
		#endregion
	}

}
