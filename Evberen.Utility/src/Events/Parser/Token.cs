namespace Evberen.Utility.Events.Parser
{
	/// <summary>
	/// A token of the scanner: its text and its symbol. Quoted text is a STRING, a single
	/// separator character has its SEP_ symbol, and every other text is a KEY_SYMBOL.
	/// </summary>
	public class Token
	{
		public enum Symbols
		{
			EOF,
			KEY_SYMBOL,
			NUM,
			STRING,
			SEP_MINUS,
			SEP_PLUS,
			SEP_MULT,
			SEP_DIVIDE,
			SEP_LT,
			SEP_GT,
			SEP_EQ,
			SEP_SEMIKOLON,
			SEP_COMMA,
			SEP_DOT,
			SEP_BR_OPEN,
			SEP_BR_CLOSE,
			SEP_AR_OPEN,
			SEP_AR_CLOSE,
			SEP_BL_OPEN,
			SEP_BL_CLOSE,
			SEP_VAL_ASSIGN
		}

		/// <summary>
		/// The separators in the order of their symbols, from SEP_MINUS on.
		/// </summary>
		private const string separators = "-+*/<>=;,.()[]{}:";

		public string Attr;
		public Symbols Symbol;

		public Token(string attr)
		{
			Attr = attr;
			if (attr.Length > 1 && attr[0] == '\'')
				Symbol = Symbols.STRING;
			else if (attr.Length == 1 && separators.IndexOf(attr[0]) >= 0)
				Symbol = Symbols.SEP_MINUS + separators.IndexOf(attr[0]);
			else
				Symbol = Symbols.KEY_SYMBOL;
		}
	}
}
