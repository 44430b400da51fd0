/*
 * Blocks each caller until count threads have called Barrier in the current round. Each caller
 * sets its own event, then waits for all events of that round.
 */
using System.Threading;

namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	public sealed class ThreadBarrier : IBarrier
	{
		readonly int count;
		ManualResetEvent[] events;
		int index = 0;
		
		public ThreadBarrier(int count)
		{
			this.count = count;
			events = new ManualResetEvent[count];
			for(int i = 0; i < count; i++)
				events[i] = new ManualResetEvent(false);
		}
		
		public void Barrier()
		{
			ManualResetEvent e;
			ManualResetEvent[] round;

			lock(this)
			{
				// The first arrival of a round creates a fresh array. Threads still waiting on the
				// previous round's events are unaffected, because those events stay set.
				if (index == 0)
				{
					events = new ManualResetEvent[count];
					for(int i = 0; i < count; i++)
						events[i] = new ManualResetEvent(false);
				}

				// Captured under the lock, so each thread waits on the array of its own round.
				round = events;
				e = events[index++];

				if (index == count)
				{
					index = 0;
				}
			}

			e.Set();

			WaitHandle.WaitAll(round);
		}
	}
}
