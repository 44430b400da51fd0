/*
 * Entry point. It returns at once when Process.RunningInstance yields an instance, otherwise runs
 * the whole application through the Engine constructor and reports load or other failures.
 */
using System;
using System.Windows.Forms;

using Evberen.Utility.Misc;

namespace Evberen.NetmanageServer
{
	public class Entry
	{
		[STAThread]
		static void Main(string[] args)
		{
            if (Process.RunningInstance() != null)
            {
                return;
            }

            try
			{
                bool autoKill = false;

                // A case-insensitive match on "-dontautokill" turns auto-kill off. No arguments or
                // "-x" gives true.
                if (args.Length < 1 || string.Compare(args[0], "-dontautokill", true) != 0)
                    autoKill = true;

                // The body is empty because the constructor returns only after shutdown. Dispose
                // then stops the listener.
                using (Engine engine = new Engine(autoKill))
                {
                }
            }
            catch (System.IO.FileLoadException)
            {
                MessageBox.Show("Couldn't load assembly. Reinstall application");
            }
            catch (System.Security.SecurityException)
            {
                MessageBox.Show("Couldn't load assembly. Reinstall application");
            }
            catch (Exception exception)
            {
                MessageBox.Show("Unknown error occured. Reinstall application\n\n" + exception.Message);
            }
		}
	}
}
