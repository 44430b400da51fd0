using System;
using System.Collections;
using Microsoft.Win32;
using Evberen.Utility.Logger;

namespace Evberen.Netmanage.Core.ExternalTools
{
	/// <summary>
	/// Handles external tools that are created in system registry under "Software" / "Evberen" / "NetManage" / "ExternalTools"
	/// </summary>
	public class ExternalToolCollection : IEnumerable
	{
		/// <summary>
		/// Registry key to external tools.
		/// </summary>
		public const string KeyExternalTools = @"Software\Evberen\NetManage\EXTERNALTOOLS";

		/// <summary>
		/// ExternalToolEntry list.
		/// </summary>
		private ArrayList toolEntries = new ArrayList();
		
		/// <summary>
		/// Constructs an external tool collection.
		/// </summary>
		public ExternalToolCollection()
		{
			Refresh();
		}

		/// <summary>
		/// Gets an external tool by name from the collection.
		/// </summary>
		public ExternalTool this[string name]
		{
			get 
			{
				return GetExternalTool(name);
			}
		}

		/// <summary>
		/// Get the number of external tools in the collection.
		/// </summary>
		public int Count
		{
			get 
			{
				return toolEntries.Count;
			}
		}

		/// <summary>
		/// Reloads all external tool entries.
		/// </summary>
		public void Refresh()
		{
			// Cleared first, so a failed reload leaves the collection empty instead of stale.
			toolEntries.Clear();

			// Opens HKEY_LOCAL_MACHINE.
			RegistryKey hklm = Registry.LocalMachine;

			RegistryKey keyExternalTools;

			try
			{
				keyExternalTools = hklm.OpenSubKey(KeyExternalTools);

				// A missing key just means there are no tools, and it is not logged.
				if (keyExternalTools == null)
				{
					hklm.Close();
					return;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.WriteError(ex);
				hklm.Close();
				return;
			}
	
			try
			{
				// Get all subkeys of External Tools
				string[] keyNames = keyExternalTools.GetSubKeyNames();

				foreach(string keyName in keyNames)
				{
					RegistryKey key = null;

					// A subkey that fails to load is skipped and the rest still load. Examples are
					// a MenuSeparator that is not "true" or "false", or a FileContent that is not
					// a multi-string.
					try
					{
						key = keyExternalTools.OpenSubKey(keyName);

						ExternalTool tool = new ExternalTool();
						tool.Name				= keyName;
						tool.Label				= (string) key.GetValue("Label");
						tool.Parameters         = (string) key.GetValue("Parameters");
						tool.Path				= (string) key.GetValue("Path");
						tool.WorkingDirectory	= (string) key.GetValue("WorkingDirectory");
						tool.FilePath           = (string) key.GetValue("FilePath");
						// An absent value defaults to "false". bool.Parse ignores case.
						tool.MenuSeparator      = bool.Parse((string) key.GetValue("MenuSeparator", "false"));
						tool.SetFileContent((string[]) key.GetValue("FileContent"));

						this.toolEntries.Add(tool);
					}
					catch
					{
						if (key != null)
						{
							key.Close();
						}
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
			finally
			{
				keyExternalTools.Close();
			}
		}

		/// <summary>
		/// Gets all external tool names.
		/// </summary>
		/// <returns>An array with external tool names.</returns>
		public string[] GetNames()
		{
			return GetExternalToolNames();
		}

		/// <summary>
		/// Get an external tool from the collection.
		/// </summary>
		/// <param name="name">The name of the external tool.</param>
		/// <returns>An <see cref="ExternalTool"/> object.</returns>
		private ExternalTool GetExternalTool(string name)
		{
			// Get all external tools from list
			foreach(ExternalTool app in this.toolEntries)
			{
				// The first tool with this name wins. Returns null if none matches.
				if(app.Name == name) return app;
			}

			return null;
		}

		/// <summary>
		/// Return the names of all external tools.
		/// </summary>
		/// <returns>An array of external tool names.</returns>
		private string[] GetExternalToolNames()
		{
			// Names come in the order the registry enumerated the subkeys.
			string[] names = new string[toolEntries.Count];

			int i=0;
			foreach(ExternalTool app in toolEntries)
			{
				names[i++] = app.Name;
			}

			return names;
		}
		
		public IEnumerator GetEnumerator()
		{
			return this.toolEntries.GetEnumerator();
		}
	}
}
