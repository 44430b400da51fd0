using System.ComponentModel;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// BlueButton that stays blue while Toggled is set. The owner sets Toggled, e.g. in its click
	/// handler to mark the chosen one of several buttons.
	/// </summary>
	public class BlueToggleButton : BlueButton
	{
		private bool toggled = false;

		[Browsable(true), Category("Appearance"), DefaultValue(false)]
		public bool Toggled
		{
			get {return toggled;}
			set {toggled = value; Invalidate();}
		}

		protected override bool IsBlue
		{
			get {return base.IsBlue || (Enabled && toggled);}
		}
	}
}
