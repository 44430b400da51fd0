/*
 * Holds the position, text, colours, font and eight icon bitmaps of a label tied to a SercosPanel.
 * Setting IconFilename splits it on '|' and loads the bitmaps from names resolved against the
 * startup path, so SetApplictionStartupPath should be called first. GetSize reports labelSize in
 * whole pixels, and the short DrawText forwards to an overload with true as the last argument.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using Evberen.Utility.Logger;

namespace PDI_SercosVisu.SercosVisu
{

	public partial class SercosLabelField
	{
		private Point coordinates;
		public Point Coordinates
		{
			get { return coordinates; }
			set { this.coordinates = value;}
		}

		private string iconFilename;
		public string IconFilename
		{
			get { return iconFilename; }
			set
			{
				iconFilename = value;
				LoadImages();
			}
		}
		private System.Collections.ArrayList contentGlobal = new ArrayList();
		public System.Collections.ArrayList ContentGlobal
		{
		    get { return this.contentGlobal; }
			set { this.contentGlobal = value; }
		}

	
		private string content;
		public string Content
		{
			get { return content; }
			set { this.content = value; }
		}

		private ArrayList labelLines;
		private Color backgroundcolor;
		public Color BackgroundColor
		{
		    get { return this.backgroundcolor; }
			set { this.backgroundcolor = value; }
		}

		private Color textColor;
		public Color TextColor
		{
		    get { return this.textColor; }
			set { this.textColor = value; }
		}

		/// <summary>
		/// Alpha paired with BackgroundColor; the short constructor sets it to 90.
		/// </summary>
		private int backgroundalpha;
		public int BackgroundColorAlpha
		{
		    get { return this.backgroundalpha; }
			set { this.backgroundalpha = value; }
		}

		private Font contentFont;
		public Font ContentFont
		{
		    get { return this.contentFont; }
			set { this.contentFont = value; }
		}

		private SizeF labelSize;
		private Bitmap imgN;
		private Bitmap imgNO;
		private Bitmap imgO;
		private Bitmap imgSO;
		private Bitmap imgS;
		private Bitmap imgSW;
		private Bitmap imgW;
		private Bitmap imgNW;
		private Bitmap nameBitmap;
		private const string infotext = "INFO";
		/// <summary>
		/// Prefix for icon file names; set by SetApplictionStartupPath.
		/// </summary>
		private string applictionStartupPath = "";

		private static Hashtable iconImages = new Hashtable();

		private StringFormat stringFormat = null;

		private SercosPanel parent;

		/// <summary>
		/// Konstruktor ohne Inhalt
		/// </summary>
		/// <param name="coordinates">Position im Client-Bereich</param>
		public SercosLabelField(SercosPanel parent, Point coordinates)
		{
			// MeasureTrailingSpaces makes text measurements include trailing spaces.
			stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

			this.parent = parent;
			Coordinates = coordinates;
			BackgroundColor = Color.Blue;
			BackgroundColorAlpha = 90;
			this.textColor = Color.Gray;
			ContentFont = new Font("Arial",10.0f);
			labelLines = new ArrayList();
		}

		public SercosLabelField(SercosPanel parent, Point coordinates, string content, Color backgroundColor, Color textColor, int backgroundAlpha, Font contentFont)
		{
			stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

			this.parent = parent;
			Coordinates = coordinates;
			Content = content;
			BackgroundColor = backgroundColor;
			TextColor = textColor;
			BackgroundColorAlpha = backgroundAlpha;
			ContentFont = contentFont;
		}

		/// <summary>
		/// Returns null if either part is null. Otherwise it uses Path.Combine, which returns fname
		/// alone when fname is already rooted.
		/// </summary>
		private string GetCompleteIconFilename(string fname)
		{
			if (fname != null && applictionStartupPath != null)
			{
				return Path.Combine(this.applictionStartupPath, fname);
			}
			else
			{
				return null;
			}
		}

		public void SetApplictionStartupPath(string appStart)
		{
			applictionStartupPath = appStart;
		}

		/// <summary>
		/// Takes the first eight '|'-separated names in order into imgN to imgNW and ignores any
		/// extra names. A shorter list or an unreadable file throws inside the try and is logged.
		/// Bitmaps loaded before the failure stay set, while the rest keep their earlier values. A
		/// null IconFilename throws at Split, outside the try.
		/// </summary>
		private void LoadImages()
		{
			string str = this.IconFilename;
			string[] iconlist;

			iconlist = str.Split('|');

			try
			{
				imgN = new Bitmap(GetCompleteIconFilename(iconlist[0]));
				imgNO = new Bitmap(GetCompleteIconFilename(iconlist[1]));
				imgO = new Bitmap(GetCompleteIconFilename(iconlist[2]));
				imgSO = new Bitmap(GetCompleteIconFilename(iconlist[3]));
				imgS = new Bitmap(GetCompleteIconFilename(iconlist[4]));
				imgSW = new Bitmap(GetCompleteIconFilename(iconlist[5]));
				imgW = new Bitmap(GetCompleteIconFilename(iconlist[6]));
				imgNW = new Bitmap(GetCompleteIconFilename(iconlist[7]));
			}
			catch(Exception e)
			{
				ErrorLog.WriteDebug(e, "Nicht genügend Dateinamen im IconFile-Tag angegeben! 8 Bilder mit '|' getrennt erforderlich.");
			}
		}		

		/// <summary>
		/// Gibt die Größe vom Label zurück (Multiline!)
		/// </summary>
		public Size GetSize()
		{
			// Drops the fractions: 12.7 x 20.3 becomes 12 x 20.
			return new Size((int)labelSize.Width, (int)labelSize.Height);
		}
			
		/// <summary>
		/// Updatet labelsize: Zielgröße des Labels + Größe des einzufügenden Elements + randAussen
		/// </summary>
		/// <param name="labelSize">Zielgröße des Labels</param>
		/// <param name="size">Größe des einzufügenden Elements</param>
		/// <param name="xrand">Rand außenrum (horizontal)</param>
		/// <param name="yrand">Rand außenrum (vertikal)</param>
		/// <returns>Zielgröße des Labels (eventuell vergrößert)</returns>
		private SizeF GrowSize(SizeF labelSize, SizeF size, float xrand, float yrand)
		{			
			// Label 50x10, element 30x14 and margins 4 and 2 give 84 x 16: the widths add up, and
			// the height is the larger one plus the margin.
			return new SizeF(labelSize.Width + size.Width + xrand, (labelSize.Height > size.Height ? labelSize.Height : size.Height) + yrand);
		}

		private SizeF DrawText(Graphics g, string text, float curX, float y, SizeF controlsize, int index)
		{
			// Forwards to the overload with true as the last argument.
			return DrawText(g, text, curX, y, controlsize, index, true);
		}
	} // End of SercosLabelField
} // End of namespace SercosVisu
