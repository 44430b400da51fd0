using System;
using System.Windows.Forms;

namespace Evberen.Netmanage.Controls.TextBoxes
{
	/// <summary>
	/// Text box that takes whole numbers only: digits, and a leading minus when AllowNegative is
	/// set, at most MaxWholeDigits of them. Flags, DigitsInGroup, MaxDecimalPlaces and Prefix are
	/// kept for the designer settings of the callers.
	/// </summary>
	public class IntegerTextBox : System.Windows.Forms.TextBox
	{
		private bool allowNegative = true;
		private int digitsInGroup;
		private int flags;
		private int maxDecimalPlaces;
		private int maxWholeDigits = 9;
		private string prefix = "";
		private int rangeMin = int.MinValue;
		private int rangeMax = int.MaxValue;

		public bool AllowNegative
		{
			get { return allowNegative; }
			set { allowNegative = value; }
		}

		public int DigitsInGroup
		{
			get { return digitsInGroup; }
			set { digitsInGroup = value; }
		}

		public int Flags
		{
			get { return flags; }
			set { flags = value; }
		}

		public int MaxDecimalPlaces
		{
			get { return maxDecimalPlaces; }
			set { maxDecimalPlaces = value; }
		}

		public int MaxWholeDigits
		{
			get { return maxWholeDigits; }
			set { maxWholeDigits = value; }
		}

		public string Prefix
		{
			get { return prefix; }
			set { prefix = value; }
		}

		public int RangeMin
		{
			get { return rangeMin; }
			set { rangeMin = value; }
		}

		public int RangeMax
		{
			get { return rangeMax; }
			set { rangeMax = value; }
		}

		/// <summary>
		/// Control characters such as backspace always pass.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!Char.IsControl(e.KeyChar))
			{
				string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString());
				string digits = text.StartsWith("-") && allowNegative ? text.Substring(1) : text;
				foreach (char c in digits)
				{
					if (!Char.IsDigit(c))
					{
						e.Handled = true;
					}
				}
				if (digits.Length > maxWholeDigits)
				{
					e.Handled = true;
				}
			}
			base.OnKeyPress(e);
		}

		/// <summary>
		/// A value outside RangeMin..RangeMax is set to the nearest bound when the box loses focus.
		/// </summary>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			long value;
			if (long.TryParse(Text, out value))
			{
				Text = Math.Min(Math.Max(value, rangeMin), rangeMax).ToString();
			}
			base.OnValidating(e);
		}
	}
}
