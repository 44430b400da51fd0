/*
 * Shows object data as rows, where each XML node carries its values as child par elements keyed by
 * pid. GetEntry first collects those par values into a hashtable, converting each one by its
 * fieldtype attribute when it has one. It then fills one cell per column according to the column's
 * readMode and readFrom settings. GetParameter picks the first of several candidate pids that has
 * a value. Empty cells and hasData are handled as in the other generic views.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Collections;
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
	/// This control shows generic object data
	/// </summary>
	public class CtrlGenericObjectView : CtrlGenericView
	{
		private System.ComponentModel.Container components = null;

		public CtrlGenericObjectView()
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

		/// <summary>
		/// Returns the value under the first entry of names that has a non-null value, so the order
		/// of names sets priority. For example, names {a, b} with only b stored returns b's value.
		/// If nothing matches, names is empty, or a lookup throws (a non-string value, a null name
		/// or null names), defaultValue is returned.
		/// </summary>
		protected static string GetParameter(Hashtable hashtable, ArrayList names, string defaultValue)
		{
			try
			{
				foreach (string name in names)
				{
					string val = (string)hashtable[name];
					if (val!=null)
						return val;
				}
			}
			catch (Exception)
			{
			}
			return defaultValue;
		}


		protected override ListViewItem GetEntry(XmlNode node)
		{
			try
			{
				TreeListViewItem item = new TreeListViewItem("");
				item.UseItemStyleForSubItems = false;

				// Every par needs value and pid attributes; a missing one throws, and the whole
				// row becomes null.
				XmlNodeList xnlPars = node.SelectNodes("par");
				Hashtable htPars = new Hashtable(xnlPars.Count);
				foreach (XmlNode xnPar in xnlPars)
				{
					string parValue = xnPar.Attributes["value"].InnerText;
					XmlNode xnFieldtype = xnPar.Attributes["fieldtype"];
					if (xnFieldtype!=null)
						parValue = PDInfoManager.DataConverter.ConvertValueByFieldtype(xnFieldtype.InnerText, parValue);
					// Hashtable.Add throws on a pid that is already stored, so two par elements
					// with the same pid make GetEntry return null for this node.
					htPars.Add(xnPar.Attributes["pid"].InnerText, parValue);
				}

				int i=0;
				foreach (ColumnHeaderExt column in list.Columns) 
				{
					string entryText = null;
					// readMode 0 reads from the node itself and readMode 1 reads a parameter
					// chosen by the column's pids; any other readMode leaves the cell null.
					switch (column.readMode)
					{
						case 0:
							entryText = ReadValue(node, column);
							break;
						case 1:
							// readFrom 0 takes the already converted value from htPars. Otherwise
							// ReadValue runs on the par element of each pid in turn until one
							// gives a value, and that value does not pass through the fieldtype
							// conversion.
							if (column.readFrom == 0) // read from node parameters
								entryText = GetParameter(htPars, column.pids,null);
							else // read from attributes
								foreach(string pid in column.pids)
								{
									entryText = ReadValue(node.SelectSingleNode("par[@pid = '" + pid + "']"), column);
									if (entryText!=null)
										break;
								}
							break;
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
			
			// Reached on any exception, including a missing attribute or a repeated pid.
			return null;		
		}

	}
}
