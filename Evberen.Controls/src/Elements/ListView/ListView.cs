namespace Evberen.Controls.Elements.ListView
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;

	

	/// <summary>
	/// Zusammenfassung für ListView.
	/// </summary>
	public class ListView : System.Windows.Forms.ListView
	{
		/// <summary>
		/// Used with an unmanaged buffer as lPar, so the control can write the column order into
		/// it.
		/// </summary>
		[DllImport("user32.dll")] 
		private static extern IntPtr SendMessage (IntPtr hWnd, int msg, IntPtr wPar, IntPtr lPar);

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int len, ref int[] order);

		#region Embedded Member Klasse
		/// <summary>
		/// Stored boxed in an ArrayList, so foreach hands out copies, and entries are never changed
		/// after being added. Item is taken from Items[row] when adding. Painting follows Item,
		/// while GetEmbeddedControl matches on the stored Row and Column.
		/// </summary>
		private struct EmbeddedControl
		{
			public System.Windows.Forms.Control Control;
			public int Column;
			public int Row;
			public DockStyle Dock;
			public ListViewItem Item;
		}

		/// <summary>
		/// Delegate der die OnWndProc Methode kapselt
		/// </summary>
		/// <param name="m">Message</param>
		public delegate void OnWndProc(ref Message m);

		/// <summary>
		/// Win32 list-view message that fills an int array with column indexes in display order.
		/// </summary>
		private const int LVM_FIRST = 0x1000;
		private const int LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59;

		#endregion

		private const int WM_PAINT = 0xF;
		#region Feldvariablen

		/// <summary>
		/// Holds EmbeddedControl values in the order they were added.
		/// </summary>
		private ArrayList _embeddedControls = new ArrayList();
		private bool limitEmbeddedControlWidthToColumnsWidth = true;
		private System.Windows.Forms.ToolTip toolTip1 = new ToolTip();
		#endregion

        private bool showTooltip = false;
		/// <summary>
		/// Liefert oder setzt die automatische Anzeige eines Tooltips der jeweilig unter der Maus befindlichen Zelle
		/// </summary>
		[Browsable(true), DefaultValue(false), Description("Liefert oder setzt die automatische Anzeige eines Tooltips der jeweilig unter der Maus befindlichen Zelle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowTooltip
        {
            get { return showTooltip; }
            set { showTooltip = value; }
        }
        /// <summary>
        /// -1 disables the prefix. An index at or past the row's sub-item count is skipped as well.
        /// </summary>
        private int columnIndexOfPreText = -1;

		/// <summary>
		/// Schreibt vor den Tooltiptext der ausgewählten Spalte zusätzlich den durch Index angegebenen Spalteninhalt. 
		/// Der Index ist 0-basiert. -1 bedeutet deaktiviert
		/// </summary>
		[Browsable(true), DefaultValue(-1), Description("Schreibt vor den Tooltiptext der ausgewählten Spalte zusätzlich den durch Index angegebenen Spalteninhalt. \nDer Index ist 0-basiert. -1 bedeutet deaktiviert"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ColumnIndexOfPreText
        {
            get{return columnIndexOfPreText;}
            set{columnIndexOfPreText = value;}
        }
        
		#region Hilfsmethoden
		/// <summary>
		/// Liefert die Indexnummer der Spalte im Breich 0 bis Spalten-Anzahl-1, 
		/// die für die angegebene Koordinate steht
		/// </summary>
		/// <param name="x">x-Position in Pixel</param>
		/// <param name="y">y-Position in Pixel</param>
		/// <param name="item">Der ListViewItem auf den sich x und y beziehen</param>
		/// <returns>Nummer der Subitem-Spalte</returns>
		public int GetSubItemAt(int x, int y, out ListViewItem item)
		{
			// Walks the columns in display order, adding widths from the item's left edge, and
			// returns the model index. Example: display order {2,0,1}, widths 30, 50, 80, item
			// left 0, x = 60 gives column 0. Returns -1 when no item is under the point or x lies
			// right of the last column.
			item = GetItemAt(x, y);
			if(item != null) 
			{
				int[] order = GetColumnOrder();

				// Item bounds are in client coordinates, so left already moves with horizontal
				// scrolling.
				Rectangle rect = item.GetBounds(ItemBoundsPortion.Entire);
				int left = rect.Left;

				for (int i=0; i < order.Length; i++) 
				{
					ColumnHeader col = Columns[order[i]];
					if(x < left + col.Width) 
					{
						return col.Index;
					}
					left += col.Width;				
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Returns the model indexes of the columns in display order, e.g. {2,0,1} after column 2
		/// was dragged to the front. Returns null when the message reports failure. The buffer is
		/// freed on both paths.
		/// </summary>
		private int[] GetColumnOrder() 
		{
			// One int per column, e.g. 3 columns take 12 bytes.
			IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int))*Columns.Count);
			IntPtr result = SendMessage(Handle, LVM_GETCOLUMNORDERARRAY, new IntPtr(Columns.Count), buffer);

			if(result.ToInt32() == 0) 
			{
				Marshal.FreeHGlobal(buffer);
				return null;
			} 
			else 
			{
				int[] order = new int[Columns.Count];
				Marshal.Copy(buffer, order, 0, Columns.Count);
				Marshal.FreeHGlobal(buffer);
				return order;
			}
		}
		#endregion
		/// <summary>
		/// Reimplementierung, die auch die eingebetteten Controls entfernt
		/// </summary>
		public new void Clear()
		{
			// Walks backwards because RemoveEmbeddedControl removes the entry at its index.
			// base.Clear removes items and columns but not child controls, so the controls and
			// their item references are dropped first.
			for (int i = _embeddedControls.Count - 1; i >= 0; i--) 
			{
				EmbeddedControl ctrl = (EmbeddedControl) _embeddedControls[i];
				this.RemoveEmbeddedControl(ctrl.Control);
			}

			base.Clear();
		}
		

		/// <summary>
		/// Returns the bounds of the specified <see cref="SubItem" />.
		/// </summary>
		/// <param name="Item">
		/// The <see cref="ListViewItem" /> containing the <see cref="SubItem" />.
		/// </param>
		/// <param name="SubItem">
		/// The zero-based index of the desired sub-item.
		/// </param>
		/// <returns>
		/// A <see cref="Rectangle" /> representing the bounds of the specified <see cref="SubItem" />.
		/// </returns>
		public Rectangle GetSubItemBounds(ListViewItem Item, int SubItem) 
		{
			Rectangle subItemRect = Rectangle.Empty;
			
			if (Item == null) 
			{
				throw new ArgumentNullException("Item");
			}
			
			// Recomputed on every call so the result follows column reordering and resizing.
			int[] order = GetColumnOrder();
			if (order == null) // No Columns
			{
				return subItemRect;
			}

			if (SubItem >= order.Length)
			{
				throw new IndexOutOfRangeException("SubItem " + SubItem + " out of range");
			}

			// Retrieve the bounds of the entire ListViewItem.
			Rectangle lviBounds = Item.GetBounds(ItemBoundsPortion.Entire);
			int subItemX = lviBounds.Left;
			
			// Calculate the X position of the SubItem.
			ColumnHeader col;
			int i;
			// Stops at the display position of SubItem. subItemX is then the item's left plus the
			// widths of all columns shown before it. With order {2,0,1} and widths 30, 50, 80,
			// SubItem 0 starts at left + 30 and is 50 wide.
			for (i=0; i < order.Length; i++) 
			{
				col = Columns[order[i]];
				if (col.Index == SubItem) 
				{
					break;
				}
				subItemX += col.Width;
			}
			
			subItemRect = new Rectangle(subItemX, lviBounds.Top, Columns[order[i]].Width, lviBounds.Height);

			return subItemRect;
		}

		/// <summary>
		/// Wird ausgelöst wenn eine Windows Message vor der Behandlung durch die ListView-
		/// Klasse eintrifft
		/// </summary>
		public event OnWndProc ListViewWndProc;


		/// <summary>
		/// Reimplementierung der WndProc-Methode um weitere eingestellte
		/// Funktionen auszuführen
		/// </summary>
		/// <param name="m">Message</param>
		protected override void WndProc(ref Message m) 
		{		
			// Everything here runs before the list paints itself. Any exception is swallowed, so
			// base.WndProc is always reached.
			try
			{
				if (m.Msg == WM_PAINT) 
				{
					if (autosizeLastColumn && View == View.Details && Columns.Count > 0)
					{
						// The last column is widened to fill the remaining width. It is set on a
						// paint only when that width changes, so it follows resizing without
						// causing another paint.
						int fill = ClientSize.Width;
						for (int i = 0; i < Columns.Count - 1; i++)
							fill -= Columns[i].Width;
						if (fill > 0 && Columns[Columns.Count-1].Width != fill)
							Columns[Columns.Count-1].Width = fill;
					}
                    if (this.View == View.Details)
                    {
                        if (ListViewWndProc != null)
                        {
                            // Subscribers run before the embedded controls are placed and before
                            // the list paints.
                            ListViewWndProc(ref m);
                        }
                        foreach (EmbeddedControl ctrl in _embeddedControls)
                        {
                            // Recomputed on every paint so embedded controls follow scrolling and
                            // column changes. Only rows within the header strip are hidden. Rows
                            // scrolled past the bottom stay visible and are clipped by the list.
                            Rectangle bounds = this.GetSubItemBounds(ctrl.Item, ctrl.Column);
                            // Prüfen, ob Control im sichtbaren Bereich liegt
                            if (this.HeaderStyle != ColumnHeaderStyle.None && bounds.Top < this.Font.Height)
                            {
                                // Control nicht sichtbar
                                ctrl.Control.Visible = false;
                            }
                            else
                            {
                                ctrl.Control.Visible = true;

                                // Dock is applied by hand inside the cell, not by Windows Forms
                                // docking. Bottom example: cell height 20 and control height 14
                                // give offset 6 and height 14.
                                switch (ctrl.Dock)
                                {
                                    case DockStyle.Top:
                                        bounds.Height = ctrl.Control.Height;
                                        break;
                                    case DockStyle.Left:
                                        bounds.Width = ctrl.Control.Width;
                                        break;
                                    case DockStyle.Bottom:
                                        bounds.Offset(0, bounds.Height - ctrl.Control.Height);
                                        bounds.Height = ctrl.Control.Height;
                                        break;
                                    case DockStyle.Right:
                                        bounds.Offset(bounds.Width - ctrl.Control.Width, 0);
                                        bounds.Width = ctrl.Control.Width;
                                        break;
                                    case DockStyle.None:
                                        // Keeps the control's own size at the cell's top-left
                                        // corner.
                                        bounds.Size = ctrl.Control.Size;
                                        break;
                                    case DockStyle.Fill:
                                    default:
                                        // Standardstil -> nimmt die gesamte Zelle ein
                                        break;
                                }
                                // Limits the width chosen above so the control ends at the right
                                // edge of the last column. For example, widths 30, 50, 80 end it
                                // 160 right of the item's left edge.
                                if (LimitEmbeddedControlWidthToColumnsWidth)
                                {
                                    int width = 0;
                                    foreach (ColumnHeader ch in this.Columns)
                                    {
                                        width += ch.Width;
                                    }
                                    int right = ctrl.Item.GetBounds(ItemBoundsPortion.Entire).Left + width;
                                    bounds.Width = Math.Min(bounds.Width, right - bounds.Left);
                                }
                                ctrl.Control.Bounds = bounds;
                            }
                        }
                    }
				}
				
				
			}
			catch(Exception) 
			{
				
			}
			base.WndProc(ref m);									
		}

		/// <summary>
		/// A list filled while hidden gets no paint of its own under Mono when it is shown, so it
		/// asks for one to place its embedded controls.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				Invalidate();
		}

		/// <summary>
		/// Liefert oder Setzt, ob die Breite des eingebetteten Controls auf die Breite aller angezeigten
		/// Spalten beschränkt wird
		/// </summary>
		[Browsable(true), 
        DefaultValue(true), 
        Description("Setzt oder liest ob die Breite eines eingebetteten Controls auf die Gesamtbreite aller angezeigten Spalten begrenzt wird"), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool LimitEmbeddedControlWidthToColumnsWidth
		{
			get
			{
				return this.limitEmbeddedControlWidthToColumnsWidth;
			}
			set
			{
				limitEmbeddedControlWidthToColumnsWidth = value;
			}
		}
	
		private bool autosizeLastColumn;
		/// <summary>
		/// Gibt an, ob die letzte Spalte diie KOmponente voll auszufüllen hat.
		/// Gilt nur im Details-View
		/// </summary>
		public bool AutosizeLastColumn
		{
			get{return autosizeLastColumn;}
			set
			{
				autosizeLastColumn = value;
				// Refresh triggers a paint where the -2 width is applied. Turning it off leaves
				// the last column at its current width.
				this.Refresh();
			}
		}

		/// <summary>
		/// Fügt dem ListView ist Control ein, das in der angegebenen Zeile
		/// und Spalte angezeigt wird
		/// die gesamte Zelle ausgefüllt wird.
		/// </summary>
		/// <param name="c">Das einzufügene Control</param>
		/// <param name="col">Die Indexnummer der Spalte</param>
		/// <param name="row">Die Indexnummer der Zeile</param>
		public void AddEmbeddedControl(Control c, int col, int row)
		{
			this.AddEmbeddedControl(c,col,row,DockStyle.Fill);
		}

		/// <summary>
		/// Fügt dem ListView ist Control ein, das in der angegebenen Zeile
		/// und Spalte angezeigt wird, an der mit dock angegebenen Stelle.
		/// </summary>
		/// <param name="c">Das einzufügene Control</param>
		/// <param name="col">Die Indexnummer der Spalte</param>
		/// <param name="row">Die Indexnummer der Zeile</param>
		/// <param name="dock">Eins der vordefinierten DockStyle</param>
		public void AddEmbeddedControl(Control c, int col, int row, DockStyle dock)
		{
			if(c == null) 
			{
				throw new ArgumentNullException();
			}
			// row must name an existing item, since the control is bound to Items[row] below.
			if(col >= Columns.Count || row >= Items.Count) 
			{				
				throw new ArgumentOutOfRangeException();
			}
			
			EmbeddedControl ctrl;
			ctrl.Control = c;
			ctrl.Column = col;
			ctrl.Row = row;
			ctrl.Dock = dock;
			ctrl.Item = Items[row];
			
			this._embeddedControls.Add(ctrl);
			// Clicking the control selects its row. The handler is removed again in
			// RemoveEmbeddedControl.
			c.Click += new EventHandler(this._embeddedControl_Click);
			// Added as a child of the list, so bounds are in its client coordinates and the
			// control is clipped to it.
			this.Controls.Add(c);
		}

		/// <summary>
		/// Entfernt ein eingebettetes Controls
		/// </summary>
		/// <param name="c">Referenz auf das Control, das entfernt werden soll</param>
		public void RemoveEmbeddedControl(Control c)
		{
			if(c == null) 
			{
				throw new ArgumentNullException();
			}

			// Removes only the first entry for c, and throws if there is none.
			for (int i = 0; i<this._embeddedControls.Count; i++) 
			{
				if(((EmbeddedControl)this._embeddedControls[i]).Control == c) 
				{
					// A new delegate for the same target and method removes the earlier
					// subscription.
					c.Click -= new EventHandler(this._embeddedControl_Click);

					this.Controls.Remove(c);
					this._embeddedControls.RemoveAt(i);

					return;
				}
			}
			throw new System.Exception("Control not found!");
		}

		/// <summary>
		/// Liefert eine Referenz auf das eingebettet control
		/// </summary>
		/// <param name="col">spaltenindex</param>
		/// <param name="row">zeilenindex</param>
		/// <returns>Referenz auf gesuchtes Control oder Null</returns>
		public System.Windows.Forms.Control GetEmbeddedControl(int col, int row)
		{
			// Returns the first match by the Row and Column given when adding.
			foreach (EmbeddedControl ctrl in _embeddedControls)
			{
				if(ctrl.Row == row && ctrl.Column == col)
				{
					return ctrl.Control;
				}
			}
			return null;
		}
		/// <summary>
		/// Click Eventhandler für alle eingebetteten Controls
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">weitere Parameter</param>
		private void _embeddedControl_Click(object sender, EventArgs e)
		{
			foreach (EmbeddedControl ctrl in _embeddedControls)
			{
				if (ctrl.Control == (System.Windows.Forms.Control)sender)
				{
					// The clicked row replaces the current selection rather than adding to it.
					this.SelectedItems.Clear();
					ctrl.Item.Selected = true;
				}
			}
		}

        /// <summary>
        /// Rebuilds the tooltip on every mouse move. With ColumnIndexOfPreText 0 and a row "A",
        /// "B", hovering column 1 shows "[A] B".
        /// </summary>
        protected override void OnMouseMove (System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if(!showTooltip)
                return;
            try
            {
                ListViewItem item;
                int subItemNr = GetSubItemAt(e.X,e.Y, out item);
                if(item != null)
                {
                    // Index -1 (right of the last column), or a row with fewer sub-items than
                    // columns, throws here. The catch then clears the tooltip.
                    string text = item.SubItems[subItemNr].Text;
                    string tt = "";
                    if(columnIndexOfPreText > -1 && columnIndexOfPreText < item.SubItems.Count)
                        tt = tt + "[" + item.SubItems[columnIndexOfPreText].Text + "] ";
                    tt = tt + text;
                    toolTip1.SetToolTip(this, tt);
                }
                else
                    toolTip1.SetToolTip (this, null);
            }
            catch(Exception)
            {
                toolTip1.SetToolTip (this, null);
            }
        }
    }
}
