/*
 * Dispatches parsed command-line arguments to registered batch commands. A command runs when its
 * name appears among the parser's arguments, and its argument names pick the values handed to it.
 * Execute shows help instead when ? or help is present. Otherwise it stops after the first command
 * in list order that ran.
 */
using System;
using System.Collections;
using System.Text;

namespace Evberen.Utility.Commands.CommandLine
{
	public class CommandLineManager
	{
		CommandLineParser argParser;
		ArrayList commands = new ArrayList();

		public CommandLineManager(CommandLineParser argParser)
		{
			this.argParser = argParser;
		}

		/// <summary>
		/// Keeps the command with the most argument names seen so far at the front and appends the
		/// rest, so the list is not fully sorted; a null list counts as none. Execute runs only the
		/// first command that matches.
		/// </summary>
		public void AddCommand(IBatchCommand command)
		{
			if (commands.Count > 0)
			{
				IBatchCommand firstCommand = (IBatchCommand)commands[0];

				if (command.ArgumentNames != null && command.ArgumentNames.Length > (firstCommand.ArgumentNames == null ? 0 : firstCommand.ArgumentNames.Length))
				{
					commands.Insert(0, command);
				}
				else
				{
					commands.Add(command);
				}
			}
			else
			{
				commands.Add(command);
			}
		}

		public void AddCommandRange(IBatchCommand[] commands)
		{
			foreach (IBatchCommand c in commands)
			{
				AddCommand(c);
			}
		}

		public void Execute()
		{
			if (argParser.Exists("?") || argParser.Exists("help"))
			{
				ShowHelp();
				return;
			}

			foreach (IBatchCommand command in commands)
			{
				if (Execute(command))
				{
					break;
				}
			}
		}

		public override string ToString()
		{
			// Builds the help text for each command as its name, the optional description, a blank
			// line, the optional command-line description, and then another blank line.
			StringBuilder sb = new StringBuilder();

			foreach (IBatchCommand command in commands)
			{
				sb.Append(command.Name);
				sb.Append("\r\n");

				if (command.Description != null)
				{
					sb.Append(command.Description);
					sb.Append("\r\n");
				}

				sb.Append("\r\n");

				if (command.CommandLineDescription != null)
				{
					sb.Append(command.CommandLineDescription);
					sb.Append("\r\n");
				}

				sb.Append("\r\n");
			}

			return sb.ToString();
		}

		public void ShowHelp()
		{
			WriteCommandsToConsole();
		}

		/// <summary>
		/// Returns false without running anything when the command's name is absent. Each slot of
		/// args lines up with ArgumentNames by index, and a name missing from the command line
		/// leaves its slot null. A command with no argument names gets null rather than an empty
		/// array.
		/// </summary>
		bool Execute(IBatchCommand command)
		{
			if (!argParser.Exists(command.Name))
			{
				return false;
			}

			if (command.ArgumentNames == null)
			{
				command.Execute(null);
				return true;
			}
			
			string[] args = new string[command.ArgumentNames.Length];

			for (int i = 0; (i < command.ArgumentNames.Length); i++)
			{
				string argName = command.ArgumentNames[i];

				if (argParser.Exists(argName))
				  args[i] = argParser[argName].Value;
			}

			command.Execute(args);
			return true;
		}

		void WriteCommandsToConsole()
		{
			System.Console.Write(ToString());
		}
	}
}
