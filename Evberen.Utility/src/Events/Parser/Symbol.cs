namespace Evberen.Utility.Events.Parser
{
	/// <summary>
	/// An entry of the symbol table.
	/// </summary>
	public class Symbol
	{
		public Token.Symbols TheSymbol;

		public Symbol(Token.Symbols symbol)
		{
			TheSymbol = symbol;
		}
	}
}
