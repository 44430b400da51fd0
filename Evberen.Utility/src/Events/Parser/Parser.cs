/*
 * Parses a page path into a list of page descriptions by recursive descent over tokens from
 * Scanner, with one method per grammar rule. StartParser loads the scanner, keeps one token of
 * lookahead and appends a PageDesc to the caller's list for each path segment. It returns true
 * only when the input was consumed to its end.
 */
using System.Collections;

namespace Evberen.Utility.Events.Parser
{
	public class Parser
	{
		public class PageDesc
		{
			public string Pagename		= "";
			public Hashtable Parameters = new Hashtable();
		}

		Scanner scanner = null;
		Token lookahead;
		public Parser()
		{
			scanner = new Scanner();
		}

		/// <summary>
		/// Advances only when the lookahead has the expected symbol and otherwise leaves it in
		/// place. Callers that have already checked the symbol pass lookahead.Symbol to consume it
		/// unconditionally.
		/// </summary>
		private void Match(Token.Symbols tokensymbol)
		{
			if(lookahead.Symbol == tokensymbol)
				lookahead = scanner.getToken();

		}

		private void Emit(Token t) 
		{
		}

		public bool StartParser(string url, ArrayList pages)
		{
			scanner.InitScanner(url);
			lookahead = scanner.getToken();

			Page(pages);

			if(lookahead.Symbol == Token.Symbols.EOF)
				return true;
			else
				return false;
		}

		/*    
		 *    Page	    	::= Pagename { '/' Pagename }.
		 */ 
		private void Page(ArrayList pages)
		{
			Pagename(pages);

			if(lookahead.Symbol == Token.Symbols.SEP_DIVIDE)
			{
				Match(Token.Symbols.SEP_DIVIDE);
				this.Page(pages);
			}

		}
		/*    
		 *    Pagename		::= [ string | Factor ] ( '[' Parameter ']' |e ).
		 */ 
		private void Pagename(ArrayList pages)
		{
			// For the tokens Main [ id = 5 , mode ] this adds one entry named Main, with id set to
			// 5 and mode set to an empty value. Without a leading name token the page name is
			// empty.
			Parser.PageDesc page = new Parser.PageDesc();

			if(lookahead.Symbol == Token.Symbols.KEY_SYMBOL || lookahead.Symbol == Token.Symbols.STRING || lookahead.Symbol == Token.Symbols.NUM || lookahead.Symbol == Token.Symbols.SEP_PLUS || lookahead.Symbol == Token.Symbols.SEP_MULT)
				page.Pagename = Factor();
			else
				page.Pagename = "";

			if(lookahead.Symbol == Token.Symbols.SEP_AR_OPEN)
			{
				Match(Token.Symbols.SEP_AR_OPEN);
				Parameter(page);
				Match(Token.Symbols.SEP_AR_CLOSE);
			}

			pages.Add(page);
		}
		/*    
		 *    Parameter		::= Factor [ '=' Factor ] { ',' Factor [ '=' Factor ] }.
		 */ 
		private void Parameter(Parser.PageDesc page)
		{
			/* hotfix bei einem parameter zuviel */
			if(lookahead.Symbol == Token.Symbols.SEP_AR_CLOSE)
				return;

			string param = Factor();

			// A repeated name that has a value overwrites the earlier value, while a repeated name
			// without one keeps what is already there.
			if(lookahead.Symbol == Token.Symbols.SEP_EQ)
			{
				Match(Token.Symbols.SEP_EQ);
				string parval = Factor();

				if(!page.Parameters.ContainsKey(param))
					page.Parameters.Add(param, parval);
				else
					page.Parameters[param] = parval;
			}
			else 
			{
				if(!page.Parameters.ContainsKey(param))
					page.Parameters.Add(param, "");
			}
			
			if(lookahead.Symbol == Token.Symbols.SEP_COMMA)
			{
				Match(Token.Symbols.SEP_COMMA);
				Parameter(page);
			}

		}
		/*    
		 *    Factor		::=	string | [ '+' | '-' ] Num.
		 */ 
		private string Factor()
		{
			switch(lookahead.Symbol)
			{
				case Token.Symbols.KEY_SYMBOL:
					return this.Stringfactor();
				case Token.Symbols.STRING:
					return this.Stringfactor();
				case Token.Symbols.SEP_MINUS:
				case Token.Symbols.SEP_PLUS:	
				case Token.Symbols.NUM:
					return this.Numfactor();				
			}	
			return "";
		}

		private string Stringfactor()
		{
			string attr = lookahead.Attr;
			Emit(lookahead);
			Match(lookahead.Symbol);
			return attr;
		}

		private string Numfactor()
		{
			string val = "";
			Emit(lookahead);
			// An optional sign token is joined to the following number text, so - followed by 3
			// yields -3.
			if(lookahead.Symbol == Token.Symbols.SEP_MINUS)
			{
				val += "-";
				Match(lookahead.Symbol);
			}
			else if(lookahead.Symbol == Token.Symbols.SEP_PLUS)
			{
				val += "+";
				Match(lookahead.Symbol);
			}

			val += lookahead.Attr;
			Emit(lookahead);
			Match(lookahead.Symbol);
			return val;
		}


	}
}
