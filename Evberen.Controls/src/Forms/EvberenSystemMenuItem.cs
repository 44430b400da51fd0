using System.Windows.Forms;

namespace Evberen.Controls.Forms
{
	/// <summary>
	/// An entry of an EvberenSystemMenu; the text "-" makes a separator.
	/// </summary>
	public class EvberenSystemMenuItem : MenuItem
	{
		public EvberenSystemMenuItem(string text, EvberenSystemMenu systemMenu) : base(text)
		{
		}
	}
}
