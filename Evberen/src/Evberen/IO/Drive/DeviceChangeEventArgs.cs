using System;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Provides an eventargs for a device-change event
	/// </summary>
	internal class DeviceChangeEventArgs:EventArgs
	{
		#region Initialisation/Closing
		/// <summary>
		///     Creates a new EventsArgsObject
		/// </summary>
		/// <param name="driveLetter">char of the drive having been recognised</param>
		/// <param name="deviceChangeEventType">the type of the event</param>
		public DeviceChangeEventArgs(char driveLetter, DeviceChangeEventType deviceChangeEventType)
		{
			// Both values are fixed at construction and the class exposes no setters.
			this.driveLetter = driveLetter;
			this.deviceChangeEventType = deviceChangeEventType;
		}
		#endregion

		#region Public properties
		/// <summary>
		///     Surrounds the char for removeable drive
		/// </summary>
		public char DriveLetter
		{
			get { return driveLetter; }
		}

		/// <summary>
		///     Surrounds the event type
		/// </summary>
		public DeviceChangeEventType ChangeType
		{
			get{ return deviceChangeEventType; }
		}
		#endregion

		#region Private variables
		/// <summary>
		///     Variables
		/// </summary>
		private DeviceChangeEventType  deviceChangeEventType;
		/// <summary>
		/// These are set only in the constructor.
		/// </summary>
		private char		   driveLetter;
		#endregion


	}
}
