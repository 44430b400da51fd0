using System;
using System.Globalization;

namespace Evberen.Utility.Events.Parser
{
	/// <summary>
	/// Splits a string into words, numbers, quoted strings and single characters, in the manner
	/// of Java's StreamTokenizer. Words start with a letter, '_' or a character above 127 and go
	/// on with digits and '.' too; numbers are digits with one '.'; ' and " quote strings; spaces
	/// and control characters separate. Every other character is returned as its own code.
	/// </summary>
	public class StreamTokenizer
	{
		public const int TT_EOF = -1;
		public const int TT_NUMBER = -2;
		public const int TT_WORD = -3;
		public const int TT_STRING = -4;

		private const byte CT_WHITESPACE = 1;
		private const byte CT_DIGIT = 2;
		private const byte CT_ALPHA = 4;
		private const byte CT_QUOTE = 8;

		public int ttype;
		public double nval;
		public string sval;

		private string text;
		private int position;
		private byte[] ctype = new byte[256];
		private bool slashSlash;
		private bool slashStar;

		public StreamTokenizer(string text)
		{
			this.text = text == null ? "" : text;
			for (int c = 0; c <= ' '; c++)
				ctype[c] = CT_WHITESPACE;
			for (int c = 128; c < 256; c++)
				ctype[c] = CT_ALPHA;
			for (int c = 'a'; c <= 'z'; c++)
				ctype[c] = CT_ALPHA;
			for (int c = 'A'; c <= 'Z'; c++)
				ctype[c] = CT_ALPHA;
			ctype['_'] = CT_ALPHA;
			for (int c = '0'; c <= '9'; c++)
				ctype[c] = CT_DIGIT;
			ctype['.'] = CT_DIGIT;
			ctype['\''] = CT_QUOTE;
			ctype['"'] = CT_QUOTE;
		}

		/// <summary>
		/// The character is returned as itself from now on.
		/// </summary>
		public void ordinaryChar(int c)
		{
			ctype[c] = 0;
		}

		/// <summary>
		/// "// ..." up to the line end is skipped.
		/// </summary>
		public void slashSlashComments(bool flag)
		{
			slashSlash = flag;
		}

		/// <summary>
		/// "/* ... */" is skipped.
		/// </summary>
		public void slashStarComments(bool flag)
		{
			slashStar = flag;
		}

		/// <summary>
		/// Gets/Sets the character position of the next read.
		/// </summary>
		public int Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// The part of the text read so far, in percent.
		/// </summary>
		public int ProgressScriptPosition
		{
			get { return text.Length == 0 ? 100 : position * 100 / text.Length; }
		}

		private int Type(int c)
		{
			return c < 256 ? ctype[c] : CT_ALPHA;
		}

		public int nextToken()
		{
			sval = null;
			while (position < text.Length && Type(text[position]) == CT_WHITESPACE)
				position++;
			if (position >= text.Length)
				return ttype = TT_EOF;

			int start = position;
			char c = text[position++];
			int type = Type(c);
			if (type == CT_DIGIT)
			{
				bool dot = c == '.';
				while (position < text.Length && (Char.IsDigit(text[position]) || (text[position] == '.' && !dot)))
					dot |= text[position++] == '.';
				string number = text.Substring(start, position - start);
				nval = number == "." ? 0 : Double.Parse(number, CultureInfo.InvariantCulture);
				return ttype = TT_NUMBER;
			}
			if (type == CT_ALPHA)
			{
				while (position < text.Length && (Type(text[position]) & (CT_ALPHA | CT_DIGIT)) != 0)
					position++;
				sval = text.Substring(start, position - start);
				return ttype = TT_WORD;
			}
			if (type == CT_QUOTE)
			{
				// An unclosed string runs to the end of the text.
				int end = text.IndexOf(c, position);
				if (end < 0)
					end = text.Length;
				sval = text.Substring(position, end - position);
				position = Math.Min(end + 1, text.Length);
				return ttype = TT_STRING;
			}
			if (c == '/' && position < text.Length)
			{
				if (slashStar && text[position] == '*')
				{
					int end = text.IndexOf("*/", position + 1);
					position = end < 0 ? text.Length : end + 2;
					return nextToken();
				}
				if (slashSlash && text[position] == '/')
				{
					int end = text.IndexOf('\n', position);
					position = end < 0 ? text.Length : end + 1;
					return nextToken();
				}
			}
			return ttype = c;
		}
	}
}
