using System;
using Evberen.Utility.Commands;
using Evberen.Utility.Commands.CommandLine;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class CommandLineTests
	{
		class Command : IBatchCommand
		{
			string name;
			string[] argumentNames = { "file", "port" };
			public string[] Arguments;
			public bool Executed;

			public Command(string name)
			{
				this.name = name;
			}

			public Command(string name, string[] argumentNames)
			{
				this.name = name;
				this.argumentNames = argumentNames;
			}

			public string Name { get { return name; } }
			public Guid Category { get { return Guid.Empty; } }
			public string[] ArgumentNames { get { return argumentNames; } }
			public string Description { get { return "test"; } }
			public string CommandLineDescription { get { return "-" + name + " -file name -port number"; } }
			public void Execute(string[] args) { Arguments = args; Executed = true; }
		}

		[Fact]
		public void TheNamedCommandRunsWithItsArguments()
		{
			Command open = new Command("open");
			Command connect = new Command("connect");
			CommandLineManager manager = new CommandLineManager(new CommandLineParser(new string[] { "-connect", "-port", "502" }));
			manager.AddCommand(open);
			manager.AddCommand(connect);

			manager.Execute();

			Assert.Null(open.Arguments);
			Assert.Equal(new string[] { null, "502" }, connect.Arguments);
		}

		[Fact]
		public void ACommandWithoutArgumentListRunsWithNone()
		{
			Command open = new Command("open");
			Command status = new Command("status", null);
			CommandLineManager manager = new CommandLineManager(new CommandLineParser(new string[] { "-status" }));
			manager.AddCommand(open);
			manager.AddCommand(status);

			manager.Execute();

			Assert.True(status.Executed);
			Assert.Null(status.Arguments);
		}
	}
}
