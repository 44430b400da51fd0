/*
 * Keeps one process-wide table of batch commands, keyed by lower-cased name and reached through
 * the locked Instance property. Adding a command under a name that is already present, in any
 * letter case, replaces the earlier command. Lookups by name and by category both read the same
 * table.
 */
using System;
using System.Collections;


namespace Evberen.Utility.Commands
{
	public class CommandCollection
	{
		static CommandCollection instance;
		static object SyncObject = new object();
		Hashtable commands = new Hashtable();

		CommandCollection()
		{}

		public void AddCommand(IBatchCommand command)
		{
			string commandName = command.Name.ToLower();

			if (commands.ContainsKey(commandName))
				commands[commandName] = command;
			else
				commands.Add(commandName, command);
		}

		public IBatchCommand[] GetAll()
		{
			IBatchCommand[] c = new IBatchCommand[commands.Count]; 
			commands.Values.CopyTo(c, 0);
			return c;
		}

		public IBatchCommand[] GetCommands(Guid category)
		{
			ArrayList a = new ArrayList();

			foreach (IBatchCommand v in commands.Values)
			{
				if (v.Category.Equals(category))
				{
					a.Add(v);
				}
			}

			return (IBatchCommand[])a.ToArray(typeof(IBatchCommand));
		}
		
		public static CommandCollection Instance
		{
			get
			{
				lock (SyncObject)
				{
					if (instance == null)
						instance = new CommandCollection();
					
					return instance;
				}
			}
		}

		public IBatchCommand this[string name]
		{
			// The name is lower-cased before lookup, so matching ignores case, and an unknown name
			// gives null from the Hashtable.
			get { return (IBatchCommand) commands[name.ToLower()]; }
		}
	}
}
