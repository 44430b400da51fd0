using System.Collections;

namespace Evberen.Utility.Events.Parser
{
	/// <summary>
	/// Symbols of the scanner by their text.
	/// </summary>
	public class SymbolTable
	{
		private Hashtable symbols = new Hashtable();

		public void Insert(string name, Token.Symbols symbol)
		{
			symbols[name] = new Symbol(symbol);
		}

		/// <summary>
		/// null for an unknown name
		/// </summary>
		public Symbol Lookup(string name)
		{
			return (Symbol)symbols[name];
		}
	}
}
