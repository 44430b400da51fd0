using System;

namespace Evberen.Utility.Forms
{
	public class SelectionChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The folder now selected
		/// </summary>
		public string Path;

		public SelectionChangedEventArgs(string path)
		{
			Path = path;
		}
	}
}
