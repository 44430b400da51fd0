using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace Evberen.Controls.Resources
{
	/// <summary>
	/// Square images cut from a horizontal image strip embedded as a manifest resource. The side of
	/// each image is the strip's height, e.g. a 656 x 16 strip gives 41 images of 16 x 16.
	/// </summary>
	public class ImageCollection
	{
		private ArrayList images = new ArrayList();

		/// <summary>
		/// The strip is read from the assembly of type; a missing resource throws.
		/// </summary>
		public ImageCollection(Type type, string resourceName)
		{
			Stream stream = type.Assembly.GetManifestResourceStream(resourceName);
			if (stream == null)
				throw new ArgumentException("Resource not found: " + resourceName, "resourceName");

			using (Bitmap strip = new Bitmap(stream))
			{
				int size = strip.Height;
				for (int x = 0; x + size <= strip.Width; x += size)
				{
					images.Add(strip.Clone(new Rectangle(x, 0, size, size), strip.PixelFormat));
				}
			}
		}

		public Image this[int index]
		{
			get {return (Image)images[index];}
		}
	}
}
