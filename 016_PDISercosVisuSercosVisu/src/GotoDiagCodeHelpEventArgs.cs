using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The GotoDiagCodeHelpEventArgs class defines the arguments that go with a
	// goto diagnosis code event. This object gets created when CreateGotoDiagCodeHelpEvent
	// is invoked

	public delegate void GotoDiagCodeHelpEventHandler(object sender, GotoDiagCodeHelpEventArgs e);

	public class GotoDiagCodeHelpEventArgs : EventArgs
	{
		/// <summary>
		/// Nullable so a missing diagnosis code can be passed; the parameterless constructor leaves
		/// it null.
		/// </summary>
		public int? diagCode;	// Property

		public GotoDiagCodeHelpEventArgs() : base() 
		{
		}

		public GotoDiagCodeHelpEventArgs(int? dc) : base()
		{
			diagCode = dc;	// Property
		}
	}
}
