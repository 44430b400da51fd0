using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The ResizePaneEventArgs class defines the arguments that go with a resize pane
	// event. This object gets created when CreateResizePaneEvent is invoked

	public delegate void ResizePaneEventHandler(object sender, ResizePaneEventArgs e);

	public partial class ResizePaneEventArgs : EventArgs
	{

		/// <summary>
		/// Stored as given with no check, so zero or negative sizes reach handlers unchanged.
		/// </summary>
		public int width, height;	// Property

		public ResizePaneEventArgs(int w, int h) : base()
		{
			width = w;	// Property
			height = h;	// Property
		}
	}
}
