/*
 * Lists five numbered controller firmware update modes, None through DeleteAll.
 */
namespace Evberen.Firmware.Core
{
	public enum ControllerFirmwareUpdateModes
	{
		None = 0,
		Compatible = 1,
		DeleteProjectFiles = 2,
		DeleteNoFiles = 3,
		DeleteAll = 4
	}
}
