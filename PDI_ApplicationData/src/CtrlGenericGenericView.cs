/*
 * Shows generic data as rows. GetEntry turns one XML node into a TreeListViewItem with one cell
 * per column of the inherited list, reading each cell with ReadValue. Cells with no value are
 * painted with noValueColor, and a column is marked with hasData once any row gives it a value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Evberen.Controls;
using Evberen.Controls.Elements;
using Evberen.Controls.Elements.TreeListView;
using Evberen.Utility.Settings;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Logger;
using Evberen.Utility.Printing;
using PDInfoManager;

namespace PDI_ApplicationData
{
	/// <summary>
	/// This control shows generic data
	/// </summary>
	public class CtrlGenericGenericView : CtrlGenericView
	{
		private System.ComponentModel.Container components = null;

		public CtrlGenericGenericView()
		{
			// Dieser Aufruf ist f黵 den Windows Form-Designer erforderlich
			InitializeComponent();
			pagename = "";
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode f黵 die Designerunterst黷zung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor ge鋘dert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "CtrlGenericObjectView";
			this.Size = new System.Drawing.Size(624, 400);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override ListViewItem GetEntry(XmlNode node)
		{
			try
			{
				TreeListViewItem item = new TreeListViewItem("");
				// Turned off so that the BackColor set below on single empty cells is shown; with
				// it on, the item's own style would apply to every sub-item.
				item.UseItemStyleForSubItems = false;
				int i=0;
				foreach (ColumnHeaderExt column in list.Columns) 
				{
					string entryText = ReadValue(node, column);
					// The first column's value becomes the item text and later columns are
					// appended as sub-items, so cell order follows column order.
					if (i==0)
					{
						item.Text = entryText;
						if (entryText==null)
							item.BackColor = noValueColor;
					}
					else
					{
						item.SubItems.Add(entryText);
						if (entryText==null)
							item.SubItems[item.SubItems.Count-1].BackColor = noValueColor;
					}
					// hasData is only ever set to true here and never cleared, so it stays true
					// once any row has given this column a value.
					if (entryText!=null)
						column.hasData = true;
					i++;
				}

				return item;
			}
			catch (Exception)
			{
			}
			
			// Any exception while reading the node gives null instead of a partly filled row.
			return null;		
		}

	}
}
