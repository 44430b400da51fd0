namespace Evberen.Netmanage.Core.Commands
{
	/// <summary>
	/// Executes the current command.
	/// </summary>
	public interface INetmanageCommand
	{
		/// <summary>
		/// Executes the command.
		/// </summary>
		void Execute();
	}
}
