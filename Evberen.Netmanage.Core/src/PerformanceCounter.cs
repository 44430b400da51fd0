/*
 * Turns process performance counters back on by setting their disable flag to zero in the machine
 * registry.
 */
using Microsoft.Win32;

namespace Evberen.Netmanage.Core
{
	public static class PerformanceCounter
	{
		public static void Enable()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\PerfProc\Performance", true);
			if (key == null)
				return;
			
			// A missing value defaults to 0, so nothing is written.
			int disabled = (int)key.GetValue("Disable Performance Counters", 0);
			if (disabled == 0)
				return;
			key.SetValue("Disable Performance Counters", 0);
		}
	}
}
