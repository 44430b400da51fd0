namespace Evberen.Utility.Misc {
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	#region public class HtmlGenerator
	/// <summary>
	/// Generates html code for texts and list views.
	/// </summary>
	public class HtmlGenerator {
		/// <summary>
		/// Filled on the first call to the text overload of GetHtml.
		/// </summary>
		private static Hashtable replaceTable=new Hashtable(10);
		#region private HtmlGenerator()
		/// <summary>
		/// Constructor.
		/// </summary>
		private HtmlGenerator() {
		}
		#endregion
		#region private static void InitReplaceTable()
		/// <summary>
		/// Inits the replace table 
		/// </summary>
		private static void InitReplaceTable() {
			// Umlauts and sharp s become named entities, so the output does not depend on the
			// page's charset.
			replaceTable.Add("ä","&auml;");
			replaceTable.Add("ö","&ouml;");
			replaceTable.Add("ü","&uuml;");
			replaceTable.Add("Ä","&Auml;");
			replaceTable.Add("Ö","&Ouml;");
			replaceTable.Add("Ü","&Uuml;");
			replaceTable.Add("ß","&szlig;");
		}
		#endregion
		#region public static string GetHtml(string text, bool bold, bool italic, HorizontalAlignment horizontalAlignment, Color foreColor)
		/// <summary>
		/// Gets a html element 
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="bold">Bold?</param>
		/// <param name="italic">Italic?</param>
		/// <param name="horizontalAlignment">Textalignment.</param>
		/// <param name="foreColor">Textcolor.</param>
		/// <returns>Html code.</returns>
		public static string GetHtml(string text, bool bold, bool italic, HorizontalAlignment horizontalAlignment, Color foreColor) {
			if (replaceTable.Count==0) {
				InitReplaceTable();
			}
			
			// Is the text empty?
			if (text.Trim()=="") {
				return "&nbsp;";
			}

			// Transforms e.g < to &lt;
			text=XmlHelper.ConvertText2Xml(text);

			// Replace special characters
			foreach (string key in replaceTable.Keys)	{
				text=text.Replace(key, (string)replaceTable[key]);
			}

			// Italic is wrapped outside bold, giving "<i><b>text</b></i>".
			if (bold==true) {
				text="<b>"+text+"</b>";
			}
			if (italic==true) {
				text="<i>"+text+"</i>";
			}
			// A color is always written, even for the default text color.
			string color=ColorConvert.TransformToHtml(foreColor);
			text="<font color=\""+color+"\">"+text+"</font>";

			
			
			// Any alignment other than Center or Right is written as left.
			string align="left";
			if (horizontalAlignment==HorizontalAlignment.Center) {
				align="center";
			} else if (horizontalAlignment==HorizontalAlignment.Right) {
				align="right";
			}

			text="<div align=\""+align+"\">"+text+"</div>";

			return text;
		}
		#endregion
		#region public static string GetHtml(ListViewItem.ListViewSubItem subItem, ColumnHeader column)
		/// <summary>
		/// Gets a html element 
		/// </summary>
		/// <param name="subItem">Sub item.</param>
		/// <param name="column">Column.</param>
		/// <returns>Html code.</returns>
		public static string GetHtml(ListViewItem.ListViewSubItem subItem, ColumnHeader column) {
			return GetHtml(subItem.Text, subItem.Font.Bold, subItem.Font.Italic, column.TextAlign, subItem.ForeColor);
		}
		#endregion
		#region public static string GetHtml(ListViewItem item, ColumnHeader column)
		/// <summary>
		/// Gets a html element 
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="column">Column.</param>
		/// <returns>Html code</returns>
		public static string GetHtml(ListViewItem item, ColumnHeader column) {
			return GetHtml(item.Text, item.Font.Bold, item.Font.Italic, column.TextAlign, item.ForeColor);
		}
		#endregion
		#region public static string GetHtml(ListView listView, string headerColor, bool hasBorder, bool interpretUseItemStyleForSubItemsAsSingleLine)
		/// <summary>
		/// Gets a html output for a ListView.
		/// </summary>
		/// <param name="listView">ListView.</param>
		/// <param name="headerColor">Color of the first row e.g #A3DEA5.</param>
		/// <param name="hasBorder">Should the table have a border?</param>
		/// <param name="interpretUseItemStyleForSubItemsAsSingleLine">Should the UseItemStyleForSubItem Property be O.K. or will it be ignored?</param>
		/// <returns>Html code.</returns>
		public static string GetHtml(ListView listView, string headerColor, bool hasBorder, bool interpretUseItemStyleForSubItemsAsSingleLine) {
			System.Text.StringBuilder	sb=new System.Text.StringBuilder(1000);

			string backColor=ColorConvert.TransformToHtml(listView.BackColor);
			hasBorder=true;
			
			sb.Append("<table width=\"100%\" border=\""+(hasBorder?"1":"0")+"\" cellpadding=\"2\" cellspacing=\"0\" style=\"border-collapse: collapse;\" bordercolor=\"#cccccc\">"+Environment.NewLine);
			
			// Create header columns.
			sb.Append("<tr bgcolor=\""+headerColor+"\">"+Environment.NewLine);
			foreach (ColumnHeader column in listView.Columns) {
				string align="left";
				if (column.TextAlign==HorizontalAlignment.Center) {
					align="center";
				} else if (column.TextAlign==HorizontalAlignment.Right) {
					align="right";
				}
				// Header text is escaped, but umlauts are not replaced by entities.
				sb.Append("<td nowrap>"+Environment.NewLine
					+"<div align=\""+align+"\"><b>"+XmlHelper.ConvertText2Xml(column.Text)+"</b></div>"+Environment.NewLine
					+"</td>"+Environment.NewLine);
			}
			sb.Append("</tr>"+Environment.NewLine);
			
			
			// Create rows.
			foreach (ListViewItem item in listView.Items)	{
				sb.Append("<tr>"+Environment.NewLine);
				backColor=ColorConvert.TransformToHtml(item.BackColor);
				// With both flags set, the row becomes one cell spanning all columns. It is styled
				// from the item and aligned like the first column, so the list needs at least one
				// column.
				if (interpretUseItemStyleForSubItemsAsSingleLine==true&&item.UseItemStyleForSubItems==true) {
					sb.Append("<td nowrap colspan=\""+listView.Columns.Count+"\" bgcolor=\""+backColor+"\">"+GetHtml(item, listView.Columns[0])+"</td>"+Environment.NewLine);
				} else {
					int i=0;
					// SubItems[0] holds the item's own text, so index i lines up with column i.
					foreach (ListViewItem.ListViewSubItem subItem in item.SubItems) {
						// The item could have fewer columns than the list. => Only display columns that exist in the header.
						if (i>=listView.Columns.Count) {
							break;
						}
						backColor=ColorConvert.TransformToHtml(subItem.BackColor);
						sb.Append("<td nowrap bgcolor=\""+backColor+"\">"+GetHtml(subItem, listView.Columns[i])+"</td>"+Environment.NewLine);
						i++;
					}
				}
				sb.Append("</tr>"+Environment.NewLine);
			}
			sb.Append("</table>"+Environment.NewLine);
		
			return sb.ToString();
		}
		#endregion
	}
	#endregion
}
