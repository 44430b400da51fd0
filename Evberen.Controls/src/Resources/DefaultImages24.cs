using System;
using System.Drawing;

namespace Evberen.Controls.Resources
{
	/// <summary>
	/// The 24 px images, cut from the embedded strip DefaultImageList24.png.
	/// </summary>
	public sealed class DefaultImages24
	{
		private static object myLock = new Object();
		private static ImageCollection imageCollection;

		private DefaultImages24()
		{
		}

		private static Image GetImage(int index)
		{
			lock(myLock)
			{
				if (imageCollection == null)
					imageCollection = new ImageCollection(typeof(ImageCollection), "Evberen.Controls.Resources.DefaultImageList24.png");

				return imageCollection[index];
			}
		}

		public static Image Favorites {
			get {return GetImage(0); } 
		}

		public static Image Favorites1 {
			get {return GetImage(1); } 
		}

		public static Image Favorites2 {
			get {return GetImage(2); } 
		}

		public static Image Favorites3 {
			get {return GetImage(3); } 
		}

		public static Image Favorites4 {
			get {return GetImage(4); } 
		}
	}
}
