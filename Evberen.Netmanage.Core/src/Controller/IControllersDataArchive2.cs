using System;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// Second interface for family member 'IControllersDataArchive'.
	/// </summary>
	public interface IControllersDataArchive2 : IControllersDataArchive, IDisposable
	{
		/// <summary>
		/// Removes the controller with the given id from the list of known controllers.
		/// </summary>
		/// <param name="id">The id to remove.</param>
		void RemoveController(string id);
	
		/// <summary>
		/// Removes controllers from the list of known controllers according to the given remove mode.
		/// </summary>
		/// <param name="removeMode">The remove mode. Has to be one of the given values of <see cref="RemoveControllerModes"/>.</param>
		void RemoveController(int removeMode);
	
		/// <summary>
		/// Removes the deletable controllers from the list of known controllers.
		/// </summary>
		void RemoveDeletableController();
		
		/// <summary>
		/// Updates the timeout counters of the controllers.
		/// </summary>
		/// <param name="interfaceName">The name of the interface.</param>
		void UpdateDeletableControllerTimeouts(string interfaceName);
	}
}
