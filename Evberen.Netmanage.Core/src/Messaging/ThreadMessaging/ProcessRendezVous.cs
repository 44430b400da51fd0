/*
 * Lets two processes meet. Each releases the other's named semaphore and then waits on its own, so
 * neither returns until both have called RendezVous. The two processes pass the names swapped.
 */
namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging

{
	public sealed class ProcessRendezVous : IRendezVous
	{
		private ProcessSemaphore local;
		private ProcessSemaphore remote;

		public ProcessRendezVous(string localName, string remoteName)
		{
			this.local = new ProcessSemaphore("RendezVous_" + localName, 0, 1);
			this.remote = new ProcessSemaphore("RendezVous_" + remoteName, 0, 1);
		}

		#region IRendezVous Members

		public void RendezVous()
		{
			this.remote.Release();
			this.local.Acquire();		
		}

		#endregion
	}
}
