using System;


namespace PDI_SercosVisu.SercosVisu
{
	// The ZoomFactorChangedEventArgs class defines the arguments that go with a
	// change zoom factor event. This object gets created when
	// CreateZoomFactorChangedEvent is invoked

	public delegate void ZoomFactorChangedEventHandler(object sender, ZoomFactorChangedEventArgs e);
}
