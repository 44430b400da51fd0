using System;

namespace Evberen.Utility.Commands
{
	/// <summary>
	/// A command that the command line starts by its name, e.g. "/name arg=value".
	/// </summary>
	public interface IBatchCommand
	{
		string Name { get; }

		Guid Category { get; }

		/// <summary>
		/// The names of the arguments, in the order Execute gets their values; null for none.
		/// </summary>
		string[] ArgumentNames { get; }

		string Description { get; }

		string CommandLineDescription { get; }

		void Execute(string[] args);
	}
}
