using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The GotoLogAdrEventArgs class defines the arguments that go with a goto logical
	// address event. This object gets created when CreateGotoLogicalAddressEvent
	// is invoked

	public delegate void GotoLogAdrEventHandler(object sender, GotoLogAdrEventArgs e);
}
