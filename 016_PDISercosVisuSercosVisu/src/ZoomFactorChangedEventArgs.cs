using System;


namespace PDI_SercosVisu.SercosVisu
{
	// The ZoomFactorChangedEventArgs class defines the arguments that go with a
	// change zoom factor event. This object gets created when
	// CreateZoomFactorChangedEvent is invoked

	public delegate void ZoomFactorChangedEventHandler(object sender, ZoomFactorChangedEventArgs e);

	// Will contain "None", "Visio" or a zoom factor in increments of 10% except
	// when the zoom factor is under 30% when it is in increments of 1%
	public class ZoomFactorChangedEventArgs : EventArgs
	{

		/// <summary>
		/// Text rather than a number so the named settings fit; handlers must parse numeric factors
		/// themselves.
		/// </summary>
		public string zoomFactor;	// Property

		/// <summary>
		/// Leaves zoomFactor null, which is neither a named setting nor a number.
		/// </summary>
		public ZoomFactorChangedEventArgs() : base() 
		{
		}

		public ZoomFactorChangedEventArgs(string zm) : base()
		{
			zoomFactor = zm;	// Property
		}
	}
}
