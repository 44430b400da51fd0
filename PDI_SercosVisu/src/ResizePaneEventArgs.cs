/*
 * Event arguments holding an extra height and width, each zero until the raiser of the event sets
 * them.
 */
using System;

namespace PDI_SercosVisu.SercosVisu
{
	public partial class ResizePaneEventArgs : EventArgs
	{
		private int additionalHeight = 0;
		public int AdditionalHeight
		{
			get { return this.additionalHeight; }
			set { this.additionalHeight = value; }
		}

		private int additionalWidth = 0;
		public int AdditionalWidth
		{
			get { return this.additionalWidth; }
			set { this.additionalWidth = value; }
		}

		public ResizePaneEventArgs()
		{
		}
	}
}
