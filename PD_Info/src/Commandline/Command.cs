using System.Collections;

namespace PD_Info.Commandline
{
	/// <summary>
	/// One word of the command line with its named values and the commands below it, e.g.
	/// "save" with the sub commands "ip" {ip} and "file" {file}.
	/// </summary>
	public class Command
	{
		private string name;
		private Hashtable parameters = new Hashtable();
		private ArrayList subCommands = new ArrayList();

		public Command(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public Hashtable Parameters
		{
			get { return parameters; }
		}

		public ArrayList SubCommands
		{
			get { return subCommands; }
		}

		public bool HasSubCommand(string name)
		{
			return GetSubCommand(name) != null;
		}

		/// <summary>
		/// Returns the first sub command of that name, or null.
		/// </summary>
		public Command GetSubCommand(string name)
		{
			foreach (Command command in subCommands)
				if (command.Name == name)
					return command;
			return null;
		}
	}
}
