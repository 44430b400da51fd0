/*
 * Converts a source string into parser tokens on top of StreamTokenizer. The constructor seeds the
 * symbol table with the one-character separators. InitScanner must run before getToken or
 * Position, because it creates the tokenizer, turns on both comment styles and marks the operator
 * characters as ordinary. getToken maps the tokenizer's types to Token objects and turns any
 * tokenizer exception into an end-of-input token.
 */
using System;

namespace Evberen.Utility.Events.Parser
{
	public class Scanner
	{
		public string stream;
		private SymbolTable symtab = new SymbolTable();
		/* Streamtokenizer */
		private StreamTokenizer streamtokenizer;

		public Scanner()
		{
			//Insert all Terminals to the symboltable
			/*** Seperators ***/
			symtab.Insert("-", Token.Symbols.SEP_MINUS);
			symtab.Insert("+", Token.Symbols.SEP_PLUS);
			symtab.Insert("*", Token.Symbols.SEP_MULT);
			symtab.Insert("/", Token.Symbols.SEP_DIVIDE);
			symtab.Insert("<", Token.Symbols.SEP_LT);
			symtab.Insert(">", Token.Symbols.SEP_GT);
			symtab.Insert("=", Token.Symbols.SEP_EQ);
			symtab.Insert(";", Token.Symbols.SEP_SEMIKOLON);
			symtab.Insert(",", Token.Symbols.SEP_COMMA);
			symtab.Insert(".", Token.Symbols.SEP_DOT);
			symtab.Insert("(", Token.Symbols.SEP_BR_OPEN);
			symtab.Insert(")", Token.Symbols.SEP_BR_CLOSE);
			symtab.Insert("[", Token.Symbols.SEP_AR_OPEN);
			symtab.Insert("]", Token.Symbols.SEP_AR_CLOSE);
			symtab.Insert("{", Token.Symbols.SEP_BL_OPEN);
			symtab.Insert("}", Token.Symbols.SEP_BL_CLOSE);
			symtab.Insert(":", Token.Symbols.SEP_VAL_ASSIGN);
		}

		/*************************************
		 * InitScanner
		 * the parameter srcstream must contain the 
		 * source program as string
		 * **************************************/
		public void InitScanner(string srcstream)
		{
			stream = srcstream;
			// Each call replaces the tokenizer, so scanning restarts on the new text while the
			// symbol table keeps the words added from earlier text.
			streamtokenizer = new StreamTokenizer(this.stream);

			//Enable comments
			streamtokenizer.slashStarComments(true);
			streamtokenizer.slashSlashComments(true);

			//switch streamtokenizer.ordinaryChar() on,
			//so that the streamtokenizer will 
			//translate the operators not as specialcharacters
			streamtokenizer.ordinaryChar((int)'-');
			streamtokenizer.ordinaryChar((int)'+');
			streamtokenizer.ordinaryChar((int)'*');
			streamtokenizer.ordinaryChar((int)'/');
			streamtokenizer.ordinaryChar((int)'<');
			streamtokenizer.ordinaryChar((int)'>');
			streamtokenizer.ordinaryChar((int)'=');
			streamtokenizer.ordinaryChar((int)';');
			streamtokenizer.ordinaryChar((int)',');
			streamtokenizer.ordinaryChar((int)':');
			streamtokenizer.ordinaryChar((int)'(');
			streamtokenizer.ordinaryChar((int)')');
			streamtokenizer.ordinaryChar((int)'[');
			streamtokenizer.ordinaryChar((int)']');
			streamtokenizer.ordinaryChar((int)'{');
			streamtokenizer.ordinaryChar((int)'}');
		} 

		/**************************************
		 * Return the current symboltable
		 * ***********************************/
		public SymbolTable GetSymbolTabelle()
		{
			//return the symboltable
			return symtab;
		}

		/// <summary>
		/// Gets/Sets the character position in the stream being scanned.
		/// </summary>
		public int Position
		{
			get { return streamtokenizer.Position; }
			set { streamtokenizer.Position = value; }
		}

		public int ProgressScriptPosition
		{
			get
			{
				// Any exception, including the null reference thrown before InitScanner has run,
				// reports 100.
				try
				{
					return streamtokenizer.ProgressScriptPosition;
				}
				catch(Exception)
				{
					return 100;
				}
				 
			}
		}

		/**********************************************
		 * Scanner 
		 * get next token
		 * *********************************************/
		public Token getToken()
		{
			Token newtoken = null;

			try
			{
				streamtokenizer.nextToken();
			}
			catch(Exception)
			{
				newtoken = new Token("");
				newtoken.Symbol = Token.Symbols.EOF;
				return newtoken;
			}

			switch(streamtokenizer.ttype)
			{
				//found numfactor
				case StreamTokenizer.TT_NUMBER:
					// Turns any comma in the number's text into a dot, so the text reads the same
					// whatever decimal separator the current culture writes.
					newtoken = new Token((streamtokenizer.nval.ToString()).Replace(',','.'));
					newtoken.Symbol = Token.Symbols.NUM;
					break;
					//found stringfactor
				case StreamTokenizer.TT_STRING:
					// Quoted text is rewrapped in single quotes, so its Attr differs from a bare
					// word with the same letters.
					newtoken = new Token("'"+streamtokenizer.sval+"'");
					break;
					//found string or Keyword
				case StreamTokenizer.TT_WORD:
					newtoken = new Token(streamtokenizer.sval);
					if(newtoken.Symbol == Token.Symbols.KEY_SYMBOL)
					{
						// Lookups lower-case the word, so Page and page share one entry. An unseen
						// word is added with its current symbol, and a word seen before takes the
						// stored symbol.
						Symbol symb = symtab.Lookup(newtoken.Attr.ToLower());
						if(symb == null)
						{
							symtab.Insert(newtoken.Attr.ToLower(), newtoken.Symbol);
						}
						else
						{
							newtoken.Symbol = symb.TheSymbol;
						}
					}
					break;
				//found end of stream
				case StreamTokenizer.TT_EOF:
					newtoken = new Token("");
					newtoken.Symbol = Token.Symbols.EOF;
					break;
				//found a terminal symbol
				default:
					// Any other type is a single ordinary character, and that character becomes
					// the token text.
					char newchar = (char)streamtokenizer.ttype;
					newtoken = new Token(newchar.ToString());
					break;
			}

			//return the current token
			return newtoken;

		}
	}
}
