/*
 * Static lookup of 16-pixel images cut from one embedded image strip, each named property
 * returning the image at a fixed index in that strip. The strip is loaded into an ImageCollection
 * on the first property access, not before. Every access goes through GetImage under a shared
 * lock, so the one collection is created once even when several threads ask at the same time.
 */
using System;
using System.Drawing;

namespace Evberen.Controls.Resources
{
	/// <summary>
	/// Summary description for DefaultImages16.
	/// </summary>
	public sealed class DefaultImages16
	{
		/// <summary>
		/// Guards both the lazy creation and the indexer read of imageCollection.
		/// </summary>
		private static object myLock = new Object();
		/// <summary>
		/// Null until the first GetImage call; afterwards it is reused for all properties.
		/// </summary>
		private static ImageCollection imageCollection;

		/// <summary>
		/// Private so the class is used only through its static properties.
		/// </summary>
		private DefaultImages16()
		{
		}

		private static Image GetImage(int index)
		{
			lock(myLock)
			{
				// we can't do this in a static constructor! 
				if (imageCollection == null)
					imageCollection = new ImageCollection(typeof(ImageCollection), "Evberen.Controls.Resources.DefaultImageList16.png");

				// Indexing also happens under the lock, so reads of the shared collection are
				// serialized across threads.
				return imageCollection[index];
			}
		}


		/// <summary>
		/// Each property maps its name to one position in the strip; changing an index or
		/// reordering the strip changes which image every caller gets.
		/// </summary>
		public static Image New {
			get {return GetImage(0); } 
		}
		
		public static Image Open {
			get {return GetImage(1); } 
		}
		
		public static Image Save {
			get {return GetImage(2); } 
		}
		
		public static Image Cut {
			get {return GetImage(3); } 
		}
		
		public static Image Copy {
			get {return GetImage(4); } 
		}
		
		public static Image Paste {
			get {return GetImage(5); } 
		}
		
		public static Image Delete {
			get {return GetImage(6); } 
		}
		
		public static Image Properties {
			get {return GetImage(7); } 
		}
		
		public static Image Undo {
			get {return GetImage(8); } 
		}
		
		public static Image Redo {
			get {return GetImage(9); } 
		}
		
		public static Image Preview {
			get {return GetImage(10); } 
		}
		
		public static Image Print {
			get {return GetImage(11); } 
		}
		
		public static Image Search {
			get {return GetImage(12); } 
		}
		
		public static Image ReSearch {
			get {return GetImage(13); } 
		}
		
		public static Image Help {
			get {return GetImage(14); } 
		}
		
		public static Image ZoomIn {
			get {return GetImage(15); } 
		}
		
		public static Image ZoomOut {
			get {return GetImage(16); } 
		}
		
		public static Image Back {
			get {return GetImage(17); } 
		}
		
		public static Image Forward {
			get {return GetImage(18); } 
		}
		
		public static Image Favorites {
			get {return GetImage(19); } 
		}
		
		public static Image AddToFavorites {
			get {return GetImage(20); } 
		}
		
		public static Image Stop {
			get {return GetImage(21); } 
		}
		
		public static Image Refresh {
			get {return GetImage(22); } 
		}
		
		public static Image Home {
			get {return GetImage(23); } 
		}
		
		public static Image Edit {
			get {return GetImage(24); } 
		}
		
		public static Image Tools {
			get {return GetImage(25); } 
		}
		
		public static Image Tiles {
			get {return GetImage(26); } 
		}
		
		public static Image Icons {
			get {return GetImage(27); } 
		}
		
		public static Image List {
			get {return GetImage(28); } 
		}
		
		public static Image Details {
			get {return GetImage(29); } 
		}
		
		public static Image Pane {
			get {return GetImage(30); } 
		}
		
		public static Image Culture {
			get {return GetImage(31); } 
		}
		
		public static Image Languages {
			get {return GetImage(32); } 
		}
		
		public static Image History {
			get {return GetImage(33); } 
		}
		
		public static Image Mail {
			get {return GetImage(34); } 
		}
		
		public static Image Parent {
			get {return GetImage(35); } 
		}
		
		public static Image FolderProperties {
			get {return GetImage(36); } 
		}
		
		/// <summary>
		/// Favorites1 to Favorites4 take indices 37 to 40, the last positions this class reads.
		/// </summary>
		public static Image Favorites1 {
			get {return GetImage(37); } 
		}
		
		public static Image Favorites2 {
			get {return GetImage(38); } 
		}
		
		public static Image Favorites3 {
			get {return GetImage(39); } 
		}
		
		public static Image Favorites4 {
			get {return GetImage(40); } 
		}
	}
}
