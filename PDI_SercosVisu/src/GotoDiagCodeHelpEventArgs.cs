using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The GotoDiagCodeHelpEventArgs class defines the arguments that go with a
	// goto diagnosis code event. This object gets created when CreateGotoDiagCodeHelpEvent
	// is invoked

	public delegate void GotoDiagCodeHelpEventHandler(object sender, GotoDiagCodeHelpEventArgs e);
}
