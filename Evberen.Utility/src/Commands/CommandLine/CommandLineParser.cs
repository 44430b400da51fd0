/*
 * Turns command-line arguments into name/value pairs that are looked up ignoring case. The
 * constructor collects raw parameters from delimiter-prefixed arguments and from @-prefixed
 * argument files, then splits each one at the value delimiter. Exists and the indexers query the
 * pairs afterwards. Dispose sets the pairs to null, so the parser must not be queried after it.
 */
using System;
using System.IO;
using System.Collections;

namespace Evberen.Utility.Commands.CommandLine
{
	public class CommandLineParser : IDisposable
	{
		const string FILE_SPECIFIER = "@";
		VariableValuePairCollection _pairs = new VariableValuePairCollection();
		string loadFilePath;

		public CommandLineParser(string[] args)
			:
			this(args, '-', ' ')
		{}

		public CommandLineParser(string[] args, char argDelimiter, char valueDelimiter)
		{
			if (args.Length > 0)
			{
				ArrayList parameters = new ArrayList();

				// Get any files that contain a series of arguments
				// these files are specified as the first argument.
				int argsIndex = 0;
				
				// A first argument that starts with neither the delimiter nor @ is kept as
				// LoadFilePath and skipped, so "data.txt -run" gives the path data.txt and one
				// parameter, run.
				if ((args[0].Trim().IndexOf(argDelimiter.ToString()) != 0)&&(args[0].IndexOf(FILE_SPECIFIER) != 0)) // Its filename
				{
					loadFilePath = args[0];
					argsIndex++;
				}
			
				// Parse out the arguments, or get the list of arguments from a file.
				while ( argsIndex < args.Length )
				{
					// Get the argument.
					string argument = args[argsIndex];

					// If its a file, then extract the commands/arguments from it.
					if ( argument.IndexOf(FILE_SPECIFIER) == 0 )
					{
						// Get the filename.
						string fileName = argument.Substring(1);
						
						// Make sure the file name is valid.
						if ( File.Exists(fileName) )
							ParseFile(fileName, argDelimiter, parameters);
					}
					else if (argument.Trim().IndexOf(argDelimiter.ToString()) == 0) // Its a regular command line argument
					{
						// With a space as the value delimiter, the next argument is joined on as
						// the value unless it starts with the delimiter or @, so "-mode fast"
						// becomes "mode fast" and then splits into mode and fast.
						if ((valueDelimiter == ' ')&&((argsIndex + 1) < args.Length)&&
							(args[argsIndex + 1].Trim().IndexOf(argDelimiter.ToString()) != 0)&&
							(args[argsIndex + 1].IndexOf(FILE_SPECIFIER) != 0))
						{
							parameters.Add(argument.Substring(1)+" "+args[argsIndex + 1]);
							argsIndex++;
						}
						else
						{
							parameters.Add(argument.Substring(1));
						}
					}
					argsIndex++;
				}

				foreach (string parameter in parameters)
				{
					if (parameter.Length > 0)
					{
						int equals = parameter.IndexOf(valueDelimiter.ToString());
						string variable = String.Empty;
						string val = String.Empty;

						// The name must be nonempty, so a delimiter at position 0, or no delimiter
						// at all, keeps the whole text as the name. A trailing delimiter leaves
						// the value empty.
						if ( equals > 0 )
						{
							variable = parameter.Substring(0, equals);
							if ((equals + 1) < parameter.Length)
								val = parameter.Substring(equals + 1);
						}
						else
						{
							variable = parameter;
						}

						_pairs.Add(variable, val);
					}
				}
			}
		}

		public bool Exists(string variable)
		{
			foreach (VariableValuePair pair in _pairs)
			{
				if (String.Compare(pair.Variable, variable, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Splits the file at line feeds and trims each line, which also drops carriage returns.
		/// Only lines starting with the delimiter are kept, with it removed, and their values are
		/// split off later.
		/// </summary>
		void ParseFile(string fileName, char argDelimiter, ArrayList parameters)
		{
			StreamReader rdr = new StreamReader(fileName);

			string fileData = rdr.ReadToEnd();

			string[] paramters = fileData.Split(new char[] { '\n'});

			rdr.Close();

			foreach (string argument in paramters)
			{
				string param = argument.Trim();

				if (param.IndexOf(argDelimiter.ToString()) == 0)
					parameters.Add(param.Substring(1));
			}
		}

		public string LoadFilePath
		{
			get { return loadFilePath; }
		}

		public VariableValuePair this[string variable]
		{
			get { return _pairs[variable]; }
		}

		public VariableValuePair this[int index]
		{
			get { return _pairs[index]; }
		}
	
		#region IDisposable Members

		public void Dispose()
		{
			_pairs.Dispose();
			_pairs = null;
		}

		#endregion
	}
}
