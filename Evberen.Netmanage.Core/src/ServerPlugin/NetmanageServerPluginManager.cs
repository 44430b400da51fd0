using System;
using System.Collections.Generic;
using System.Globalization;

namespace Evberen.Netmanage.Core.ServerPlugin
{
	/// <summary>
	/// The plugin manager used on the server side. 
	/// It provides the known servers and can get dispose them.
	/// </summary>
	public class NetmanageServerPluginManager : INetmanageServerPluginManager, IDisposable
	{
		private static NetmanageServerPluginManager instance;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		private NetmanageServerPluginManager()
		{
			Plugins = new List<INetmanageServerPluginConstraints>();
		}
		
		/// <summary>
		/// Singelton instance.
		/// </summary>
		public static NetmanageServerPluginManager Instance
		{
			get {
				// Created on first access and then reused for the life of the process.
				if (instance == null) {
					instance = new NetmanageServerPluginManager();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Gets all plugins.
		/// </summary>
		public IList<INetmanageServerPluginConstraints> Plugins {
			get;
			private set;
		}
		
		/// <summary>
		/// Registers the given plugin.
		/// </summary>
		/// <param name="plugin">The plugin to add.</param>
		public void RegisterPlugin(INetmanageServerPluginConstraints plugin)
		{
			// Neither duplicates nor null are rejected. A null entry makes GetPluginByName throw
			// when it reaches it.
			Plugins.Add(plugin);
		}
		
		/// <summary>
		/// Unregisters the given plugin.
		/// </summary>
		/// <param name="plugin">The plugin to remove.</param>
		public void UnregisterPlugin(INetmanageServerPluginConstraints plugin)
		{
			// Only the first equal entry is removed, and an absent plugin is ignored.
			Plugins.Remove(plugin);
		}
		
		/// <summary>
		/// Gets the plugin with the given interface name.
		/// </summary>
		/// <param name="interfaceName">The interface name.</param>
		/// <returns>The plugin for that interface.</returns>
		public INetmanageServerPluginConstraints GetPluginByName(string interfaceName)
		{
			// The first registered match wins, compared case-sensitively. An unknown name throws
			// instead of returning null.
			foreach (INetmanageServerPluginConstraints plugin in Plugins) {
				if (plugin.InterfaceName.Equals(interfaceName)) {
					return plugin;
				}
			}
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Unknown 'interfaceName' '{0}'.", interfaceName), "interfaceName");
		}
		
		/// <summary>
		/// Disposes all registered plugins.
		/// </summary>
		public void Dispose()
		{
			// Plugins stay in the list after disposal, so a second call disposes them again. A
			// throwing plugin stops the remaining ones.
			foreach (INetmanageServerPluginConstraints plugin in Plugins) {
				plugin.Dispose();
			}
		}
	}
}
