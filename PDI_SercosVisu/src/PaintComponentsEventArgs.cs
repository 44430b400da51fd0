/*
 * Event arguments that carry one rectangle, read and written through ComponentRectangle.
 */
using System;
using System.Drawing;
	
namespace PDI_SercosVisu.SercosVisu
{
	public partial class PaintComponentsEventArgs : EventArgs
	{
		private Rectangle rect;

		public PaintComponentsEventArgs() 
		{
		}

		public Rectangle ComponentRectangle
		{
			get { return rect; }
			set { this.rect = value; }
		}
	}
}
