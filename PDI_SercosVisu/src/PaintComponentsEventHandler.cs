using System;
using System.Drawing;

namespace PDI_SercosVisu.SercosVisu
{
	// The PaintComponentsEventArgs class defines the arguments that go with a paint
	// components event. These arguments get wrapped up 
	// in an PaintComponentsEventArgs class when the pane gets painted.
	// The event is raised by the base class that contains the SercosVisuComponent.
	// The method OnPaint in the SercosVisuComponent or its subclasses overrides
	// the OnPaint method of the base class. The arguments are used in the
	// call to Paint in the SercosVisuComponent and its subclasses to know when
	// to update
	
	public delegate void PaintComponentsEventHandler(object sender, PaintComponentsEventArgs e);

	public partial class PaintComponentsEventArgs : EventArgs
	{

		public Graphics g;		// Property

		/// <summary>
		/// Keeps the caller's Graphics object itself; nothing here copies or disposes it.
		/// </summary>
		public PaintComponentsEventArgs(Graphics graphics) : base()
		{
			g = graphics;	// Property
		}
	}
}
