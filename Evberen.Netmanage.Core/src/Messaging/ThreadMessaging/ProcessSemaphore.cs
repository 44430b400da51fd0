using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	/// <summary>
	/// A named semaphore shared by all processes of the machine. The count and the process
	/// that acquired it last are kept in a file of that name in the temporary folder, which
	/// is locked while they change. A count held by a process that has ended is given back,
	/// as the system does when the last handle of a semaphore is closed.
	/// </summary>
	public sealed class ProcessSemaphore : IDisposable
	{
		/// <summary>
		/// File locks don't exclude the threads of the own process, this lock does.
		/// </summary>
		private static readonly object SyncRoot = new object();

		private static readonly int ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;

		private readonly FileStream file;
		private readonly int maximumCount;

		public ProcessSemaphore(string name, int initialCount, int maximumCount)
		{
			this.maximumCount = maximumCount;
			try
			{
				this.file = new FileStream(Path.Combine(Path.GetTempPath(), name + ".semaphore"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				this.Lock();
				if (this.file.Length == 0)
				{
					this.Write(initialCount, 0);
				}
				this.Unlock();
			}
			catch (IOException e)
			{
				throw new IOException(NetmanageResourceManager.Instance.GetString("err_SemaphoreFailedException", CultureInfo.CurrentUICulture), e);
			}
		}

		/// <summary>
		/// Waits until the count is above zero and decrements it.
		/// </summary>
		public void Acquire()
		{
			while (true)
			{
				this.Lock();
				int count = this.Read(0);
				int holder = this.Read(4);
				if (count == 0 && holder != 0 && !IsRunning(holder))
				{
					count = 1;
				}
				if (count > 0)
				{
					this.Write(count - 1, ProcessId);
				}
				this.Unlock();
				if (count > 0)
				{
					return;
				}
				Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Increments the count.
		/// </summary>
		/// <exception cref="SemaphoreFullException">The count is at its maximum.</exception>
		public void Release()
		{
			this.Lock();
			try
			{
				int count = this.Read(0);
				if (count >= this.maximumCount)
				{
					throw new SemaphoreFullException(NetmanageResourceManager.Instance.GetString("err_SemaphoreLimitReachedException", CultureInfo.CurrentUICulture));
				}
				this.Write(count + 1, 0);
			}
			finally
			{
				this.Unlock();
			}
		}

		public void Dispose()
		{
			this.file.Close();
		}

		private static bool IsRunning(int processId)
		{
			try
			{
				return !System.Diagnostics.Process.GetProcessById(processId).HasExited;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		private void Lock()
		{
			Monitor.Enter(SyncRoot);
			while (true)
			{
				try
				{
					this.file.Lock(0, 8);
					return;
				}
				catch (IOException)
				{
					Thread.Sleep(1);
				}
			}
		}

		private void Unlock()
		{
			this.file.Unlock(0, 8);
			Monitor.Exit(SyncRoot);
		}

		private int Read(int position)
		{
			byte[] buffer = new byte[4];
			this.file.Position = position;
			this.file.Read(buffer, 0, 4);
			return BitConverter.ToInt32(buffer, 0);
		}

		private void Write(int count, int holder)
		{
			this.file.Position = 0;
			this.file.Write(BitConverter.GetBytes(count), 0, 4);
			this.file.Write(BitConverter.GetBytes(holder), 0, 4);
			this.file.Flush();
		}
	}
}
