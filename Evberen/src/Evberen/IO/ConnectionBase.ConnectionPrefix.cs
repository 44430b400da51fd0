namespace Evberen.IO
{
	public abstract partial class ConnectionBase
	{
		/// <summary>
		/// The scheme of the connection's urls, such as "com" or "file".
		/// </summary>
		public abstract string ConnectionPrefix
		{
			get;
		}
	}
}
