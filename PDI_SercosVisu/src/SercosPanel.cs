/*
 * A Windows Forms panel holding a Hashtable of entries that pair a rectangle with a help topic id.
 * HelpRectangles returns that table itself, so callers can fill it but not replace it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace PDI_SercosVisu.SercosVisu
{
	public class SercosPanel : Panel
	{
		private Hashtable helpRectangles = new Hashtable();
		public Hashtable HelpRectangles
		{
			get{return this.helpRectangles;}
		}
		public SercosPanel()
		{
		}

		public class HelpRectangle
		{
		  public Rectangle Rect;
			public string HelpTopicId;
			public HelpRectangle(){}
		}
	}
}
