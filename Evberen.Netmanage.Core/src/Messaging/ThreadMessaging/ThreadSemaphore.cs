using System.Threading;

namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	/// <summary>
	/// A semaphore for the threads of one process.
	/// </summary>
	public sealed class ThreadSemaphore
	{
		private readonly Semaphore semaphore;

		public ThreadSemaphore(int initialCount, int maximumCount)
		{
			this.semaphore = new Semaphore(initialCount, maximumCount);
		}

		public void Acquire()
		{
			this.semaphore.WaitOne();
		}

		public void Release()
		{
			this.semaphore.Release();
		}
	}
}
