namespace Evberen.Com
{
    /// <summary>
    /// needed for multithreading connections.
    /// </summary>
	public interface IConnectStartable
	{
        /// <summary>
        /// Multithreaded connection code can start a connection through this interface without
        /// depending on the full driver.
        /// </summary>
        bool ConnectStart();
	}
}
