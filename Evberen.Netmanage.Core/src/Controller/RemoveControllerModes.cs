namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// Defines remove modes for removing a controller.
	/// </summary>
	public enum RemoveControllerModes
	{
		/// <summary>
		/// Remove all controllers
		/// </summary>
		RemoveAll,
		
		/// <summary>
		/// Remove all controllers expect the ones declared as locked to cache
		/// </summary>
		RemoveAllButLockedToCacheOnes
	}
}
