using System;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The archive of the known controllers, shared by the netmanage server, which writes
	/// it, and the netmanage tools, which read it.
	/// </summary>
	public interface IControllersDataArchive : IDisposable
	{
		/// <summary>
		/// Gets a copy of the data of all known controllers.
		/// </summary>
		ControllerDataCollection Data { get; }

		/// <summary>
		/// Gets or sets whether changes of the archive are reported.
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// Occurs when the data of the archive has changed, also when another process changed it.
		/// </summary>
		event ControllerDataEventHandler ControllerDataChanged;

		/// <summary>
		/// Gets the data of the controller with the given id, null if it is unknown.
		/// </summary>
		ControllerData GetControllerData(string id);

		/// <summary>
		/// Adds the controller data or replaces the data of the same controller.
		/// </summary>
		void SetControllerData(ControllerData controllerData);

		/// <summary>
		/// Removes the deletable controllers.
		/// </summary>
		void RemoveDeletables();

		void RemoveController(string id);

		void RemoveController(int removeMode);

		void RemoveDeletableController();

		void UpdateDeletableControllerTimeouts(string interfaceName);
	}
}
