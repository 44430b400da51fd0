/*
 * Stores parsed pairs in insertion order. Add overwrites the value of a pair whose name matches
 * exactly, letter case included, while the string indexer ignores case and returns the first
 * match.
 */
using System;
using System.Collections;

namespace Evberen.Utility.Commands.CommandLine
{
	class VariableValuePairCollection : CollectionBase, IDisposable
	{
		internal VariableValuePairCollection()
		{}

		public void Add(string variable, string value)
		{
			foreach(VariableValuePair pair in List)
			{
				if (pair.Variable == variable)
				{
					pair.Value = value;
					return;
				}
			}

			VariableValuePair newPair = new VariableValuePair(variable, value);

			List.Add(newPair);
		}
		
		public VariableValuePair this[string variable]
		{
			get
			{
				foreach (VariableValuePair pair in List)
				{
					if (String.Compare(pair.Variable, variable, true) == 0)
					{
						return pair;
					}
				}
				// A missing name yields a new pair with an empty name and value rather than null,
				// so callers can read Value directly.
				return new VariableValuePair();
			}
		}

		public VariableValuePair this[int index]
		{
			get { return (VariableValuePair)List[index]; }
		}

		#region IDisposable Members

		public void Dispose()
		{
			foreach (VariableValuePair pair in List)
				pair.Dispose();

			List.Clear();
		}

		#endregion
	}
}
