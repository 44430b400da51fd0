/*
 * Copies a list of files on a worker thread and reports progress through ExecuteState. Execute
 * resets progress, raises a 0 event on the calling thread and starts the worker. The worker copies
 * the files in order and raises the next percentage after each, so handlers run on the worker
 * thread after the first event. If the thread is aborted or a copy throws, a last event carries
 * Ready true, Successfull false and the last percentage, and the remaining files are skipped.
 */
using System;
using System.Threading;
using System.IO;
using Evberen.Utility.Logger;

namespace Evberen.Firmware.Core
{
	public delegate void ProgressHandler(object sender, ProgressEventArgs progressEventArgs);

	public class FileTransfer
	{
		#region Private members
		private Thread executeThread;
		private ProgressEventArgs progressEventArgs;
		private ProgressComputer progressComputer;
		private FileTransferInfo[] files;
		#endregion
		#region Constructor
		public FileTransfer(FileTransferInfo[] files)
		{
			this.files = files;
			progressEventArgs = new ProgressEventArgs();
		}
		#endregion

		public event ProgressHandler ExecuteState;
		public void Stop()
		{
			// Only a thread exactly in the Running state is aborted; one not yet started or
			// already finished is left alone.
			if (executeThread != null && executeThread.ThreadState == ThreadState.Running)
				executeThread.Abort();
		}
		public void Execute()
		{
			executeThread = new Thread(new ThreadStart(ExecuteThread));
			progressComputer = new ProgressComputer(files.Length);
			progressEventArgs = new ProgressEventArgs();
			FireProgress(0);
			executeThread.Start();
		}
		private void ExecuteThread()
		{
			try 
			{
				foreach (FileTransferInfo fileTransferInfo in files)
				{
					CopyFile(fileTransferInfo);
					FireProgress(progressComputer.GetNextProgressValue());
				}
			}
			catch (ThreadAbortException)
			{
				progressEventArgs.Ready = true;
				progressEventArgs.Successfull = false;
				FireProgress(progressEventArgs.ProgressValue);
			}
			catch (Exception ex)
			{
				progressEventArgs.Ready = true;
				progressEventArgs.Successfull = false;
				progressEventArgs.Exception = ex;
				FireProgress(progressEventArgs.ProgressValue);
			}
		}
		private void RemoveReadOnlyAttribute(string path)
		{
			try 
			{
				FileAttributes attributes = File.GetAttributes( path );
				if ( (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly )
				{
					attributes ^= FileAttributes.ReadOnly;
					File.SetAttributes( path, attributes );
				}
			}
			catch (Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
		}
		private void CopyFile(FileTransferInfo fileTransferInfo)
		{
			// With Overwrite false, an existing destination makes File.Copy throw, which ends the
			// run through the catch in ExecuteThread.
			File.Copy(fileTransferInfo.SourcePath, fileTransferInfo.DestinationPath, fileTransferInfo.Overwrite);
		}
		private void FireProgress(int progressValue)
		{
			// The same args object is updated and passed to every event, so a handler that keeps
			// it sees later values.
			progressEventArgs.ProgressValue = progressValue;
			if (ExecuteState != null)
				ExecuteState(this, progressEventArgs);
		}
	}
}
