namespace Evberen.Utility.Misc {
	using System;

	#region public class CommandLine
	/// <summary>
	/// Commandline checking.
	/// </summary>
	public class CommandLine {
		private static string [] arguments;

		
		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		static CommandLine() {
			// Keeps the field non-null before Refresh fills it.
			arguments=new string[0];
			Refresh(System.Environment.GetCommandLineArgs());
		}
		#endregion

		#region public static void Refresh(string [] args)
		/// <summary>
		/// Sets the new commandlines arguments.
		/// </summary>
		/// <param name="args">Command line arguments.</param>
		public static void Refresh(string [] args) {
			// Copies the array, so later changes to the caller's array don't change lookups.
			arguments=new string[args.Length];
			args.CopyTo(arguments,0);
		}
		#endregion
		#region public static string GetValue(int index) 
		/// <summary>
		/// Returns a value of the commandline.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>Value.</returns>
		public static string GetValue(int index) {
			// Throws if index is outside the stored arguments.
			return arguments[index];
		}
		#endregion
		#region public static string GetValue(string command, string defaultValue) 
		/// <summary>
		/// Returns the value of a commandline, is no such command is set it returns the default value.
		/// </summary>
		/// <param name="command">Command e.g "/command1/command2".</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>Value.</returns>
		public static string GetValue(string command, string defaultValue) {
			// Asks for one value and returns only that one.
			return GetValues(command, 1, defaultValue)[0];
		}
		#endregion
		#region public static string[] GetValues(string command, int countValues, string defaultValue) 
		/// <summary>
		/// Returns the values of a commandline, is no such command is set it returns the default values.
		/// </summary>
		/// <param name="command">Command e.g "/command1/command2".</param>
		/// <param name="countValues">Number of values.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <returns>Values.</returns>
		public static string[] GetValues(string command, int countValues, string defaultValue) {
			// Every slot starts as the default. Slots with no argument left to fill them keep it,
			// e.g. countValues 2 with one trailing argument leaves values[1] as the default.
			string[] values=new String[countValues];
			for (int i=0;i<values.Length;i++) {
				values[i]=defaultValue;
			}

			// Each '/'-separated part must match one consecutive argument, ignoring case.
			string [] commands=command.TrimStart('/').Split('/');
			
			int commandsLength=commands.Length;
			for (int i=0;i<arguments.Length;i++) {
				// Stops once a match here could not leave at least one argument for a value.
				if (i+commandsLength>=arguments.Length) {
					return values;
				}
				int values_startpos=-1;
				bool cond=true;
				for (int j=0;j<commandsLength&&cond!=false;j++) {
					if (String.Compare(commands[j],arguments[i+j],true)!=0) {
						cond=false;
					} else {
						values_startpos=i+j+1;
					}
				}

				// Only the first matching position is used. Later repeats of the command are
				// ignored.
				if (cond==true&&values_startpos>=0&&values_startpos<arguments.Length) {
					for (int j=0;j<countValues&&values_startpos+j<arguments.Length;j++) {
						values[j]=arguments[values_startpos+j];
					}
					return values;
				}
			}
		
			return values;
		}
		#endregion
	}
	#endregion
}
