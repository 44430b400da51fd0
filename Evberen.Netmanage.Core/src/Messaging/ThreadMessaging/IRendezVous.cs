namespace Evberen.Netmanage.Core.Messaging.ThreadMessaging
{
	/// <summary>
	/// Two parties wait for each other.
	/// </summary>
	public interface IRendezVous
	{
		void RendezVous();
	}
}
