namespace Evberen.Utility.Commands
{
	public interface ICommand
	{
		void Execute();
	}
}
