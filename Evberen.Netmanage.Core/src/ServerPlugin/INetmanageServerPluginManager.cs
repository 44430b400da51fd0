using System.Collections.Generic;

namespace Evberen.Netmanage.Core.ServerPlugin
{
	/// <summary>
	/// The common plugin manage interface.
	/// </summary>
	public interface INetmanageServerPluginManager
	{
		/// <summary>
		/// Registers the given plugin.
		/// </summary>
		/// <param name="plugin">The plugin to add.</param>
		void RegisterPlugin(INetmanageServerPluginConstraints plugin);
		
		/// <summary>
		/// Unregisters the given plugin.
		/// </summary>
		/// <param name="plugin">The plugin to remove.</param>
		void UnregisterPlugin(INetmanageServerPluginConstraints plugin);		
		
		/// <summary>
		/// Gets all plugins.
		/// </summary>
		IList<INetmanageServerPluginConstraints> Plugins { get; }
	}
}
