/*
 * Pairs threads two at a time. Callers alternate roles by flipping select under a lock. Each
 * releases its partner's semaphore and then acquires its own, so it returns only after the partner
 * has arrived. The console lines trace each step.
 */
using System;

namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	public sealed class ThreadRendezVous : IRendezVous
	{
		ThreadSemaphore left;
		ThreadSemaphore right;
		bool select = false;

		public ThreadRendezVous()
		{
			this.left = new ThreadSemaphore(0, 1);
			this.right = new ThreadSemaphore(0, 1);
		}

		#region IRendezVous Members

		public void RendezVous()
		{
			bool oldselect;
			lock(this)
			{
				oldselect = this.select;
				this.select = !this.select;
			}

			// The second caller releases right and waits on left. The first caller does the
			// opposite, so each one's release unblocks the other.
			if (oldselect)
			{
				Console.WriteLine("RV: AA");
				this.right.Release();
				Console.WriteLine("RV: AB");
				this.left.Acquire();
				Console.WriteLine("RV: AC");
			}
			else
			{
				Console.WriteLine("RV: BA");
				this.left.Release();
				Console.WriteLine("RV: BB");
				this.right.Acquire();
				Console.WriteLine("RV: BC");
			}
		}

		#endregion
	}
}
