namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	/// <summary>
	/// A number of parties wait until all of them reached the barrier.
	/// </summary>
	public interface IBarrier
	{
		void Barrier();
	}
}
