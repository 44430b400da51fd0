/*
 * Holds one parsed name and its value text. Both start as empty strings, only the value can change
 * after construction, and Dispose does nothing.
 */
using System;

namespace Evberen.Utility.Commands.CommandLine
{
	public class VariableValuePair : IDisposable
	{
		string _variable = String.Empty;
		string _value    = String.Empty;

		internal VariableValuePair()
		{}

		internal VariableValuePair(string variable, string value) : this()
		{
			_variable = variable;
			_value    = value;
		}

		public string Variable
		{
			get { return _variable; }
		}
		
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

	
		#region IDisposable Members

		public void Dispose()
		{}

		#endregion
	}
}
