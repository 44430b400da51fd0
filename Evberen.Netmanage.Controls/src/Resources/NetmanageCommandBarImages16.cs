using System;
using System.Drawing;
using Evberen.Controls.Resources;

namespace Evberen.Netmanage.Controls.Resources
{
	/// <summary>
	/// The 16 pixel images of the Netmanage command bars, cut from one embedded image strip.
	/// </summary>
	public sealed class NetmanageCommandBarImages16
	{
		private static object myLock = new Object();
		private static ImageCollection imageCollection;

		private NetmanageCommandBarImages16()
		{
		}

		private static Image GetImage(int index)
		{
			lock(myLock)
			{
				if (imageCollection == null)
					imageCollection = new ImageCollection(typeof(NetmanageCommandBarImages16), "Evberen.Netmanage.Controls.Resources.NetmanageCommandBarImageList16.png");

				return imageCollection[index];
			}
		}

		public static Image RemoveInactive {
			get {return GetImage(0); }
		}

		public static Image SignalOptical {
			get {return GetImage(1); }
		}

		public static Image SignalOpticalAndAcoustical {
			get {return GetImage(2); }
		}

		public static Image SignalOff {
			get {return GetImage(3); }
		}

		public static Image AutoRefresh {
			get {return GetImage(4); }
		}
	}
}
