namespace Evberen.Utility.Misc {
	using System.Diagnostics;
	
	#region public class Process
	/// <summary>
	/// Provides functions to work with processes e.g looking for a running instance of our application.
	/// </summary>
	public class Process {
		/// <summary>
		/// Gets the instance of a process that is already running.
		/// </summary>
		/// <returns>The running instance as Process object, if no running instance was found the return value is null.</returns>
		public static System.Diagnostics.Process RunningInstance() {
			System.Diagnostics.Process current=System.Diagnostics.Process.GetCurrentProcess();
			System.Diagnostics.Process[] processes;
			
			try	{
				processes=System.Diagnostics.Process.GetProcessesByName(current.ProcessName);
				foreach (System.Diagnostics.Process process in processes) {
					// A matching name alone is not enough. The executable path must match too, and
					// the current process is skipped.
					if (process.Id!=current.Id&&process.MainModule.FileName==current.MainModule.FileName) {
						return process;
					}
				}
				return null;
			} catch	{
				return null;
			}
		}

		/// <summary>
		/// Ends every running copy of the old netmanage tool (PD-Netmanage.exe, PDCNetmanage.exe),
		/// which holds the ports the netmanage server needs. True when none runs any more after
		/// the timeout (ms).
		/// </summary>
		public static bool KillOldNetmanageTool(int timeout) {
			try	{
				foreach (string name in new string[] { "PD-Netmanage", "PDCNetmanage" }) {
					foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(name)) {
						process.Kill();
						if (!process.WaitForExit(timeout))
							return false;
					}
				}
				return true;
			} catch	{
				return false;
			}
		}
	}
	#endregion
}
