using System;
using Evberen.Netmanage.Core.ServerPlugin;

namespace Evberen.Netmanage.Core.Commands
{
	/// <summary>
	/// Singelton use for accessing core stuff from within a netmanage command.
	/// Has to be inititialized at server startup.
	/// </summary>
	public static class NetmangeCommandSingletons
	{
		/// <summary>
		/// Both fields stay null until Inititalize runs, and the getters throw instead of returning
		/// null.
		/// </summary>
		private static CoreEntry coreEntry;
		private static INetmanagePackageReceiver netmanagePackageReceiver;
		
		/// <summary>
		/// Initializes the instaces.
		/// </summary>
		/// <param name="coreEntryInstance">The instance of the core entry.</param>
		/// <param name="netmanagePackageReceiverInstance">The instance of the revceiver.</param>
		public static void Inititalize(CoreEntry coreEntryInstance, INetmanagePackageReceiver netmanagePackageReceiverInstance)
		{
			// Both arguments are checked before either field is assigned, so a rejected call keeps
			// the previous instances.
			if (coreEntryInstance == null) {
				throw new ArgumentNullException("coreEntryInstance", "'coreEntryInstance' cannot be null.");
			}
			if (netmanagePackageReceiverInstance == null) {
				throw new ArgumentNullException("netmanagePackageReceiverInstance", "'netmanagePackageReceiverInstance' cannot be null.");
			}
			
			// A later call replaces the instances seen by every command.
			coreEntry = coreEntryInstance;
			netmanagePackageReceiver = netmanagePackageReceiverInstance;
		}
		
		/// <summary>
		/// Gets the core entry.
		/// </summary>
		/// <exception cref="InvalidOperationException">If you call this before you call 'NetmangeCommandSingletons.Initialize'.</exception>
		public static CoreEntry CoreEntry {
			get {
				if (coreEntry == null) {
					throw new InvalidOperationException("You have call 'NetmangeCommandSingletons.Initialize' first");
				}
				return coreEntry;
			}
		}
		
		/// <summary>
		/// Gets the netmanage package receiver.
		/// </summary>
		/// <exception cref="InvalidOperationException">If you call this before you call 'NetmangeCommandSingletons.Initialize'.</exception>
		public static INetmanagePackageReceiver NetmanagePackageReceiver {
			get {
				if (netmanagePackageReceiver == null) {
					throw new InvalidOperationException("You have call 'NetmangeCommandSingletons.Initialize' first");
				}
				return netmanagePackageReceiver;
			}
		}
	}
}
