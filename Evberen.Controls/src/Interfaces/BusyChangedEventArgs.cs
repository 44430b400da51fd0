/*
 * Event data carrying one busy flag, fixed at construction and exposed read-only through IsBusy.
 */
using System;

namespace Evberen.Controls.Interfaces
{
	/// <summary>
	/// Summary description for BusyChangedEventArgs.
	/// </summary>
	public class BusyChangedEventArgs:EventArgs
	{
		private bool isBusy;
		
		public BusyChangedEventArgs(bool isBusy)
		{
			this.isBusy = isBusy;
		}

		public bool IsBusy
		{
			get{return isBusy;}
		}
	}
}
