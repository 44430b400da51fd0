using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Evberen.Com;
using PDInfoManager;

namespace PD_Info.Commandline
{
	/// <summary>
	/// Runs a queued "save" command without the main window: connects as its sub command says,
	/// reads all data from the controller and saves them into the file of its "file" sub command.
	/// </summary>
	public class Batch
	{
		private int lastError = 0;
		private string filename;
		private ManualResetEvent finished = new ManualResetEvent(false);

		/// <summary>
		/// 0 when the data were read and saved, else the Manager.Errors value of the last error.
		/// </summary>
		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// Returns false when no "save" is queued, so the window starts; else true once the run
		/// has ended.
		/// </summary>
		public bool Start()
		{
			Command save = CommandLine.Instance.GetCommand("save");
			if (save == null)
				return false;
			filename = (string) save.GetSubCommand("file").Parameters["file"];

			Manager manager = Manager.Instance;
			manager.ConnectFinished += OnConnectFinished;
			manager.UpdateDataFinished += OnUpdateDataFinished;
			manager.FatalComError += OnFatalComError;

			if (save.HasSubCommand("ip"))
				manager.ConnectStart((string) save.GetSubCommand("ip").Parameters["ip"]);
			else if (save.HasSubCommand("com"))
				manager.ConnectStart((string) save.GetSubCommand("com").Parameters["com"] == "2" ? ComPort.ComPort2 : ComPort.ComPort1);
			else if (save.HasSubCommand("modem"))
				manager.ConnectStart("203.0.113.100");	// the modem address of the connect page (CtrlConnect)
			else
			{
				manager.SetComParFromBase64((string) save.GetSubCommand("gateway").Parameters["base64"]);
				manager.ConnectStart();
			}

			// The driver answers through window messages, so they are pumped while waiting.
			while (!finished.WaitOne(10))
				Application.DoEvents();

			manager.ConnectFinished -= OnConnectFinished;
			manager.UpdateDataFinished -= OnUpdateDataFinished;
			manager.FatalComError -= OnFatalComError;
			manager.Disconnect();
			return true;
		}

		private void OnConnectFinished(bool success, ConnectErrors error)
		{
			if (!success)
				lastError = (int) Manager.Errors.PdaliNotConnected;
			else if (!Manager.Instance.UpdateDataStart())
				lastError = (int) Manager.Errors.Busy;
			else
				return;
			finished.Set();
		}

		/// <summary>
		/// Data read with errors are saved as well; the last error is returned.
		/// </summary>
		private void OnUpdateDataFinished(ArrayList errors)
		{
			foreach (object error in errors)
				if (error is Manager.Errors)
					lastError = (int) error;
			try
			{
				Manager.Instance.SaveData(filename);
			}
			catch (System.Exception)
			{
				lastError = (int) Manager.Errors.UnknownError;
			}
			finished.Set();
		}

		private void OnFatalComError()
		{
			lastError = (int) Manager.Errors.FatalComError;
			finished.Set();
		}
	}
}
