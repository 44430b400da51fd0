/*
 * Converts a Color to a "#rrggbb" string and parses such strings or color names back into a Color.
 * Both directions catch any exception and fall back to gray.
 */
namespace Evberen.Utility.Misc {
	using System;
	using System.Drawing;
	
	#region public class ColorConvert
	/// <summary>
	/// Converts colors to and from html like notation.
	/// </summary>
	public class ColorConvert {
		#region private ColorConvert()
		/// <summary>
		/// Constructor.
		/// </summary>
		private ColorConvert() {
		}
		#endregion
		#region public static string TransformToHtml(Color color)
		/// <summary>
		/// Converts a color to a html like color e.g "#84FF01"
		/// </summary>
		public static string TransformToHtml(Color color) {
			try {

				String s = color.Name;

				// Each channel becomes two lowercase hex digits, and alpha is dropped. For
				// example, R=132, G=255, B=1 gives "#84ff01".
				return "#" + String.Format("{0:x2}{1:x2}{2:x2}",
					color.R,
					color.G,
					color.B);

			} catch (Exception) {
			}
			return "#808080";
		}
		#endregion

		public static System.Drawing.Color TransformToColor(string hexColor) {
			try {

				if (hexColor.StartsWith("#") == false) {

					// Text without a leading '#' is looked up as a color name.
					return System.Drawing.Color.FromName(hexColor);
				}



				string color = hexColor;
				color = color.Replace("#","");
				
				// The hex pairs sit at 0-1, 2-3 and 4-5, so "#84FF01" gives 132, 255, 1. Fewer
				// than six digits make Substring throw.
				int r = int.Parse(color.Substring(0,2),System.Globalization.NumberStyles.HexNumber);
				int g = int.Parse(color.Substring(2,2),System.Globalization.NumberStyles.HexNumber);
				int b = int.Parse(color.Substring(4,2),System.Globalization.NumberStyles.HexNumber);

				return System.Drawing.Color.FromArgb(r,g,b);


			} catch (Exception) {

			}
			// Reached on any parse failure, including a null argument.
			return System.Drawing.Color.Gray;
		}
	}
	#endregion
}
