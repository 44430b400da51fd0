/*
 * Shows parameter rows. GetEntry gets one parameter XML node and fills one cell per column,
 * reading readMode 0 columns from the node's parent and readMode 1 columns from the node itself.
 * Values of readMode 1 columns are converted by the node's fieldtype attribute when it has one.
 * Empty cells and hasData are handled as in the other generic views.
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
	public class CtrlGenericParameterView : CtrlGenericView
	{
		private System.ComponentModel.Container components = null;

		public CtrlGenericParameterView()
		{
			// Required for Windows Form Designer support.
			InitializeComponent();
			pagename = "";
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
				item.UseItemStyleForSubItems = false;
				int i=0;
				foreach (ColumnHeaderExt column in list.Columns) 
				{
					string entryText = null;
					// A readMode other than 0 or 1 leaves the cell null, so it is painted with
					// noValueColor.
					switch (column.readMode)
					{
						case 0:
							// Because this reads the parent node, every parameter of the same
							// parent shows the same value in a readMode 0 column.
							entryText = ReadValue(node.ParentNode, column);
							break;
						case 1:
							entryText = ReadValue(node, column);
							break;
					}
					// handle fieldtype
					if (column.readMode==1)
					{
						// The fieldtype comes from the parameter node, not from the column. It is
						// applied even when ReadValue returned null, and ConvertValueByFieldtype
						// decides what a null value becomes.
						XmlNode xnFieldtype = node.Attributes["fieldtype"];
						if (xnFieldtype!=null)
							entryText = PDInfoManager.DataConverter.ConvertValueByFieldtype(xnFieldtype.InnerText, entryText);
					}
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
					if (entryText!=null)
						column.hasData = true;
					i++;
				}

				return item;
			}
			catch (Exception)
			{
			}

			// Reached on any exception while the row is built.
			return null;
		}
	}
}
