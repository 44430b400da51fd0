namespace PD_Info.Commandline
{
	/// <summary>
	/// The commands that Main queues from the program arguments, read later by the batch and the
	/// pages.
	/// </summary>
	public class CommandLine
	{
		private static CommandLine instance = null;

		public Command baseCommand = new Command("");

		public static CommandLine Instance
		{
			get
			{
				if (instance == null)
					instance = new CommandLine();
				return instance;
			}
		}

		public bool HasCommand(string name)
		{
			return baseCommand.HasSubCommand(name);
		}

		public Command GetCommand(string name)
		{
			return baseCommand.GetSubCommand(name);
		}
	}
}
